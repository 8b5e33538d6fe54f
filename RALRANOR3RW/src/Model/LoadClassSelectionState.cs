namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Describes, how the selection of a load class was carried out.
    /// </summary>
    public enum LoadClassSelectionState
    {
        /// <summary>
        /// No valid load class has been selected.
        /// </summary>
        NoSelection,

        /// <summary>
        /// The selection of load classes was based on a starting time.
        /// </summary>
        ClassSelectionWithStartingTime,

        /// <summary>
        /// The selection of load classes was based on a starting class.
        /// </summary>
        ClassSelectionWithoutStartingtime,
    }
}
