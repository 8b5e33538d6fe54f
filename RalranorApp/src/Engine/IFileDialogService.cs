namespace Ralranor.Engine
{
    /// <summary>
    /// The platform's file dialogs. The signatures are those of IUserInteractionService, so the
    /// engine's form views hand these calls on unchanged.
    /// </summary>
    public interface IFileDialogService
    {
        string GetOpenFilePath(string folderPath, string filter);

        string GetSaveFilePath(string folderPath, string filter, string suggestedFileName);
    }
}
