using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Interface;

namespace Ralranor.Engine
{
    /// <summary>
    /// The errors of the last motor import, in the order they were found; the import command and
    /// the motor forms share it, and the motor catalogue lists it.
    /// </summary>
    public sealed class MotorImportErrorContainer : IMotorImportErrorContainer
    {
        private readonly List<MotorImportError> errors = new List<MotorImportError>();

        public int ErrorCount => errors.Count;

        public List<MotorImportError> GetAllErrors()
        {
            return errors.ToList();
        }

        public MotorImportError GetFirstError()
        {
            return errors.First();
        }

        public void AddError(MotorImportError motorImportError)
        {
            errors.Add(motorImportError);
        }

        public void ClearErrors()
        {
            errors.Clear();
        }
    }
}
