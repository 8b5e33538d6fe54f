namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Defines, how the selection of the current load was carried out.
    /// </summary>
    public enum LoadSelectionState
    {
        /// <summary>
        /// No valid load has been selected.
        /// </summary>
        NoSelection,

        /// <summary>
        /// A valid predefined load from the data base has been selected.
        /// </summary>
        PredefinedLoadSelection,

        /// <summary>
        /// A valid custom load from the data base has been selected.
        /// </summary>
        CustomLoadSelection,

        /// <summary>
        /// A valid custom load from the data base has been selected combined with a predefined curve.
        /// </summary>
        CustomLoadSelectionWithPredefinedCurve,
    }
}
