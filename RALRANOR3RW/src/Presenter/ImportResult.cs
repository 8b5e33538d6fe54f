/*
 * Carries an import outcome: Fail holds no item and an empty message, while Success holds the item
 * and the notification to show. The constructor is private, so callers build results through these
 * two factories.
 */
using RALRANOR_3RW.Model;


namespace RALRANOR_3RW.Presenter
{
    public struct ImportResult<T> where T : class, IPersistableObject
    {
        public readonly bool IsSuccess;
        public readonly T ImportedItem;
        public readonly NotificationMessage NotificationMessage;

        public static ImportResult<T> Fail()
        {
            return new ImportResult<T>(false, default, NotificationMessage.Empty);
        }
        public static ImportResult<T> Success(T item, NotificationMessage message)
        {
            return new ImportResult<T>(true, item, message);
        }
        private ImportResult(bool isSuccess, T importedItem, NotificationMessage notificationMessage)
        {
            IsSuccess = isSuccess;
            ImportedItem = importedItem;
            NotificationMessage = notificationMessage;
        }
    }
}
