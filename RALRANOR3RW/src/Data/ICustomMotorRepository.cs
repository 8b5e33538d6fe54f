/*
 * Combines writable Motor storage with the motor queries and adds an order-number availability
 * check.
 */
using Core = RALRANOR_3RW.Core;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Data
{
    public interface ICustomMotorRepository : IWritableRepository<Motor>, IMotorRepository
    {

        bool OrderNoAvailable(string orderNo);
    }
}
