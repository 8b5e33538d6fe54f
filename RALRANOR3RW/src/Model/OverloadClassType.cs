namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Order matters if compared or cast; the E and A classes come after the numeric classes.
    /// </summary>
    public enum OverloadClassType
    {
        Class_NotApplicable,
        Class_OFF,
        Class_5,
        Class_10,
        Class_15,
        Class_20,
        Class_25,
        Class_30,
        Class_35,
        Class_40,
        Class_10A,
        Class_10E,
        Class_20E,
        Class_30E
    }

    /// <summary>
    /// The classes after Class_30E are the failsafe load classes; they map to no thermal overload
    /// class.
    /// </summary>
    public enum ReducedOverLoadClassType
    {
        Class_NotApplicable,
        Class_10A,
        Class_10E,
        Class_20E,
        Class_30E,
        Class_current,
        Class_easy,
        Class_normal,
        Class_hard,
        Class_special
    }
}
