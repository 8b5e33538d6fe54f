/*
 * Pairs a form's outcome state with optional data; the one-argument constructor leaves Data at T's
 * default, such as null.
 */
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Presenter
{
    public class FormResult<T>
    {
        public ResultState State { get; private set; }
        public T Data { get; private set; }

        public FormResult(ResultState formResult) : this(formResult, default)
        {
        }
        public FormResult(ResultState formResult, T data)
        {
            State = formResult;
            Data = data;
        }
    }
}
