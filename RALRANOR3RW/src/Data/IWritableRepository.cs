/*
 * Declares generic storage that adds, updates and deletes items by string primary key and fetches
 * them by Guid or by comparer.
 */
using Core = RALRANOR_3RW.Core;
using System;
using System.Collections.Generic;

namespace RALRANOR_3RW.Data
{
    public interface IWritableRepository<T>
    {
        bool IsReadOnly { get; }

        bool PrimaryKeyAvailable(string primaryKey);

        void Add(T item);

        /// <summary>
        /// The comparer defaults to null, so callers may omit it in both Contains and
        /// GetByComparer.
        /// </summary>
        bool Contains(T item, IEqualityComparer<T> comparer = null);

        void Delete(string primaryKey);

        void Update(string primaryKey, T item);

        T GetById(Guid id);

        T GetByComparer(T item, IEqualityComparer<T> comparer = null);
    }
}
