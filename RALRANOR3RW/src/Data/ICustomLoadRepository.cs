/*
 * Declares a writable store of Load items that can filter custom loads by metric system, find a
 * load by designation and check whether a designation is still free.
 */
using Core = RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using System.Collections.Generic;

namespace RALRANOR_3RW.Data
{
    public interface ICustomLoadRepository : IWritableRepository<Load>
    {
        IEnumerable<Load> GetCustomLoads(MetricSystem metric);

        Load GetByDesignation(string designation);

        bool DesignationAvailable(string designation);
    }
}
