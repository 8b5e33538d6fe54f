namespace RALRANOR_3RW.Model
{
    public enum SafetyLevel
    {
        Sil1,
        Sil2,
        Sil3
    }
}
