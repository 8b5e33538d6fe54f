/*
 * Edit is the first member, so default(FormType) is Edit.
 */
namespace RALRANOR_3RW.ViewAbstraction
{
    public enum FormType
    {
        Edit,
        CreateNew,
        Import,
        CreateCopy
    }
}
