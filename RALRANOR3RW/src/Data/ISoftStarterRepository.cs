/*
 * Declares a source that returns every soft starter it holds, with no filter.
 */
using Core = RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;
using System.Collections.Generic;

namespace RALRANOR_3RW.Data
{
    public interface ISoftStarterRepository
    {
        IEnumerable<SoftStarter> GetSoftStarters();
    }
}
