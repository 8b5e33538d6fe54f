namespace RALRANOR_3RW.Model
{
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Text;
    using RALRANOR_3RW.Helpers;

    #region class NotificationMessage

    /// <summary>
    /// Notification message item.
    /// </summary>
    [Serializable]
    public sealed class NotificationMessage
    {
        #region public fields

        /// <summary>
        /// The notification id which determines the localized message text.
        /// </summary>
        public readonly string NotificationId;

        /// <summary>
        /// Severity used for display. It takes part in Equals and GetHashCode, so the same id with
        /// a different severity is a different message.
        /// </summary>
        public readonly NotificationType Type;
        #endregion
        #region static fields

        /// <summary>
        /// The notification id of invalid value notification determines that the value is out of range.
        /// </summary>
        public static readonly string ValueOutOfRangeNotificationId = "Error_ValueOutOfRangeWithUnits";

        /// <summary>
        /// The notification id of empty value or value is out of range
        /// </summary>
        public static readonly string ValueEmptyOrOutOfRangeNotificationId = "Error_ValueIsEmptyOrOutOfRange";

        /// <summary>
        /// The notification id of not having a value
        /// </summary>
        public static readonly string ValueIsRequiredNotificationId = "Error_ValueIsRequired";

        /// <summary>
        /// The notification id for if the value is empty or is not a number
        /// </summary>
        public static readonly string ValueIsInvalidOrEmptyNotificationId = "Error_ValueIsInvalidOrEmpty";

        /// <summary>
        /// The notification id for inconsistent range for the minimum and maximum values of a motor input
        /// </summary>
        public static readonly string MotorInputInconsistentRangeNotificationId = "Error_MotorInputInconsistentRange";

        /// <summary>
        /// The notification id no suitable motor found for the selected criteria.
        /// </summary>
        public static readonly string NoSuitableMotorFoundNotificationId = "Error_NoSuitableMotorsFound";

        /// <summary>
        ///  The notification id no suitable motor found for the selected criteria in Siemens Repository.
        /// </summary>
        public static readonly string NoSuitableSiemensMotorFoundNotificationId = "Error_NoSuitableSiemensMotorFound";

        /// <summary>
        ///  The notification id no suitable motor found for the selected criteria in Custom Repository.
        /// </summary>
        public static readonly string NoSuitableCustomMotorFoundNotificationId = "Error_NoSuitableCustomMotorFound";

        /// <summary>
        ///  The notification id no suitable motor found for the selected criteria in Garvotor Repository.
        /// </summary>
        public static readonly string NoSuitableGarvotorMotorFoundNotificationId = "Error_NoSuitableGarvotorMotorFound";

        /// <summary>
        /// The notification id no suitable motor found for the selected criteria for smaller screens.
        /// </summary>
        public static readonly string NoSuitableMotorFoundNotificationMobileId = "Error_NoSuitableMotorsFoundMobile";

        /// <summary>
        ///  The notification id no suitable motor found for the selected criteria in Siemens Repository for smaller screens.
        /// </summary>
        public static readonly string NoSuitableSiemensMotorFoundNotificationMobileId = "Error_NoSuitableSiemensMotorFoundMobile";

        /// <summary>
        ///  The notification id no suitable motor found for the selected criteria in Custom Repository for smaller screens.
        /// </summary>
        public static readonly string NoSuitableCustomMotorFoundNotificationMobileId = "Error_NoSuitableCustomMotorFoundMobile";

        /// <summary>
        ///  The notification id no suitable motor found for the selected criteria in Garvotor Repository for smaller screens.
        /// </summary>
        public static readonly string NoSuitableGarvotorMotorFoundNotificationMobileId = "Error_NoSuitableGarvotorMotorFoundMobile";


        /// <summary>
        /// The notification id for not implemented.
        /// </summary>
        public static readonly string NotImplementedNotificationId = "Error_NotImplemented";

        /// <summary>
        /// The notification id can not multiselect motors.
        /// </summary>
        public static readonly string CanNotMultiSelectMotorsNotificationId = "Error_CanNotMultiselectMotors";

        /// <summary>
        /// The notification id can not multiselect loads.
        /// </summary>
        public static readonly string CanNotMultiSelectLoadsNotificationId = "Error_CanNotMultiselectLoads";
        #region error notification ids
        /// <summary>
        /// Each value is a resource key looked up when the text is built. Renaming one requires
        /// renaming the resource entry as well.
        /// </summary>
        public static readonly string NoSoftStartersNotificationId = "Error_NoSoftstarters";
        public static readonly string RealStartingTimeGreaterThan360SNotificationId = "Error_RealStartingTimeGreaterThan360s";
        public static readonly string SelectASoftStarterErrorNotificationId = "Error_SelectASoftStarter";
        public static readonly string SaveProjectFailedNotificationId = "Error_SaveProjectFailed";
        public static readonly string DuplicateProjectNameId = "Error_DuplicateProjectExists";
        public static readonly string CanNotSaveProjectNotificationId = "Error_CanNotSaveProject";
        public static readonly string OpenProjectFailedNotificationId = "Error_OpenProjectFailed";
        public static readonly string SaveUserInfoFailedNotificationId = "Error_SaveUserInfoFailed";
        public static readonly string LoadingUserInfoFailedNotificationId = "Error_LoadUserInfoFailed";
        public static readonly string IncompatibleSaveVersionNotificationId = "Error_IncompatibleSaveFileVersion";
        public static readonly string InefficientRelStartingCurrentLimitNotificationId = "Error_InefficientRelStartingCurrentLimit";
        public static readonly string CanNotRunReportNotificationId = "Error_CanNotRunReport";
        public static readonly string OrderNoAlreadyExistsNotificationId = "Error_OrderNoAlreadyExists";
        public static readonly string LoadNameAlreadyExistsNotificationId = "Error_LoadNameAlreadyExists";
        public static readonly string ErrorOnMotorImportNotificationId = "Error_ErrorOnMotorImportId";
        #endregion

        #region warning notification ids
        /// <summary>
        /// Some "Warning_" ids are created with other severities, or vice versa. The factory's
        /// NotificationType is what is actually used.
        /// </summary>
        public static readonly string WillNotEffectDisplayedCurvesNotificationId = "Warning_WillNotEffectDisplayedCurves";
        public static readonly string EstimationRatedPowerOutOfRangeNotificationId = "Warning_EstimationRatedPowerOutOfRange";
        public static readonly string ConsiderOverDimensioningForDCBreakingNotificationId = "Warning_ConsiderOverDimensioningForDCBreaking";
        public static readonly string ConsiderOverDimensioningForDynamicDCBreakingNotificationId = "Warning_ConsiderOverDimensioningForDynamicDCBreaking";
        public static readonly string AutomaticMotorSelectionWrtRatedPowerBiggerMatchSiemensNotificationId = "Warning_AutomaticallyMotorSelectionWithLargerRatedPower";
        public static readonly string AutomaticMotorSelectionWrtRatedPowerBiggerMatchGarvotorNotificationId = "Warning_AutomaticGarvotorMotorSelectionGreaterRatedPower";
        public static readonly string AutomaticMotorSelectionWrtRatedPowerSmallerMatchSiemensNotificationId = "Warning_AutomaticallyMotorSelectionWithSmallerRatedPower";
        public static readonly string AutomaticMotorSelectionWrtRatedPowerSmallerMatchGarvotorNotificationId = "Warning_AutomaticGarvotorMotorSelectionLowerRatedPower";
        public static readonly string AutomaticMotorSelectionWrtRatedPowerExactMatchSiemensNotificationId = "Warning_AutomaticallyMotorSelectionWithTheSameRatedPower";
        public static readonly string AutomaticMotorSelectionWrtRatedPowerExactMatchGarvotorNotificationId = "Warning_AutomaticGarvotorMotorSelectionWithExactRatedPower";
        public static readonly string AutomaticMotorSelectionWrtRatedPowerBiggerMatchCustomNotificationId = "Warning_AutomaticallyMotorSelectionCustomWithLargerRatedPower";
        public static readonly string AutomaticMotorSelectionWrtRatedPowerSmallerMatchCustomNotificationId = "Warning_AutomaticallyMotorSelectionCustomWithSmallerRatedPower";
        public static readonly string AutomaticMotorSelectionWrtRatedPowerExactMatchCustomNotificationId = "Warning_AutomaticallyMotorSelectionCustomWithTheSameRatedPower";

        public static readonly string AutomaticMotorSelectionWrtRatedCurrentBiggerMatchSiemensNotificationId = "Warning_AutomaticallyMotorSelectionWithLargerRatedCurrent";
        public static readonly string AutomaticMotorSelectionWrtRatedCurrentBiggerMatchGarvotorNotificationId = "Warning_AutomaticGarvotorMotorSelectionGreaterRatedCurrent";
        public static readonly string AutomaticMotorSelectionWrtRatedSmallerMatchSiemensNotificationId = "Warning_AutomaticallyMotorSelectionWithSmallerRatedCurrent";
        public static readonly string AutomaticMotorSelectionWrtRatedCurrentSmallerMatchGarvotorNotificationId = "Warning_AutomaticGarvotorMotorSelectionLowerRatedCurrent";
        public static readonly string AutomaticMotorSelectionWrtRatedCurrentExactMatchSiemensNotificationId = "Warning_AutomaticallyMotorSelectionWithTheSameRatedCurrent";
        public static readonly string AutomaticMotorSelectionWrtRatedCurrentExactMatchGarvotorNotificationId = "Warning_AutomaticGarvotorMotorSelectionWithExactRatedCurrent";
        public static readonly string AutomaticMotorSelectionWrtRatedCurrentBiggerMatchCustomNotificationId = "Warning_AutomaticallyMotorSelectionCustomWithLargerRatedCurrent";
        public static readonly string AutomaticMotorSelectionWrtRatedCurrentSmallerMatchCustomNotificationId = "Warning_AutomaticallyMotorSelectionCustomWithSmallerRatedCurrent";
        public static readonly string AutomaticMotorSelectionWrtRatedCurrentExactMatchCustomNotificationId = "Warning_AutomaticallyMotorSelectionCustomWithTheSameRatedCurrent";
        public static readonly string VoltageChangedAutomaticallyNotificationId = "Warning_VoltageChangedAutomatically";
        public static readonly string IncreaseStartingVoltageNotificationId = "Warning_IncreaseStartingVoltage";
        public static readonly string SelectASoftStarterNotificationId = "Warning_SelectASoftStarter";
        /// <summary>
        /// The "Information_" prefix is part of the resource key; the constant is still listed
        /// under warnings.
        /// </summary>
        public static readonly string SoftStarterListOrderNotificationId = "Information_SoftStarterListOrder";
        public static readonly string DeviceProtectionFor3RW30NotificationId = "Warning_DeviceProtectionFor3RW30";
        public static readonly string CanNotCalculateFor3RW30NotificationId = "Information_CanNotCalculateFor3RW30";
        #endregion

        #region information notification ids

        /// <summary>
        /// The region heading does not decide severity; each factory passes its own
        /// NotificationType.
        /// </summary>
        public static readonly string NotSupportedCultureByOperatingSystemNotificationId = "Error_NotSupportedCultureByOperatingSystem";
        public static readonly string CanNotRunHelpFileNotificationId = "Error_CanNotRunHelpFile";
        public static readonly string NotASingleMotorSelectedId = "Error_NotASingleMotorSelected";
        public static readonly string NotASingleLoadSelectedId = "Error_NotASingleLoadSelected";
        public static readonly string SupplyAdjustmentChangedFromDefaultId = "Information_SupplyAdjustmentChangedFromDefault";
        public static readonly string NumberOfPolesAdjustmentChangedFromDefaultId = "Information_NumberOfPolesAdjustmentChangedFromDefault";
        public static readonly string CharacterLimitPassedId = "Error_CharacterLimitPassed";
        public static readonly string DifferentMetricSystemsInToolId = "Information_DifferentMetricSystemsInTool";
        public static readonly string DifferentMetricSystemsInLoadCreationId = "Information_DifferentMetricSystemsInLoadCreation";
        public static readonly string SelectAtLeastOneCustomMotorNotificationId = "Error_SelectAtLeastOneCustomMotor";
        public static readonly string SelectAtLeastOneCustomLoadNotificationId = "Error_SelectAtLeastOneCustomLoad";
        public static readonly string SelectOnlyOneCustomMotorNotificationId = "Error_SelectOnlyOneCustomMotor";
        public static readonly string SelectOnlyOneCustomLoadNotificationId = "Error_SelectOnlyOneCustomLoad";
        public static readonly string MotorWillNotBeAvailableNotificationId = "Information_MotorWillNotBeAvailable";
        public static readonly string LoadWillNotBeAvailableNotificationId = "Information_LoadWillNotBeAvailable";
        public static readonly string ModifiedInitialRatedPowerMotorWillBeDeselectedOnDataTabNotificationId = "Information_ModifiedInitialRatedPowerMotorWillBeDeselectedOnDataTab";
        public static readonly string ModifiedInitialRatedCurrentMotorWillBeDeselectedOnDataTabNotificationId = "Information_ModifiedInitialRatedCurrentMotorWillBeDeselectedOnDataTab";
        public static readonly string CustomMotorImportedNotificationId = "Information_CustomMotorImported";
        public static readonly string CustomLoadImportedNotificationId = "Information_CustomLoadImported";
        public static readonly string PreviouslyImportedCustomMotorSelectedNotificationId = "Information_PreviouslyImportedCustomMotorSelected";
        public static readonly string PreviouslyImportedCustomLoadSelectedNotificationId = "Information_PreviouslyImportedCustomLoadSelected";
        public static readonly string CustomRepositoryIsReadOnlyNotificationId = "Error_CustomRepository_IsReadOnly";
        public static readonly string UnrealisticMotorNotificationId = "Warning_UnrealisticMotor";
        public static readonly string CustomRepositoryIsReadOnlyInfoNotificationId = "Information_CustomRepository_IsReadOnly";
        public static readonly string ReviseEnteredSpeedOrPowerNotificationId = "Error_ReviseEnteredSpeedOrPower";
        public static readonly string ReviseEnteredSpeedOrLoadTorqueAtRatedSpeedNotificationId = "Error_ReviseEnteredSpeedOrLoadTorqueAtRatedSpeed";
        public static readonly string EditedCustomMotorWillNotBeSeenOnSelectionNotificationId = "Information_EditedCustomMotorWillNotBeSeenOnSelection";
        public static readonly string CreatedCustomMotorWillNotBeSeenOnSelectionNotificationId = "Information_CreatedCustomMotorWillNotBeSeenOnSelection";
        public static readonly string ErrorLoadTypeIsInvalidForImportNotificationId = "Error_LoadTypeIsInvalid";
        public static readonly string ImportTemplateFileIsInvalidNotificationId = "Error_ImportTemplateFileIsInvalid";
        public static readonly string ImportTemplateFileVersionIsWrongNotificationId = "Error_ImportExcelTemplateFileVersionIsWrong";
        public static readonly string NoValidExcelVersionInstalledNotificationId = "Error_NoValidExcelVersionInstalled";

        #endregion

        #region other notification ids
        /// <summary>
        /// These strings are resource keys and must match the localization entries exactly,
        /// including their existing spelling.
        /// </summary>
        public static readonly string ATEXCertificationRequiresMotorOverloadProtectionId = "Information_ATEXCerticationRequiresMotorOverloadProtection";
        public static readonly string ATEXCertificationRequiresAtLeastOneMotorOverloadProtectionId = "Information_ATEXCerticationRequiresAtLeastOneMotorOverloadProtection";
        public static readonly string SoftTorqueEnableNotificationId = "Warning_SoftTorqueEnabled";
        public static readonly string FullSpeedReverseAutomaticallySelectedNotificationId = "Information_FullSpeedReverseAutomaticallySelected";
        public static readonly string CommunicationModuleIsChangedToProfinetHighFeatureId = "Information_CommunicationModuleIsChangedToProfinetHighFeature";
        public static readonly string MotorImportWithSameNameId = "Motor_ImportNotice_Text";
        public static readonly string LoadImportWithSameNameId = "Load_ImportNotice_Text";
        public static readonly string SaveProjectSuccessfulNotificationId = "Information_ProjectSaved";
        public static readonly string ProjectSavedToLocalStorageNotificationId = "Project_Saved_To_Local_Storage_Description";
        public static readonly string MotorNoStartNotificationId = "Error_MotorNoStart";
        public static readonly string RelStartingCurrentAutoAdjustedNotificationId = "Info_RelStartingCurrent_AutoAdjust";
        public static readonly string MotorOverLoadProtectionIsSwitchedOnId = "Info_MotorLoadProtection_On";
        public static readonly string GearRatioIsTooSmallNotificationId = "Error_GearRatioIsTooSmall";
        public static readonly string GearRatioIsTooBigNotificationId = "Error_GearRatioIsTooBig";
        public static readonly string LoadRatedPowerInconsistentNotificationId = "Error_LoadRatedPowerInconsistent";
        public static readonly string LoadAbsTorqueAtRatedSpeedInconsistentNotificationId = "Error_LoadAbsTorqueAtRatedSpeedInconsistent";
        public static readonly string OlderSaveVersionWithErrorNotificationId = "Error_OlderSaveVersionWithError";
        public static readonly string NewerSaveVersionWithErrorNotificationId = "Error_NewerSaveVersionWithError";
        public static readonly string MultipleErrorsWhileMotorImportNotificationId = "Multiple_Errors_Motor_Import";
        public static readonly string CalculationUpdateRuleNoticeNotificationId = "Information_CalculationUpdateRuleNotice";
        public static readonly string MotorOverloadProtectionUpdateRuleNoticeId = "Information_MotorOverloadProtectionUpdateRuleNotice";
        public static readonly string DisplayConnectionCableUpdateRuleNoticeId = "Information_DisplayConnectionCableUpdateRuleNotice";
        public static readonly string SoftStoppingUpdateRuleNoticeId = "Information_SoftStoppingUpdateRuleNotice";
        public static readonly string ErroneousGarvotorMotorUpdateRuleNoticeId = "Information_ErroneousGarvotorMotorUpdateRuleNotice";
        public static readonly string MomentOfInertiaUpdateRuleNoticeNotificationId = "Information_MomentOfInertiaUpdateRuleNotice";
        public static readonly string SelectionUpdateRuleNoticeNotificationId = "Information_SelectionUpdateRuleNotice";
        public static readonly string NotSupportedLoadTypeUpdateRuleNoticeNotificationId = "Information_NotSupportedLoadTypeUpdateRuleNotice";
        public static readonly string UpdatedLoadTypeUpdateRuleNoticeNotificationId = "Information_UpdatedLoadTypeUpdateRuleNotice";
        public static readonly string StoppingModeUpdateRuleNoticeNotificationId = "Information_StoppingModeUpdateRuleNotice";
        public static readonly string SupplyVoltageChangeRuleNoticeNotificationId = "Information_SupplyVoltageChangeRuleNotice";
        public static readonly string TemperatureScaleRuleNoticeNotificationId = "Information_TemperatureScaleRuleNotice";
        public static readonly string UpdatedProjectWillNotBeSavedNoticeNotificationId = "Information_UpdatedProjectWillNotBeSavedNotice";
        public static readonly string ProjectSaveFileIsOldNoticeNotificationId = "Information_ProjectSaveFileIsOldNotice";
        public static readonly string ProjectSaveDataModifiedNoticeNotificationId = "Information_ProjectSaveDataModifiedNotice";
        public static readonly string MultipleAccessorySelectionRuleNoticeNotificationId = "MultipleAccessorySelectionRuleNotice";
        public static readonly string ReportHeaderDataLimitedNoticeNotificationId = "ReportHeaderDataLimitedNotice";
        #endregion

        /// <summary>
        /// The field id determines the corresponding text box.
        /// </summary>
        public readonly string FieldId;

        /// <summary>
        /// The router type which issues the notification.
        /// </summary>
        public readonly string Router;

        #region Argument properties
        /// <summary>
        /// These hold formatting arguments for placeholders {0} to {4}. Only the first two are
        /// localized during formatting.
        /// </summary>
        private readonly string arg0;
        private readonly string arg1;
        private readonly string arg2;
        private readonly string arg3;
        private readonly string arg4;
        #endregion
        #endregion

        #region # static methods 

        /// <summary>
        /// Creates a notification regarding invalid value.
        /// </summary>
        /// <param name="valueDescriptionId">The id for value text which determines that the value causes the exception.</param>
        /// <param name="lowerLimit">The lower limit.</param>
        /// <param name="lowerUnit">The unit for lower limit.</param>
        /// <param name="upperLimit">The upper limit.</param>
        /// <param name="upperUnit">The unit for upper limit.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage ValueOutOfRange(string valueDescriptionId, string lowerLimit, string lowerUnit, string upperLimit, string upperUnit)
        {
            // valueDescriptionId is used both as FieldId and as arg0. Because arg0 is localized
            // during formatting, the field's display name appears in the text. arg1 is the lower
            // limit and is localized only if it happens to match a resource key. arg2 to arg4 are
            // inserted as given.
            return new NotificationMessage(type: NotificationType.Error,
                                            notificationId: ValueOutOfRangeNotificationId,
                                            valueDescriptionId: valueDescriptionId,
                                            arg0: valueDescriptionId,
                                            arg1: lowerLimit,
                                            arg2: lowerUnit,
                                            arg3: upperLimit,
                                            arg4: upperUnit);
        }


        /// <summary>
        /// This static method return a notification message object for an error on motor import. For more information of the error, please check the error text
        /// </summary>
        /// <param name="valueDescriptionId"></param>
        /// <param name="motorId"></param>
        /// <param name="message"></param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage ErrorOnMotorImport(string valueDescriptionId, string motorId, string message)
        {
            // arg0 is the motor id and arg1 the free error text, so both are looked up as resource
            // keys before falling back to their raw values.
            return new NotificationMessage(type: NotificationType.Error,
                                             notificationId: ErrorOnMotorImportNotificationId,
                                             valueDescriptionId: valueDescriptionId,
                                             arg0: motorId,
                                             arg1: message,
                                             arg2: "",
                                             arg3: "",
                                             arg4: "");
            
            
        }

        /// <summary>
        /// Creates a notification regarding the invalid value.
        /// </summary>
        /// <param name="valueDescriptionId">The id for value text which determines that the value causes the exception.</param>
        /// <param name="lowerLimit">The lower limit.</param>
        /// <param name="lowerUnit">The unit for lower limit.</param>
        /// <param name="upperLimit">The upper limit.</param>
        /// <param name="upperUnit">The unit for upper limit.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage ValueEmptyOrOutOfRange(string valueDescriptionId, string lowerLimit, string lowerUnit, string upperLimit, string upperUnit)
        {
            // Same argument layout as ValueOutOfRange; only the resource id differs.
            return new NotificationMessage(type: NotificationType.Error,
                                            notificationId: ValueEmptyOrOutOfRangeNotificationId,
                                            valueDescriptionId: valueDescriptionId,
                                            arg0: valueDescriptionId,
                                            arg1: lowerLimit,
                                            arg2: lowerUnit,
                                            arg3: upperLimit,
                                            arg4: upperUnit);
        }

        /// <summary>
        /// Creates a notification regarding that the entered speed or power must be revised.
        /// </summary>
        /// <param name="valueDescriptionId">The id for value text which determines that the value causes the exception.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage ReviseEnteredSpeedOrPower(string valueDescriptionId, string textToBeInserted)
        {
            // textToBeInserted goes into arg0, so it may be either a resource key, which is
            // translated, or literal text.
            return new NotificationMessage(type: NotificationType.Error,
                                            notificationId: ReviseEnteredSpeedOrPowerNotificationId,
                                            valueDescriptionId: valueDescriptionId,
                                            arg0: textToBeInserted,
                                            arg1: "",
                                            arg2: "",
                                            arg3: "",
                                            arg4: "");

        }

        /// <summary>
        /// Creates a notification regarding that the entered speed or load torque at rated speed must be revised.
        /// </summary>
        /// <param name="valueDescriptionId">The id for value text which determines that the value causes the exception.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage ReviseEnteredSpeedOrLoadToqueAtRatedSpeed(string valueDescriptionId, string textToBeInserted)
        {
            // Same layout as ReviseEnteredSpeedOrPower with a different resource id.
            return new NotificationMessage(type: NotificationType.Error,
                                            notificationId: ReviseEnteredSpeedOrLoadTorqueAtRatedSpeedNotificationId,
                                            valueDescriptionId: valueDescriptionId,
                                            arg0: textToBeInserted,
                                            arg1: "",
                                            arg2: "",
                                            arg3: "",
                                            arg4: "");
        }

        /// <summary>
        /// Creates a notification regarding inconsistent range for a motor input.
        /// </summary>
        /// <param name="valueDescriptionId">The id for value text which determines that the value causes the exception.</param>
        /// <param name="firstDescriptionId">The id for first value text.</param>
        /// <param name="secondDescriptionId">The id for second value text.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage MotorInputInconsistentRange(string valueDescriptionId, string firstDescriptionId, string secondDescriptionId)
        {
            // Both description ids go into localized slots, so the text shows the translated names
            // of the two bounding inputs.
            return new NotificationMessage(type: NotificationType.Error,
                                            notificationId: MotorInputInconsistentRangeNotificationId,
                                            valueDescriptionId: valueDescriptionId,
                                            arg0: firstDescriptionId,
                                            arg1: secondDescriptionId,
                                            arg2: "",
                                            arg3: "",
                                            arg4: "");
        }

        /// <summary>
        /// Creates a notification regarding required cases.
        /// </summary>
        /// <param name="valueDescriptionId">The id for value text which determines that the value causes the exception.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage ValueIsRequired(string valueDescriptionId)
        {
            // The field id is repeated in arg0 so the translated field name can appear in the
            // message.
            return new NotificationMessage(type: NotificationType.Error,
                                            notificationId: ValueIsRequiredNotificationId,
                                            valueDescriptionId: valueDescriptionId,
                                            arg0: valueDescriptionId,
                                            arg1: "",
                                            arg2: "",
                                            arg3: "",
                                            arg4: "");
        }

        /// <summary>
        /// Notification message regarding the value is invalid and empty.
        /// </summary>
        /// <param name="valueDescriptionId">The id for value text which determines that the value causes the exception.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage ValueIsInvalidOrEmpty(string valueDescriptionId)
        {
            // Same shape as ValueIsRequired with a different resource id.
            return new NotificationMessage(type: NotificationType.Error,
                                            notificationId: ValueIsInvalidOrEmptyNotificationId,
                                            valueDescriptionId: valueDescriptionId,
                                            arg0: valueDescriptionId,
                                            arg1: "",
                                            arg2: "",
                                            arg3: "",
                                            arg4: "");
        }

        /// <summary>
        /// Gets the notification message that ATEX certification requires motor overload protection.
        /// </summary>
        public static NotificationMessage ATEXCertificationRequiresMotorOverloadProtection =>
            new NotificationMessage(type: NotificationType.Information, ATEXCertificationRequiresMotorOverloadProtectionId,
            "",
            "",
            "",
            "",
            "",
            "");

        /// <summary>
        /// Gets the notification message that ATEX certification requires at least one motor overload protection.
        /// </summary>
        public static NotificationMessage ATEXCerticationRequiresAtLeastOneMotorOverloadProtection =>
           new NotificationMessage(type: NotificationType.Information, ATEXCertificationRequiresAtLeastOneMotorOverloadProtectionId, "",
           "",
           "",
           "",
           "",
           "");

        /// <summary>
        /// Gets the notification message that there is no suitable motor found.
        /// </summary>
        public static NotificationMessage NoSuitableMotorFound => 
            new NotificationMessage(type: NotificationType.Error, RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? NoSuitableMotorFoundNotificationId : NoSuitableMotorFoundNotificationMobileId);

        /// <summary>
        /// Gets the notification message that there is no suitable motor found in Siemens Repository.
        /// </summary>
        public static NotificationMessage NoSuitableSiemensMotorFound => 
            new NotificationMessage(type: NotificationType.Error, RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? NoSuitableSiemensMotorFoundNotificationId : NoSuitableSiemensMotorFoundNotificationMobileId);


        /// <summary>
        /// Gets the notification message that there is no suitable motor found in Custom Repository.
        /// </summary>
        public static NotificationMessage NoSuitableCustomMotorFound => 
            new NotificationMessage(type: NotificationType.Error, RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? NoSuitableCustomMotorFoundNotificationId : NoSuitableCustomMotorFoundNotificationMobileId);


        /// <summary>
        /// Gets the notification message that there is no suitable motor found in Garvotor Repository.
        /// </summary>
        public static NotificationMessage NoSuitableGarvotorMotorFound => 
            new NotificationMessage(type: NotificationType.Error, RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? NoSuitableGarvotorMotorFoundNotificationId : NoSuitableGarvotorMotorFoundNotificationMobileId);

        /// <summary>
        /// Gets the notification message that is not implemented yet.
        /// </summary>
        public static NotificationMessage NotImplemented => new NotificationMessage(type: NotificationType.Error, notificationId: NotImplementedNotificationId);

        /// <summary>
        /// Creates a notification message that the character has been passed the limit.
        /// </summary>
        /// <param name="valueDescriptionId"></param>
        /// <param name="limitNumber"></param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage CharacterLimitPassed(string valueDescriptionId, int limitNumber)
        {
            // The limit is converted with ToString() under the current culture, before any culture
            // passed to GetMessage applies.
            return new NotificationMessage(type: NotificationType.Error, notificationId: CharacterLimitPassedId, valueDescriptionId: valueDescriptionId, arg0: valueDescriptionId, arg1: limitNumber.ToString());
        }

        /// <summary>
        /// Creates a notification message that the supply adjustment is changed from the default value.
        /// </summary>
        /// <param name="valueDescriptionId"></param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage SupplyAdjustmentChangedFromDefault(string valueDescriptionId)
        {
            // Information, not an error. The field id is repeated in arg0 for the translated field
            // name.
            return new NotificationMessage(type: NotificationType.Information, notificationId: SupplyAdjustmentChangedFromDefaultId,
                                            valueDescriptionId: valueDescriptionId, arg0: valueDescriptionId);
        }

        /// <summary>
        /// Gets the notification message that motors can not be multiselected.
        /// </summary>
        public static NotificationMessage CanNotMultiselectMotors => new NotificationMessage(type: NotificationType.Error, notificationId: CanNotMultiSelectMotorsNotificationId);

        /// <summary>
        /// Notification message for invalid loads in import.
        /// </summary>
        public static NotificationMessage LoadTypeIsInvalidForImport =>
            new NotificationMessage(type: NotificationType.Error, notificationId: ErrorLoadTypeIsInvalidForImportNotificationId);

        /// <summary>
        /// Gets the notification message that the number of poles is changed from the default value.
        /// </summary>
        public static NotificationMessage NumberOfPolesAdjustmentChangedFromDefault =>
            new NotificationMessage(type: NotificationType.Information, notificationId: NumberOfPolesAdjustmentChangedFromDefaultId);

        /// <summary>
        /// Gets the notification message that there are motors with different metric system in the report generation setting page.
        /// </summary>
        public static NotificationMessage DifferentMetricSystemsInTool =>
            new NotificationMessage(type: NotificationType.Information, notificationId: DifferentMetricSystemsInToolId);

        /// <summary>
        /// Gets the notification message that there are motors with different metric system in the load creating page.
        /// </summary>
        public static NotificationMessage DifferentMetricSystemsInLoadCreation =>
            new NotificationMessage(type: NotificationType.Information, notificationId: DifferentMetricSystemsInLoadCreationId);
        
        /// <summary>
        /// Gets the notification message that there is no single motor selected.
        /// </summary>
        public static NotificationMessage NotASingleMotorSelected => new NotificationMessage(type: NotificationType.Error, notificationId: NotASingleMotorSelectedId);

        /// <summary>
        /// Gets the notification message that there is no single load selected.
        /// </summary>
        public static NotificationMessage NotASingleLoadSelected => new NotificationMessage(type: NotificationType.Error, notificationId: NotASingleLoadSelectedId);

        /// <summary>
        /// Gets the notification message that loads can not be multiselected.
        /// </summary>
        public static NotificationMessage CanNotMultiselectLoads => new NotificationMessage(type: NotificationType.Error, notificationId: CanNotMultiSelectLoadsNotificationId);
      
        #region error notifications
        /// <summary>
        /// Gets the notification message that the motor doesnt start for the selected criteria.
        /// </summary>
        public static NotificationMessage MotorNoStart => new NotificationMessage(type: NotificationType.Error, notificationId: MotorNoStartNotificationId);

        /// <summary>
        /// Gets the notification message that there is no suitable softstarter found for the selected criteria.
        /// </summary>
        public static NotificationMessage NoSoftstarters => new NotificationMessage(type: NotificationType.Error, notificationId: NoSoftStartersNotificationId);

        /// <summary>
        /// Gets the notification message that the actual starting time is greater than 360 seconds.
        /// </summary>
        public static NotificationMessage RealStartingTimeGreaterThan360S => 
            new NotificationMessage(type: NotificationType.Error, notificationId: RealStartingTimeGreaterThan360SNotificationId);
        #endregion
        #region warning notifications

        /// <summary>
        /// Gets the notification message that relStartingCurrent is adjusted as default
        /// </summary>
        public static NotificationMessage RelStartingCurrentAutoAdjusted => 
            new NotificationMessage(type: NotificationType.Information, notificationId: RelStartingCurrentAutoAdjustedNotificationId);
        
        /// <summary>
        /// Gets the notification message that the motor overload protection is switched on.
        /// </summary>
        public static NotificationMessage MotorOverLoadProtectionIsSwitchedOn =>
            new NotificationMessage(type: NotificationType.Information, notificationId: MotorOverLoadProtectionIsSwitchedOnId);


        /// <summary>
        /// Gets the notification message that the parameter will not affect the displayed curves.
        /// </summary>
        public static NotificationMessage WillNotEffectDisplayedCurves(string parameterName) => 
            new NotificationMessage(type: NotificationType.Warning, notificationId: WillNotEffectDisplayedCurvesNotificationId, arg0: parameterName);

        /// <summary>
        /// Creates a notification message that the rated power is estimated to be out of range after the change.
        /// </summary>
        /// <param name="upperLimit"></param>
        /// <param name="unit"></param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage EstimationRatedPowerOutOfRange(string upperLimit, string unit)
        {
            // Warning with no FieldId, so it is not tied to a specific input field.
            return new NotificationMessage(type: NotificationType.Warning, notificationId: EstimationRatedPowerOutOfRangeNotificationId, arg0: upperLimit, arg1: unit);
        }
        #endregion

        /// <summary>
        /// Creates a notification message that the gear ratio is too small.
        /// </summary>
        /// <param name="valueDescriptionId"></param>
        /// <param name="lowerLimit"></param>
        /// <param name="upperLimit"></param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage GearRatioIsTooSmall(string valueDescriptionId, string lowerLimit, string upperLimit)
        {
            // Both limits go into localized slots. They are normally numbers, so they fall back to
            // their raw values.
            return new NotificationMessage(type: NotificationType.Error, notificationId: GearRatioIsTooSmallNotificationId, valueDescriptionId: valueDescriptionId, arg0: lowerLimit, arg1: upperLimit);
        }

        /// <summary>
        /// Creates a notification message that the gear ratio is too big.
        /// </summary>
        /// <param name="valueDescriptionId"></param>
        /// <param name="lowerLimit"></param>
        /// <param name="upperLimit"></param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage GearRatioIsTooBig(string valueDescriptionId, string lowerLimit, string upperLimit)
        {
            // Same layout as GearRatioIsTooSmall with a different resource id.
            return new NotificationMessage(type: NotificationType.Error, notificationId: GearRatioIsTooBigNotificationId, valueDescriptionId: valueDescriptionId, arg0: lowerLimit, arg1: upperLimit);
        }

        /// <summary>
        /// Creates a notification message that there is an incosistency between extrapolated values.
        /// </summary>
        /// <param name="valueDescriptionId"></param>
        /// <param name="motorRatedPower"></param>
        /// <param name="ratedPowerUnit"></param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage LoadRatedPowerInconsistent(string valueDescriptionId,string motorRatedPower, string ratedPowerUnit)
        {
            // The rated power and its unit go into arg0 and arg1, which are the localized slots,
            // so a unit string that is also a resource key is shown translated.
            return new NotificationMessage(type: NotificationType.Error, notificationId: LoadRatedPowerInconsistentNotificationId, valueDescriptionId: valueDescriptionId, arg0: motorRatedPower, arg1: ratedPowerUnit);
        }
        

        /// <summary>
        /// Creates a notification message that there is an incosistency between extrapolated values.
        /// </summary>
        /// <param name="valueDescriptionId"></param>
        /// <param name="torqueLowerLimit"></param>
        /// <param name="torqueUpperLimit"></param>
        /// <param name="torqueUnit"></param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage LoadAbsTorqueAtRatedSpeedInconsistent(string valueDescriptionId, string torqueLowerLimit, string torqueUpperLimit, string torqueUnit)
        {
            // The unit is in arg2 and is always inserted verbatim, unlike the limits in arg0 and
            // arg1.
            return new NotificationMessage(type: NotificationType.Error, notificationId: LoadAbsTorqueAtRatedSpeedInconsistentNotificationId, valueDescriptionId: valueDescriptionId, arg0: torqueLowerLimit, arg1: torqueUpperLimit, arg2: torqueUnit);
        }

        /// <summary>
        /// Gets the notification message that there is an increase in starting voltage.
        /// </summary>
        public static NotificationMessage IncreaseStartingVoltage => new NotificationMessage(type: NotificationType.Warning, notificationId: IncreaseStartingVoltageNotificationId);

        /// <summary>
        /// Gets the notification message that over dimensioning should be considered for DC braking.
        /// </summary>
        public static NotificationMessage ConsiderOverDimensioningForDCBreaking => new NotificationMessage(type: NotificationType.Warning, notificationId: ConsiderOverDimensioningForDCBreakingNotificationId);

        /// <summary>
        /// Gets the notification message that over dimensioning should be considered for dynamic DC braking.
        /// </summary>
        public static NotificationMessage ConsiderOverDimensioningForDynamicDCBreaking => new NotificationMessage(type: NotificationType.Warning, notificationId: ConsiderOverDimensioningForDynamicDCBreakingNotificationId);

        /// <summary>
        /// Gets the notification message that the help file can not be run.
        /// </summary>
        public static NotificationMessage CanNotRunHelpFile => new NotificationMessage(type: NotificationType.Error, notificationId: CanNotRunHelpFileNotificationId);

        /// <summary>
        /// Gets the notification message that the culture is not supported by the operating system.
        /// </summary>
        public static NotificationMessage NotSupportedCultureByOperatingSystem => new NotificationMessage(type: NotificationType.Error, notificationId: NotSupportedCultureByOperatingSystemNotificationId);

        /// <summary>
        /// Creates a notification message that a Siemens motor with the same rated current or power has been selected automatically.
        /// </summary>
        /// <param name="isAutoSelectionDoneWrtRatedCurrent">Whether the selection is done with respect to rated current.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage AutomaticMotorSelectionExactMatchSiemens(bool isAutoSelectionDoneWrtRatedCurrent)
        {
            // The flag only picks between the current-based and power-based resource ids; no
            // arguments are passed. The other AutomaticMotorSelection factories follow the same
            // pattern.
            return new NotificationMessage(type: NotificationType.Warning,
                                            notificationId: isAutoSelectionDoneWrtRatedCurrent ? AutomaticMotorSelectionWrtRatedCurrentExactMatchSiemensNotificationId : AutomaticMotorSelectionWrtRatedPowerExactMatchSiemensNotificationId);
        }

        /// <summary>
        /// Creates a notification message that a Garvotor motor with the same rated current or power has been selected automatically.
        /// </summary>
        /// <param name="isAutoSelectionDoneWrtRatedCurrent">Whether the selection is done with respect to rated current.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage AutomaticMotorSelectionExactMatchGarvotor(bool isAutoSelectionDoneWrtRatedCurrent)
        {
            return new NotificationMessage(type: NotificationType.Warning,
                                            notificationId: isAutoSelectionDoneWrtRatedCurrent ? AutomaticMotorSelectionWrtRatedCurrentExactMatchGarvotorNotificationId : AutomaticMotorSelectionWrtRatedPowerExactMatchGarvotorNotificationId);
        }

        /// <summary>
        /// Creates a notification message that a Siemens motor with a larger rated current or power has been selected automatically.
        /// </summary>
        /// <param name="isAutoSelectionDoneWrtRatedCurrent">Whether the selection is done with respect to rated current.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage AutomaticMotorSelectionBiggerMatchSiemens(bool isAutoSelectionDoneWrtRatedCurrent)
        {
            return new NotificationMessage(type: NotificationType.Warning,
                                            notificationId: isAutoSelectionDoneWrtRatedCurrent ? AutomaticMotorSelectionWrtRatedCurrentBiggerMatchSiemensNotificationId : AutomaticMotorSelectionWrtRatedPowerBiggerMatchSiemensNotificationId);
        }

        /// <summary>
        /// Creates a notification message that a Garvotor motor with a larger rated current or power has been selected automatically.
        /// </summary>
        /// <param name="isAutoSelectionDoneWrtRatedCurrent">Whether the selection is done with respect to rated current.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage AutomaticMotorSelectionBiggerMatchGarvotor(bool isAutoSelectionDoneWrtRatedCurrent)
        {
            return new NotificationMessage(type: NotificationType.Warning,
                                            notificationId: isAutoSelectionDoneWrtRatedCurrent ? AutomaticMotorSelectionWrtRatedCurrentBiggerMatchGarvotorNotificationId : AutomaticMotorSelectionWrtRatedPowerBiggerMatchGarvotorNotificationId);
        }

        /// <summary>
        /// Creates a notification message that a Siemens motor with a smaller rated current or power has been selected automatically.
        /// </summary>
        /// <param name="isAutoSelectionDoneWrtRatedCurrent">Whether the selection is done with respect to rated current.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage AutomaticMotorSelectionSmallerMatchSiemens(bool isAutoSelectionDoneWrtRatedCurrent)
        {
            return new NotificationMessage(type: NotificationType.Warning,
                                            notificationId: isAutoSelectionDoneWrtRatedCurrent ? AutomaticMotorSelectionWrtRatedSmallerMatchSiemensNotificationId : AutomaticMotorSelectionWrtRatedPowerSmallerMatchSiemensNotificationId);
        }

        /// <summary>
        /// Creates a notification message that a Garvotor motor with a smaller rated current or power has been selected automatically.
        /// </summary>
        /// <param name="isAutoSelectionDoneWrtRatedCurrent">Whether the selection is done with respect to rated current.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage AutomaticMotorSelectionSmallerMatchGarvotor(bool isAutoSelectionDoneWrtRatedCurrent)
        {
            return new NotificationMessage(type: NotificationType.Warning,
                                            notificationId: isAutoSelectionDoneWrtRatedCurrent ? AutomaticMotorSelectionWrtRatedCurrentSmallerMatchGarvotorNotificationId : AutomaticMotorSelectionWrtRatedPowerSmallerMatchGarvotorNotificationId);
        }

        /// <summary>
        /// Creates a notification message that a custom motor with the same rated current or power has been selected automatically.
        /// </summary>
        /// <param name="isAutoSelectionDoneWrtRatedCurrent">Whether the selection is done with respect to rated current.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage AutomaticMotorSelectionExactMatchCustom(bool isAutoSelectionDoneWrtRatedCurrent)
        {
            return new NotificationMessage(type: NotificationType.Warning,
                                            notificationId: isAutoSelectionDoneWrtRatedCurrent ? AutomaticMotorSelectionWrtRatedCurrentExactMatchCustomNotificationId : AutomaticMotorSelectionWrtRatedPowerExactMatchCustomNotificationId);
        }

        /// <summary>
        /// Creates a notification message that a custom motor with a larger rated current or power has been selected automatically.
        /// </summary>
        /// <param name="isAutoSelectionDoneWrtRatedCurrent">Whether the selection is done with respect to rated current.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage AutomaticMotorSelectionBiggerMatchCustom(bool isAutoSelectionDoneWrtRatedCurrent)
        {
            return new NotificationMessage(type: NotificationType.Warning,
                                            notificationId: isAutoSelectionDoneWrtRatedCurrent ? AutomaticMotorSelectionWrtRatedCurrentBiggerMatchCustomNotificationId : AutomaticMotorSelectionWrtRatedPowerBiggerMatchCustomNotificationId);
        }

        /// <summary>
        /// Creates a notification message that a custom motor with a smaller rated current or power has been selected automatically.
        /// </summary>
        /// <param name="isAutoSelectionDoneWrtRatedCurrent">Whether the selection is done with respect to rated current.</param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage AutomaticMotorSelectionSmallerMatchCustom(bool isAutoSelectionDoneWrtRatedCurrent)
        {
            return new NotificationMessage(type: NotificationType.Warning,
                                            notificationId: isAutoSelectionDoneWrtRatedCurrent ? AutomaticMotorSelectionWrtRatedCurrentSmallerMatchCustomNotificationId : AutomaticMotorSelectionWrtRatedPowerSmallerMatchCustomNotificationId);
        }

        /// <summary>
        /// Gets the notification message that the motor will be deselected on the data tab because the initial rated power has been modified.
        /// </summary>
        public static NotificationMessage ModifiedInitialRatedPowerMotorWillBeDeselectedOnDataTab =>
            new NotificationMessage(type: NotificationType.Information, notificationId: ModifiedInitialRatedPowerMotorWillBeDeselectedOnDataTabNotificationId);

        /// <summary>
        /// Gets the notification message that the motor will be deselected on the data tab because the initial rated current has been modified.
        /// </summary>
        public static NotificationMessage ModifiedInitialRatedCurrentMotorWillBeDeselectedOnDataTab =>
            new NotificationMessage(type: NotificationType.Information, notificationId: ModifiedInitialRatedCurrentMotorWillBeDeselectedOnDataTabNotificationId);

        /// <summary>
        /// Creates a notification message that the voltage is changed due to deselection of motorstarter type.
        /// </summary>
        /// <param name="maxVoltage"></param>
        /// <param name="altitudeLimit"></param>
        /// <param name="altitudeUnit"></param>
        /// <returns>Notification message.</returns>
        public static NotificationMessage VoltageChangedAutomatically(string maxVoltage, string altitudeLimit, string altitudeUnit)
        {
            // arg2, the altitude unit, is inserted verbatim.
            return new NotificationMessage(type: NotificationType.Warning, notificationId: VoltageChangedAutomaticallyNotificationId, arg0: maxVoltage, arg1: altitudeLimit, arg2: altitudeUnit);
        }

        /// <summary>
        /// Gets the notification message that the user selects a soft starter.
        /// </summary>
        public static NotificationMessage SelectASoftStarter => new NotificationMessage(type: NotificationType.Warning, notificationId: SelectASoftStarterNotificationId);

        /// <summary>
        /// Severity is Information even though the id sits among the warning ids.
        /// </summary>
        public static NotificationMessage SoftStartersListOrderInfo => new NotificationMessage(type: NotificationType.Information, notificationId: SoftStarterListOrderNotificationId);

        /// <summary>
        /// Gets the notification message regarding the device protection for 3RW30.
        /// </summary>
        public static NotificationMessage DeviceProtectionFor3RW30 => new NotificationMessage(type: NotificationType.Warning, notificationId: DeviceProtectionFor3RW30NotificationId);

        /// <summary>
        /// Creates a notification message that the calculation can not be done for 3RW30.
        /// </summary>
        public static NotificationMessage CanNotCalculateFor3RW30 => new NotificationMessage(type: NotificationType.Information, notificationId: CanNotCalculateFor3RW30NotificationId);

        /// <summary>
        /// Gets the notification message that the user selects a soft starter.
        /// </summary>
        public static NotificationMessage SelectASoftStarterError => new NotificationMessage(type: NotificationType.Error, notificationId: SelectASoftStarterErrorNotificationId);


        /// <summary>
        /// Gets the notification message that the project can not be saved.
        /// </summary>
        public static NotificationMessage CanNotSaveProject => new NotificationMessage(type: NotificationType.Error, notificationId: CanNotSaveProjectNotificationId);


        /// <summary>
        /// Gets the notification message that an error has occured while saving the project.
        /// </summary>
        public static NotificationMessage SaveProjectFailed => new NotificationMessage(type: NotificationType.Error, notificationId: SaveProjectFailedNotificationId);

        /// <summary>
        /// Gets a notification message that the project has been saved.
        /// </summary>
        /// <returns>Notification message.</returns>
        public static NotificationMessage ProjectSaved(string path)
        {
            // The path is in arg0 and is tried as a resource key first, then shown as given.
            return new NotificationMessage(type: NotificationType.Information, notificationId: SaveProjectSuccessfulNotificationId, arg0: path);
        }

        /// <summary>
        /// Gets a notification message that the project has been saved to local storage.
        /// </summary>
        /// <returns>Notification message.</returns>
        public static NotificationMessage ProjectSavedToLocalStorageNotification()
        {
            return new NotificationMessage(type: NotificationType.Information, notificationId: ProjectSavedToLocalStorageNotificationId);
        }

        /// <summary>
        /// Notification of duplicated project
        /// </summary>
        /// <returns></returns>
        public static NotificationMessage DuplicateProject()
        {
            return new NotificationMessage(type: NotificationType.Error, notificationId: DuplicateProjectNameId);
        }

        /// <summary>
        /// Gets the notification message that an error has occured while saving user information.
        /// </summary>
        public static NotificationMessage SaveUserInfoFailed => new NotificationMessage(type: NotificationType.Error, notificationId: SaveUserInfoFailedNotificationId);

        /// <summary>
        /// Gets the notification message that an error has occured while loading user information.
        /// </summary>
        public static NotificationMessage LoadingUserInfoFailed => new NotificationMessage(type: NotificationType.Error, notificationId: LoadingUserInfoFailedNotificationId);

        /// <summary>
        /// Gets the notification message that an error has occured upon request of loading a saved project.
        /// </summary>
        public static NotificationMessage OpenProjectFailed => new NotificationMessage(type: NotificationType.Error, notificationId: OpenProjectFailedNotificationId);

        /// <summary>
        /// Gets the notification message that a full speed reverse switch is automatically selected in order to match the synthesized characteristic curve.
        /// </summary>
        public static NotificationMessage FullSpeedReverseAutomaticallySelected => new NotificationMessage(type: NotificationType.Information, notificationId: FullSpeedReverseAutomaticallySelectedNotificationId);

        /// <summary>
        /// Gets the notification message that the version of the project that has been tried to be loaded is not compatible with current STARTER-TOOL version.
        /// </summary>
        public static NotificationMessage IncompatibleSaveVersion(string minRequiredApplicationVersion)
        {

            // The version string is in arg0 and is shown as given when it is not a resource key.
            return new NotificationMessage(type: NotificationType.Error, notificationId: IncompatibleSaveVersionNotificationId, arg0: minRequiredApplicationVersion);
        }

        /// <summary>
        /// Gets the notification message that the version of the project that has been tried to be loaded is older than the current STARTER-TOOL version and could not be loaded.
        /// </summary>
        public static NotificationMessage OlderSaveVersionWithError(string minRequiredApplicationVersion)
        {

            return new NotificationMessage(type: NotificationType.Error, notificationId: OlderSaveVersionWithErrorNotificationId, arg0: minRequiredApplicationVersion);
        }

        /// <summary>
        /// Gets the notification message that the version of the project that has been tried to be loaded is newer than the current STARTER-TOOL version and could not be loaded.
        /// </summary>
        public static NotificationMessage NewerSaveVersionWithError(string minRequiredApplicationVersion)
        {

            return new NotificationMessage(type: NotificationType.Error, notificationId: NewerSaveVersionWithErrorNotificationId, arg0: minRequiredApplicationVersion);
        }

        /// <summary>
        /// Gets the notification message that the selected starting method is inefficient for the loaded motor.
        /// </summary>
        public static NotificationMessage InefficientRelStartingCurrentLimit(string threshold)
        {
            // The threshold text is inserted through the localized arg0 slot.
            return new NotificationMessage(type: NotificationType.Error, notificationId: InefficientRelStartingCurrentLimitNotificationId, arg0: threshold);
        }

        #region Excel Import
        /// <summary>
        /// Gets the notification message that the version of the Excel import template is wrong.
        /// </summary>
        public static NotificationMessage ImportTemplateFileVersionIsWrong(string excelVersion,string ralranorVersion, string directoryOfRecommendedExcelTemplate)
        {
            // The fixed relative file location is appended to the given directory. The combined
            // path is passed in arg2, which is never localized.
            string path = directoryOfRecommendedExcelTemplate + "\\DBFiles\\Technical_Data_Application.xls";
            return new NotificationMessage(type: NotificationType.Error, notificationId: ImportTemplateFileVersionIsWrongNotificationId,
                                            arg0: excelVersion, arg1: ralranorVersion, arg2: path);
        }

        /// <summary>
        /// Gets the notification message that Excel file given for import is not a registered import template. Simply use setting page for importing Excel.
        /// </summary>
        public static NotificationMessage FailedToOpenImportTemplate => new NotificationMessage(type: NotificationType.Error, notificationId: ImportTemplateFileIsInvalidNotificationId);
        #endregion

        /// <summary>
        /// Gets the notification message that a valid excel version has not found on the user's machine.
        /// </summary>
        public static NotificationMessage NoValidExcelVersionInstalled => new NotificationMessage(type: NotificationType.Error, notificationId: NoValidExcelVersionInstalledNotificationId);

        /// <summary>
        /// Gets the notification message that the report generation can not run because a process is missing.
        /// </summary>
        public static NotificationMessage CanNotRunReport => new NotificationMessage(type: NotificationType.Error, notificationId: CanNotRunReportNotificationId);

        /// <summary>
        /// Gets the notification message that the given order no has already exists in the data base.
        /// </summary>
        public static NotificationMessage OrderNoAlreadyExists => new NotificationMessage(type: NotificationType.Error, notificationId: OrderNoAlreadyExistsNotificationId);

        /// <summary>
        /// Gets the notification message that the given load name has already exists in the data base.
        /// </summary>
        public static NotificationMessage LoadNameAlreadyExists => new NotificationMessage(type: NotificationType.Error, notificationId: LoadNameAlreadyExistsNotificationId);

        /// <summary>
        /// Gets the notification message that at least one custom motor must be selected.
        /// </summary>
        public static NotificationMessage SelectAtLeastOneCustomMotor => new NotificationMessage(type: NotificationType.Error, notificationId: SelectAtLeastOneCustomMotorNotificationId);

        /// <summary>
        /// Gets the notification message that at least one custom load must be selected.
        /// </summary>
        public static NotificationMessage SelectAtLeastOneCustomLoad => new NotificationMessage(type: NotificationType.Error, notificationId: SelectAtLeastOneCustomLoadNotificationId);

        /// <summary>
        /// Gets the notification message that only one custom motor must be selected.
        /// </summary>
        public static NotificationMessage SelectOnlyOneCustomMotor => new NotificationMessage(type: NotificationType.Error, notificationId: SelectOnlyOneCustomMotorNotificationId);

        /// <summary>
        /// Gets the notification message that there is a motor with the same name while importing
        /// </summary>
        public static NotificationMessage ImportingMotorWithSameName(string pk)
        {
            // The key goes into arg0, so it is shown raw unless it matches a resource key.
            return new NotificationMessage(type: NotificationType.Information, notificationId: MotorImportWithSameNameId, arg0: pk);
        }

        /// <summary>
        /// Gets the notification message that there is a load with the same name while importing
        /// </summary>
        public static NotificationMessage ImportingLoadWithSameName(string pk)
        {
            return new NotificationMessage(type: NotificationType.Information, notificationId: LoadImportWithSameNameId, arg0: pk);
        }

        /// <summary>
        /// Gets the notification message that only one custom load must be selected.
        /// </summary>
        public static NotificationMessage SelectOnlyOneCustomLoad => new NotificationMessage(type: NotificationType.Error, notificationId: SelectOnlyOneCustomLoadNotificationId);


        #region notifications for AssignmentTools
        /// <summary>
        /// Gets the notification message that custom motor wont be available anymore.
        /// </summary>
        public static NotificationMessage MotorWillNotBeAvailable => new NotificationMessage(type: NotificationType.Information, notificationId: MotorWillNotBeAvailableNotificationId);

        /// <summary>
        /// Gets the notification message that custom load wont be available anymore.
        /// </summary>
        public static NotificationMessage LoadWillNotBeAvailable => new NotificationMessage(type: NotificationType.Information, notificationId: LoadWillNotBeAvailableNotificationId);


        /// <summary>
        /// Gets the notification message that a custom motor has been imported in to STARTER-TOOL.
        /// </summary>
        public static NotificationMessage CustomMotorImported(string articleNo) => new NotificationMessage(type: NotificationType.Information, notificationId: CustomMotorImportedNotificationId, valueDescriptionId: "", arg0: articleNo);

        /// <summary>
        /// Gets the notification message that a custom load has been imported in to STARTER-TOOL.
        /// </summary>
        public static NotificationMessage CustomLoadImported(string designation) => new NotificationMessage(type: NotificationType.Information, notificationId: CustomLoadImportedNotificationId, valueDescriptionId: "", arg0: designation);

        /// <summary>
        /// Gets the notification message that a previousle imported custom motor has been selected.
        /// </summary>
        public static NotificationMessage PreviouslyImportedCustomMotorSelected(string articleNo) =>
            new NotificationMessage(type: NotificationType.Information, notificationId: PreviouslyImportedCustomMotorSelectedNotificationId, valueDescriptionId: "", arg0: articleNo);

        /// <summary>
        /// Notification message for advising that created motor will be available after restart of the application
        /// </summary>
        public static NotificationMessage CreatedCustomMotorWillNotBeSeenOnSelection => 
            new NotificationMessage(type: NotificationType.Information, notificationId: CreatedCustomMotorWillNotBeSeenOnSelectionNotificationId);


        /// <summary>
        /// Notification message for advising that edited motor will be available after restart of the application
        /// </summary>
        public static NotificationMessage EditedCustomMotorWillNotBeSeenOnSelection => 
            new NotificationMessage(type: NotificationType.Information, notificationId: EditedCustomMotorWillNotBeSeenOnSelectionNotificationId);


        /// <summary>
        /// Gets the notification message that a previously imported custom load has been selected.
        /// </summary>
        public static NotificationMessage PreviouslyImportedCustomLoadSelected(string designation) =>
            new NotificationMessage(type: NotificationType.Information, notificationId: PreviouslyImportedCustomLoadSelectedNotificationId, valueDescriptionId: "", arg0: designation);

        /// <summary>
        /// Notification for readonly custom repository
        /// </summary>
        public static NotificationMessage CustomRepositoryIsReadOnly => 
            new NotificationMessage(type: NotificationType.Error, notificationId: CustomRepositoryIsReadOnlyNotificationId);


        /// <summary>
        /// Notification which informs that repository file is read only.
        /// </summary>
        public static NotificationMessage CustomRepositoryIsReadOnlyInfo => 
            new NotificationMessage(type: NotificationType.Information, notificationId: CustomRepositoryIsReadOnlyInfoNotificationId);


        /// <summary>
        /// Gets the notification message that there is warning about a possible unrealistic motor selection.
        /// </summary>
        public static NotificationMessage UnrealisticMotor => new NotificationMessage(type: NotificationType.Warning, notificationId: UnrealisticMotorNotificationId);
        #endregion

        /// <summary>
        /// Gets the notification message that soft torque has been enabled.
        /// </summary>
        public static NotificationMessage SoftTorqueEnabled(string parameterName)
            => new NotificationMessage(type: NotificationType.Warning, notificationId: SoftTorqueEnableNotificationId, arg0: parameterName);

        /// <summary>
        /// Gets the notification message that communication module has changed automatically due to profinet high feature
        /// </summary>
        public static NotificationMessage CommunicationModuleIsChangedToProfinetHighFeature(string parameterName)
            => new NotificationMessage(type: NotificationType.Information, notificationId: CommunicationModuleIsChangedToProfinetHighFeatureId, arg0: parameterName);

        /// <summary>
        /// Notification message for a single error message due to motor import process
        /// </summary>
        /// <returns>Notification message.</returns>
        public static NotificationMessage MultipleErrorsWhileMotorImport()
        {
            // The only factory that sets Router, naming the component that handles this
            // notification.
            return new NotificationMessage(type: NotificationType.Error, notificationId: MultipleErrorsWhileMotorImportNotificationId, router: "MotorErrorListComponent");
        }

        #region UpdateNotifications

        /// <summary>
        /// Notification message for advising that calculation is updated by rule
        /// </summary>
        public static NotificationMessage CalculationUpdateRuleNotice => 
            new NotificationMessage(type: NotificationType.Information, notificationId: CalculationUpdateRuleNoticeNotificationId);

        /// <summary>
        /// Notification message for advising that motor overload protection switch is updated by rule
        /// </summary>
        public static NotificationMessage MotorOverloadProtectionUpdateRuleNotice => 
            new NotificationMessage(type: NotificationType.Information, notificationId: MotorOverloadProtectionUpdateRuleNoticeId, valueDescriptionId: "MotorOverloadProtection");

        /// <summary>
        /// Notification message for advising that display connection cable is updated by rule
        /// </summary>
        public static NotificationMessage DisplayConnectionCableUpdateRuleNotice => new NotificationMessage(type: NotificationType.Information, notificationId: DisplayConnectionCableUpdateRuleNoticeId, valueDescriptionId: "DisplayConnectionCable");

        /// <summary>
        /// Notification message for advising that soft stopping is updated by rule
        /// </summary>
        public static NotificationMessage SoftStoppingUpdateRuleNotice => 
            new NotificationMessage(type: NotificationType.Information, notificationId: SoftStoppingUpdateRuleNoticeId, valueDescriptionId: "SoftStopping");

        /// <summary>
        /// Notification message for advising that erroneous garvotor motor name is updated by rule
        /// </summary>
        public static NotificationMessage ErroneousGarvotorMotorUpdateRuleNotice =>
            new NotificationMessage(type: NotificationType.Information, notificationId: ErroneousGarvotorMotorUpdateRuleNoticeId, valueDescriptionId: "ErroneousGarvotorMotor");

        /// <summary>
        /// Notification message for advising that moment of inertia is updated by rule
        /// </summary>
        public static NotificationMessage MomentOfInertiaUpdateRuleNotice(string firstValue, string secondValue, string unit) => 
            new NotificationMessage(type: NotificationType.Information, notificationId: MomentOfInertiaUpdateRuleNoticeNotificationId, valueDescriptionId: "MomentOfInertia", arg0: firstValue, arg1: secondValue, arg2: unit);

        /// <summary>
        /// Notification message for advising that ideal soft starter is selected by rule
        /// </summary>
        public static NotificationMessage SelectionUpdateRuleNotice => 
            new NotificationMessage(type: NotificationType.Information, notificationId: SelectionUpdateRuleNoticeNotificationId);

        /// <summary>
        /// Notification message for advising that not supported load type is updated by rule
        /// </summary>
        public static NotificationMessage NotSupportedLoadTypeUpdateRuleNotice =>
            new NotificationMessage(type: NotificationType.Information, notificationId: NotSupportedLoadTypeUpdateRuleNoticeNotificationId, valueDescriptionId: "LoadType");

        /// <summary>
        /// Notification message for advising that load type is updated by rule
        /// </summary>
        public static NotificationMessage UpdatedLoadTypeUpdateRuleNotice =>
            new NotificationMessage(type: NotificationType.Information, notificationId: UpdatedLoadTypeUpdateRuleNoticeNotificationId, valueDescriptionId: "LoadType");

        /// <summary>
        /// Notification message for advising that deceleration is updated by rule
        /// </summary>
        public static NotificationMessage StoppingModeUpdateRuleNotice =>
            new NotificationMessage(type: NotificationType.Warning, notificationId: StoppingModeUpdateRuleNoticeNotificationId, valueDescriptionId: "StoppingMode");

        /// <summary>
        /// Notification message for advising that supply voltage change is updated by rule
        /// </summary>
        public static NotificationMessage SupplyVoltageChangeRuleNotice(string firstValue, string secondValue, string unit) =>
            new NotificationMessage(type: NotificationType.Information, notificationId: SupplyVoltageChangeRuleNoticeNotificationId, valueDescriptionId: "SupplyVoltage", arg0: firstValue, arg1: secondValue, arg2: unit);

        /// <summary>
        /// Notification message for advising that temperature scale is updated by rule
        /// </summary>
        public static NotificationMessage TemperatureScaleRuleNotice(string firstValue, string secondValue, string unit) =>
            new NotificationMessage(type: NotificationType.Information, notificationId: TemperatureScaleRuleNoticeNotificationId, valueDescriptionId: "Temperature", arg0: firstValue, arg1: secondValue, arg2: unit);

        /// <summary>
        /// Notification message for advising that updated can not be saved
        /// </summary>
        public static NotificationMessage UpdatedProjectWillNotBeSavedNotice => 
            new NotificationMessage(type: NotificationType.Information, notificationId: UpdatedProjectWillNotBeSavedNoticeNotificationId);

        /// <summary>
        /// Notification message for advising that save file is updated
        /// </summary>
        public static NotificationMessage ProjectSaveFileIsOldNotice => 
            new NotificationMessage(type: NotificationType.Information, notificationId: ProjectSaveFileIsOldNoticeNotificationId);

        /// <summary>
        /// Notification message for advising that save file data is updated
        /// </summary>
        public static NotificationMessage ProjectSaveDataModifiedNotice => 
            new NotificationMessage(type: NotificationType.Information, notificationId: ProjectSaveDataModifiedNoticeNotificationId);

        /// <summary>
        /// Notification message for advising that 3RA6 is selected by rule
        /// </summary>
        public static NotificationMessage MultipleAccessorySelectionRuleNotice => 
            new NotificationMessage(type: NotificationType.Information, notificationId: MultipleAccessorySelectionRuleNoticeNotificationId, valueDescriptionId: "Profinet");

        /// <summary>
        /// Notification message for advising that report header data limited to 30
        /// </summary>
        public static NotificationMessage ReportHeaderDataLimitedNotice =>
            new NotificationMessage(type: NotificationType.Information, notificationId: ReportHeaderDataLimitedNoticeNotificationId, valueDescriptionId: "Profinet");
        #endregion

        /// <summary>
        /// Gets the empty notification message. This is required for some reasons, and should not be shown on screen, rather used in backend.
        /// </summary>
        public static NotificationMessage Empty => new NotificationMessage(type: NotificationType.Information, notificationId: "EmptyNotification");

        /// <summary>
        /// Gets the localized message of the invalid value.
        /// </summary>
        /// <returns>The message.</returns>
        public string Message => this.GetMessageText();

        /// <summary>
        /// Explicit-culture variant of Message, for producing text in a language other than the one
        /// Message produces.
        /// </summary>
        public string GetMessage(System.Globalization.CultureInfo culture)
        {
            return this.GetMessageText(culture);
        }

        #endregion
        #region # methods

        /// <summary>
        /// Builds the display text: it looks up the format string for NotificationId and fills
        /// placeholders {0} to {4} with the five stored arguments. The culture is passed through
        /// unchanged to every lookup.
        /// </summary>
        private string GetMessageText(CultureInfo culture = null)
        {
            var message = "";
            // The "EmptyNotification" id is never looked up, so Empty always formats to an empty
            // string instead of throwing for a missing translation.
            if (this.NotificationId != "EmptyNotification")
            {
                message = LocalizationHelper.GetString(this.NotificationId, culture);
            }

            // A null result from the lookup means there is no text for this id. It is reported as
            // an exception, so a new id added here without a matching resource entry fails when
            // the message text is first read.
            if (message == null)
            {
                throw new ArgumentNullException($"Missing translation for the value: {this.NotificationId}");
            }

            // Only arg0 and arg1 go through localization. If either one matches a resource key,
            // its translated text is inserted; otherwise the raw value is used. arg2 to arg4 are
            // always inserted verbatim. For example, in ValueOutOfRange a description id in arg0
            // is translated, while the units in arg2 and arg4 and the upper limit in arg3 appear
            // as given. Any value meant to be translated must therefore sit in arg0 or arg1.
            return string.Format(message,
                                LocalizationHelper.GetString(this.arg0, culture) ?? this.arg0,
                                LocalizationHelper.GetString(this.arg1, culture) ?? this.arg1,
                                this.arg2,
                                this.arg3,
                                this.arg4);
        }

        /// <summary>
        /// The private constructor.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="notificationId"></param>
        /// <param name="valueDescriptionId"></param>
        /// <param name="arg0"></param>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <param name="arg3"></param>
        /// <param name="arg4"></param>
        /// <param name="router"></param>
        private NotificationMessage(
            NotificationType type,
            string notificationId,
            string valueDescriptionId = "",
            string arg0 = "",
            string arg1 = "",
            string arg2 = "",
            string arg3 = ""
            , string arg4 = "", string router = null)
        {
            // FieldId takes valueDescriptionId. Factories set it so the UI can tie the message to
            // an input field; it does not take part in formatting.
            this.Type = type;
            this.NotificationId = notificationId;
            this.FieldId = valueDescriptionId;
            // Router stays null unless a factory sets it. Only MultipleErrorsWhileMotorImport does
            // so.
            this.Router = router;

            // The argument defaults are empty strings, so unused placeholders format as nothing
            // rather than "null".
            this.arg0 = arg0;
            this.arg1 = arg1;
            this.arg2 = arg2;
            this.arg3 = arg3;
            this.arg4 = arg4;
        }


        #endregion

        #region equality members

        /// <summary>
        /// Equality is value based, so freshly created instances of the same notification compare
        /// equal. That matters because every static property below returns a new instance on each
        /// access. Router is not part of the comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Comparing exact runtime types keeps Equals symmetric. The class is sealed, so in
            // practice this only rejects other types.
            if (obj.GetType() != this.GetType()) return false;
            var other = (NotificationMessage)obj;
            // Uses ordinal string comparison. Two messages with the same text but different ids or
            // arguments are not equal.
            return string.Equals(this.NotificationId, other.NotificationId) && this.Type == other.Type && string.Equals(this.FieldId, other.FieldId) && string.Equals(this.arg0, other.arg0) && string.Equals(this.arg1, other.arg1) && string.Equals(this.arg2, other.arg2) && string.Equals(this.arg3, other.arg3) && string.Equals(this.arg4, other.arg4);
        }

        /// <summary>
        /// Hashes the same fields that Equals compares, so equal messages always hash equally.
        /// Router is left out here as well, and it must stay out of both or be added to both.
        /// </summary>
        public override int GetHashCode()
        {
            // Overflow from the repeated multiply is intended and wraps silently instead of
            // throwing in a checked build.
            unchecked
            {
                // Null fields contribute 0. Fields are null only when a caller passes null
                // explicitly, because the constructor defaults are empty strings.
                var hashCode = (this.NotificationId != null ? this.NotificationId.GetHashCode() : 0);
                // 397 is an odd multiplier that spreads bits between fields. For example, the same
                // arguments in a different order give different hashes.
                hashCode = (hashCode * 397) ^ (int)this.Type;
                hashCode = (hashCode * 397) ^ (this.FieldId != null ? this.FieldId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (this.arg0 != null ? this.arg0.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (this.arg1 != null ? this.arg1.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (this.arg2 != null ? this.arg2.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (this.arg3 != null ? this.arg3.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (this.arg4 != null ? this.arg4.GetHashCode() : 0);
                return hashCode;
            }
        }

        #endregion
    }


    #endregion

}
