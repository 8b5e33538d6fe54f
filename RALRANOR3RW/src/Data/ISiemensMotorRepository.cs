namespace RALRANOR_3RW.Data
{
    /// <summary>
    /// The read-only catalogue of the shipped motors; the update rules look motors up in it by order number.
    /// </summary>
    public interface ISiemensMotorRepository : IMotorRepository
    {
    }
}
