namespace Ralranor.Engine
{
    /// <summary>
    /// A read-only list the page shows as rows (the suitable starters, the data quality messages,
    /// the notifications).
    /// </summary>
    public class ListElement : InputElementBase
    {
        private object[] rows = Array.Empty<object>();

        public ListElement(string id) : base(id, "list", true)
        {
        }

        /// <summary>
        /// Rows are replaced, never changed in place, so the change is seen.
        /// </summary>
        public object[] Rows
        {
            get => rows;
            set => Set(ref rows, value);
        }
    }
}
