namespace RALRANOR_3RW.Model
{
    public enum SafetyLevel
    {
        Sil1,
        Sil2,
        Sil3,
        /// <summary>
        /// Safety with the failsafe bypass off; it needs no separate failsafe contactor on a
        /// 3RW5F. Added last so the stored values of the SIL levels stay as they were.
        /// </summary>
        FailsafeBypassOFF
    }
}
