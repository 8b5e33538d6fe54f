namespace RALRANOR_3RW.Presenter.Commands
{
    /// <summary>
    /// Positions of the values in the row of the load import template. Index 1 holds the program
    /// version the template was made for; it is only shown when the template version is wrong.
    /// </summary>
    public enum LoadImportDataIndices
    {
        TemplateVersion = 0,
        Description = 2,
        LoadType = 3,
        RatedSpeed = 4,
        /// <summary>
        /// 1: the rated power (Power) is given; otherwise the torque at rated speed (AbsTorque).
        /// </summary>
        RatedPowerOrTorqueAtRatedSpeed = 5,
        Power = 6,
        AbsTorque = 7,
        /// <summary>
        /// Empty: estimated from the starting time and the motor's rated speed and power.
        /// </summary>
        MomentOfInertia = 8,
        /// <summary>
        /// 2: direct on line (DOLStartingTime); otherwise star-delta (SDStartingTime).
        /// </summary>
        StartingTimeType = 9,
        DOLStartingTime = 10,
        SDStartingTime = 11,
        MotorRatedSpeed = 12,
        MotorRatedPower = 13,
        /// <summary>
        /// The first of the 11 speed points of the load curve (0-100 %).
        /// </summary>
        TorqueSpeedCurveXAxisFirstPoint = 14,
        /// <summary>
        /// The first of the 11 torque points, right after the speed points, to the end of the row.
        /// </summary>
        TorqueSpeedCurveYAxisFirstPoint = 25
    }
}
