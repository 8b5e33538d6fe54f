namespace RALRANOR_3RW.Model.SaveProject
{
    /// <summary>
    /// Save versions that the update rules name; versions compare as strings ("01.NN").
    /// </summary>
    public static class SaveModelVersions
    {
        public const string Version_01_01 = "01.01";
        public const string Version_01_02 = "01.02";
        public const string Version_01_03 = "01.03";
    }
}
