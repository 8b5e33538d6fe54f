/*
 * Declares the identity of stored objects: a string primary key, a Guid and a user-defined flag.
 */
using RALRANOR_3RW.Model.ThermalData;
using System;
using System.Runtime.InteropServices;

namespace RALRANOR_3RW.Model
{
    public interface IPersistableObject
    {
        String PrimaryKey { get; }

        Guid Id { get; }

        bool IsUserDefined { get; }
    }
}
