/*
 * Drives a motor data entry form. It builds a MotorInput working copy from a reference motor or an
 * import template, pushes its values, units and curves to the view, and parses each edited field
 * back into the model. On OK it validates the copy and writes it to the custom motor repository.
 * CreateItem and ImportMotor set initialMotor, formType and a Cancel result, then await the view's
 * Run, so the caller gets whatever result the OK or Cancel handler left when the form closed.
 * ImportMotorWithoutForm and ValidateMotorsData apply the same article-number and validation rules
 * to template data without showing a form, and report failures through an import error container.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;

namespace RALRANOR_3RW.Presenter
{
    public class MotorDataFormPresenter :
        FormPresenterBase<IMotorDataForm, MotorDataFormPresenter>, IItemCreationService<Motor>, IImportMotorTemplateService
    {
        /// <summary>
        /// Store of user-defined motors. It answers whether an order number is free and receives
        /// added or updated motors.
        /// </summary>
        private readonly ICustomMotorRepository customMotorRepository;
        /// <summary>
        /// Collects per-motor messages during a batch validation; its ErrorCount decides which
        /// summary notification ValidateMotorsData raises.
        /// </summary>
        private readonly IMotorImportErrorContainer importErrorContainer;
        /// <summary>
        /// Working copy that every field handler, the curve display and validation read and write;
        /// each entry point replaces it.
        /// </summary>
        private MotorInput inputMotor;
        /// <summary>
        /// Chooses how InitMotorInput builds the working copy, which header and field states the
        /// form shows, and which branch OkButtonClicked takes.
        /// </summary>
        private FormType formType;
        /// <summary>
        /// Reference motor: it supplies defaults for a blank motor, the frequency and voltage
        /// options and units, and the values that change notifications compare against.
        /// </summary>
        private Motor initialMotor;
        /// <summary>
        /// When true in Edit mode, changing rated power or current warns that the motor will be
        /// deselected.
        /// </summary>
        private bool motorIsSelected;

        /// <summary>
        /// Reset to Cancel on every entry, so closing the form any way other than a successful OK
        /// returns Cancel.
        /// </summary>
        private FormResult<Motor> result;

        public MotorDataFormPresenter(IMotorDataForm view, ICustomMotorRepository repository, IApplicationController appController, IMotorImportErrorContainer motorImportErrorContainer)
            : base(view, appController)
        {
            // Wires the view back to this presenter so that its events can call the public
            // ...Changed and ...Clicked handlers.
            view.Presenter = this;
            importErrorContainer = motorImportErrorContainer;
            customMotorRepository = repository;
        }


        /// <summary>
        /// Maps the view's SI flag to a metric system; any non-SI state is treated as ASMS.
        /// </summary>
        private MetricSystem ViewMetricSystem
        {
            get
            {
                if (view.IsMetricSystemSI)
                {
                    return MetricSystem.SI;
                }
                return MetricSystem.ASMS;
            }
        }

        /// <summary>
        /// initialMotor and formType must be assigned before InitMotorInput, because the CreateNew
        /// path builds a blank motor from initialMotor. The awaited Run returns when the view
        /// closes, and by then OK or Cancel has replaced result.
        /// </summary>
        public async Task<FormResult<Motor>> CreateItem(FormType type, Motor currentMotor, double speedOfLoad = double.NaN, bool isSelected = false)
        {
            initialMotor = currentMotor;
            formType = type;
            motorIsSelected = isSelected;
            InitMotorInput(currentMotor);
            result = new FormResult<Motor>(ResultState.Cancel);
            await PromptForm();
            return result;
        }

        /// <summary>
        /// Takes the template as the working copy in CreateNew mode. An empty order number, or one
        /// still free in the repository, is kept; a taken one is replaced by the next free
        /// suggestion.
        /// </summary>
        public async Task<FormResult<Motor>> ImportMotor(MotorInput motorFromTemplate, Motor initialInputMotor)
        {
            initialMotor = initialInputMotor;
            formType = FormType.CreateNew;
            motorIsSelected = false;
            result = new FormResult<Motor>(ResultState.Cancel);
            inputMotor = motorFromTemplate;
            inputMotor.UpdateProperty(	s => s.OrderNo,
                customMotorRepository.OrderNoAvailable(inputMotor.OrderNo) || inputMotor.OrderNo == "" ? inputMotor.OrderNo : SuggestNewArticleNo(inputMotor.OrderNo));
            await PromptForm();
            return result;
        }

        /// <summary>
        /// Same order-number handling as ImportMotor, but with no form shown: Manufacturer and
        /// OrderNo are trimmed first, so the availability check sees the trimmed number. The motor
        /// is then marked user-defined, added to the repository, and returned as an Ok result.
        /// </summary>
        public FormResult<Motor> ImportMotorWithoutForm(MotorInput motorFromTemplate, Motor initialInputMotor)
        {
            initialMotor = initialInputMotor;
            motorIsSelected = false;
            result = new FormResult<Motor>(ResultState.Cancel);
            inputMotor = motorFromTemplate;

            inputMotor.Manufacturer = inputMotor.Manufacturer.Trim();
            inputMotor.OrderNo = inputMotor.OrderNo.Trim();
            inputMotor.UpdateProperty(s => s.OrderNo,
                customMotorRepository.OrderNoAvailable(inputMotor.OrderNo) || inputMotor.OrderNo == "" ? inputMotor.OrderNo : SuggestNewArticleNo(inputMotor.OrderNo));

            inputMotor.IsUserDefined = true;
            customMotorRepository.Add(inputMotor.AsMotor());
            result = new FormResult<Motor>(ResultState.Ok, inputMotor.AsMotor());
            return result;
        }

        /// <summary>
        /// Order matters here. InitializeForm sets combo boxes, field formats, header, units and
        /// enabled states; ClearForm blanks stale text; RefreshView then fills in the working
        /// copy's values. Only after that does the view start running.
        /// </summary>
        private Task PromptForm()
        {
            InitializeForm();
            ClearForm();
            RefreshView();
            return view.Run();
        }

        /// <summary>
        /// The four flags are mutually exclusive, but the blocks are not chained. Copy and Import
        /// both fall through to the last block, which replaces the order number copied from the
        /// source motor with a free suggestion. Edit keeps the source's number unchanged.
        /// </summary>
        private void InitMotorInput(Motor motor)
        {
            var copy = formType == FormType.CreateCopy;
            var import = formType == FormType.Import;
            var edit = formType == FormType.Edit;
            var createNew = formType == FormType.CreateNew;
            if (copy)
            {
                // A copy restricts the voltage range to the source motor's single supply voltage
                // and takes over both DOL curves.
                inputMotor = new MotorInput(motor, true)
                    {
                        VoltageRange = new Collection<double>(new[] { motor.SupplyVoltage }),
                        DOLTorqueOverSpeedCurve = motor.DOLTorqueOverSpeedCurve,
                        DOLCurrentOverSpeedCurve = motor.DOLCurrentOverSpeedCurve
                    };
            }
            if (createNew)
            {
                NewMotorInput(motor.Metric);
            }
            if (edit || import)
            {
                inputMotor = new MotorInput(motor, formType == FormType.Edit);
                inputMotor.UpdateProperty(s => s.OrderNo, motor.OrderNo);              
            }
            if (copy || import)
            {
                inputMotor.UpdateProperty(s => s.OrderNo, SuggestNewArticleNo(motor.OrderNo));
            }
        }

        /// <summary>
        /// The first increment is called with true and every later one with false. The loop keeps
        /// incrementing until the repository reports the number as free, so the result is never a
        /// number already stored.
        /// </summary>
        private string SuggestNewArticleNo(string oldOrderNo)
        {
            oldOrderNo = oldOrderNo.IncrementName(true);
            while (!customMotorRepository.OrderNoAvailable(oldOrderNo))
            {
               oldOrderNo = oldOrderNo.IncrementName(false);
            }
            return oldOrderNo;
        }

        /// <summary>
        /// Only the free-text fields and the curves are blanked. Poles, frequency, voltage,
        /// efficiency and curve type are combo boxes and are set by InitComboBoxes instead.
        /// </summary>
        private void ClearForm()
        {
            view.Manufacturer = "";
            view.ArticleNo = "";
            view.RatedCurrent = "";
            view.StartingCurrentFactor ="";
            view.RatedPower = "";
            view.RatedTorque = "";
            view.RelativeStartingTorque = "";
            view.RelativeBreakdownTorque = "";
            view.RatedSpeed = "";
            view.MomentOfInertia = "";
            view.RelativeBreakdownSpeed = "";
            view.RelativePullUpSpeed = "";
            view.RelativePullUpTorque = "";
            view.ClearCurves();
        }

        /// <summary>
        /// The blank motor uses the metric system currently selected on the view, not the one of
        /// the initial motor. No RefreshView follows, so the text fields stay empty after a reset.
        /// </summary>
        private void ResetForm()
        {
           NewMotorInput(ViewMetricSystem);
           ClearForm();
           InitComboBoxes();
           EnableOrDisableTextBoxes();
        }

        /// <summary>
        /// A blank motor takes its poles, frequency and supply voltage from the initial motor. Its
        /// efficiency class defaults to IE2 when the initial motor is SI and otherwise to its NEMA
        /// counterpart, NEMA Energy Efficient.
        /// </summary>
        private void NewMotorInput(MetricSystem metric)
        {
            inputMotor = new MotorInput(metric)
            {
                NumberOfPoles = initialMotor.NumberOfPoles,
                Frequency = initialMotor.Frequency,
                SupplyVoltage = initialMotor.SupplyVoltage,
                VoltageRange = new Collection<double>(new[] { initialMotor.SupplyVoltage }),
                EfficiencyType = initialMotor.Metric == MetricSystem.SI ? EfficiencyClassType.IE2 : EfficiencyClassType.NEMAEnergyEfficient
            };
        }

        /// <summary>
        /// Each ?? keeps the view's current text when the model yields null. Because PromptForm
        /// clears the view first, this normally leaves the field empty. The four relative DOL
        /// fields pass through the not-applicable localization and fall back to an empty string,
        /// not to the old text.
        /// </summary>
        private void RefreshView()
        {
            view.CurveType = inputMotor.CurveDesign.ToString();
            view.Manufacturer = inputMotor.Manufacturer ?? view.Manufacturer;
            view.ArticleNo = inputMotor.OrderNo ?? view.ArticleNo;
            view.RatedCurrent = inputMotor.GetScaledValueAsString((Motor m) => m.RatedCurrent) ?? view.RatedCurrent;
            view.StartingCurrentFactor = inputMotor.GetScaledValueAsString((Motor m) => m.DOLStartingCurrentFactor) ?? view.StartingCurrentFactor;
            view.RatedPower = inputMotor.GetScaledValueAsString((Motor m) => m.RatedPower) ?? view.RatedPower;
            view.RatedTorque = inputMotor.GetScaledValueAsString((Motor m) => m.RatedTorque) ?? view.RatedTorque;
            view.RelativeStartingTorque = inputMotor.GetScaledValueAsString((Motor m) => m.DOLRelStartingTorque) ?? view.RelativeStartingTorque;
            view.RatedSpeed = inputMotor.GetScaledValueAsString((Motor m) => m.RatedSpeed) ?? view.RatedSpeed;
            view.MomentOfInertia = inputMotor.GetScaledValueAsString((Motor m) => m.MomentOfInertia) ?? view.MomentOfInertia;
            view.RelativeBreakdownSpeed = PresenterBase.HandleNotApplicableStringLocalization(inputMotor.GetScaledValueAsString((Motor m) => m.DOLRelBreakdownSpeed)) ?? "";
            view.RelativePullUpSpeed = PresenterBase.HandleNotApplicableStringLocalization(inputMotor.GetScaledValueAsString((Motor m) => m.DOLRelPullUpSpeed)) ?? "";
            view.RelativePullUpTorque = PresenterBase.HandleNotApplicableStringLocalization(inputMotor.GetScaledValueAsString((Motor m) => m.DOLRelPullUpTorque)) ?? "";
            view.RelativeBreakdownTorque = PresenterBase.HandleNotApplicableStringLocalization(inputMotor.GetScaledValueAsString((Motor m) => m.DOLRelBreakdownTorque)) ?? "";
            view.NumberOfPoles = inputMotor.GetScaledValueAsString(s => s.NumberOfPoles);
            view.Frequency = inputMotor.Frequency.ToStringCultureSpecific();
            view.Voltage = inputMotor.SupplyVoltage.ToStringCultureSpecific();
            view.EfficiencyType = inputMotor.EfficiencyType.ToString();
            // Redrawn on every refresh, so the curves always follow the latest field values.
            DisplayCurves();
            
        }

        

        /// <summary>
        /// Reads the curve type from the view, which must hold a CurveDesignType name, otherwise
        /// Enum.Parse throws. DesignA enables the breakdown fields and disables the pull-up fields;
        /// DesignD disables all four; any other design enables all four.
        /// </summary>
        private void EnableOrDisableTextBoxes()
        {
            switch ((CurveDesignType)Enum.Parse(typeof(CurveDesignType), view.CurveType))
            {
                case CurveDesignType.DesignA:
                    view.EnableRelativeBreakdownSpeed();
                    view.EnableRelativeBreakdownTorque();
                    view.DisableRelativePullUpSpeed();
                    view.DisableRelativePullUpTorque();
                    break;
                case CurveDesignType.DesignD:
                    view.DisableRelativeBreakdownSpeed();
                    view.DisableRelativeBreakdownTorque();
                    view.DisableRelativePullUpSpeed();
                    view.DisableRelativePullUpTorque();
                    break;
                default:
                    view.EnableRelativeBreakdownSpeed();
                    view.EnableRelativeBreakdownTorque();
                    view.EnableRelativePullUpSpeed();
                    view.EnableRelativePullUpTorque();
                    break;

            }
        }

        /// <summary>
        /// The view's point-adding methods are passed in as callbacks, so the input motor pushes
        /// each generated point straight into the chart series after the old points are cleared.
        /// </summary>
        private void DisplayCurves()
        {
            view.ClearCurves();
            inputMotor.GenerateTorqueCurve(view.AddDataPointToSeriesDOLTorqueOverSpeed);
            inputMotor.GenerateCurrentCurve(view.AddDataPointToSeriesDOLCurrentOverSpeed);
           
        }

        /// <summary>
        /// Units for frequency and supply voltage come from the initial motor, while all other
        /// units come from the working copy.
        /// </summary>
        private void InitializeForm()
        {
            InitComboBoxes();
            SetTextBoxes();

            if (formType == FormType.Edit)
            {
                view.ChangeFormHeaderTextToEdit();
            }
            else
            {
                view.ChangeFormHeaderTextToCreate();
            }

            if (inputMotor != null)
            {
                view.InsertUnitsIntoLabels(inputMotor.GetUnit((Motor m) => m.RatedCurrent),
                                           initialMotor.GetUnit((Motor s) => s.Frequency),
                                           inputMotor.GetUnit((Motor m) => m.RatedSpeed), 
                                           initialMotor.GetUnit((Motor s) => s.SupplyVoltage), 
                                           inputMotor.GetUnit((Motor m) => m.DOLRelBreakdownSpeed), 
                                           inputMotor.GetUnit((Motor m) => m.RatedPower),
                                           inputMotor.GetUnit((Motor m) => m.MomentOfInertia),
                                           inputMotor.GetUnit((Motor m) => m.RatedTorque));
            }

            view.IsMetricSystemSI = inputMotor.Metric == MetricSystem.SI;
            // In Import mode only the article number stays editable. Curve-based enabling runs
            // first, and the import lockdown is applied after it.
            if (formType == FormType.Import)
            {
                EnableOrDisableTextBoxes();
                view.DisableAllFieldsButArticleNo();
                return;
            }
            // All fields are enabled first so that the curve-design rules can then switch the
            // relevant relative fields off.
            view.EnableAllFields();
            EnableOrDisableTextBoxes();
        }

      

        /// <summary>
        /// Frequency and voltage options come from the initial motor; pole options and the selected
        /// pole count come from the working copy. The efficiency and curve lists are built from
        /// every value of their enums.
        /// </summary>
        private void InitComboBoxes()
        {
            view.InitFrequency(initialMotor.Frequency.ToStringInvariant(), initialMotor.GetValueDictionary(s => s.Frequency));
            view.InitVoltage(initialMotor.SupplyVoltage.ToStringInvariant(), initialMotor.GetValueDictionary(s => s.SupplyVoltage));
            view.InitNumberOfPoles(inputMotor.NumberOfPoles.ToStringInvariant(), inputMotor.GetValueDictionary(s => s.NumberOfPoles));
            view.InitEfficiencyClass(inputMotor.EfficiencyType.ToString(), Options.Of<EfficiencyClassType>().ToList());
            view.InitCurveTypes(inputMotor.CurveDesign.ToString(), Options.Of<CurveDesignType>().ToList());
        }

        /// <summary>
        /// Each text box gets the sign and decimal scale of its model property. Rated current also
        /// receives CalculateRatedCurrentDecimalScale from the working copy.
        /// </summary>
        private void SetTextBoxes()
        {
            view.SetTextBoxProperties(v => v.RatedPower, inputMotor.GetSign(s => s.RatedPower), inputMotor.GetScale(s => s.RatedPower));
            view.SetTextBoxProperties(v => v.MomentOfInertia, inputMotor.GetSign(s => s.MomentOfInertia), inputMotor.GetScale(s => s.MomentOfInertia));
            view.SetTextBoxProperties(v => v.RatedTorque, inputMotor.GetSign(s => s.RatedTorque), inputMotor.GetScale(s => s.RatedTorque));
            view.SetTextBoxProperties(v => v.RatedCurrent, inputMotor.GetSign(s => s.RatedCurrent), inputMotor.GetScale(s => s.RatedCurrent), inputMotor.CalculateRatedCurrentDecimalScale);
            view.SetTextBoxProperties(v => v.RatedSpeed, inputMotor.GetSign(s => s.RatedSpeed), inputMotor.GetScale(s => s.RatedSpeed));
            view.SetTextBoxProperties(v => v.StartingCurrentFactor, inputMotor.GetSign(s => s.DOLStartingCurrentFactor), inputMotor.GetScale(s => s.DOLStartingCurrentFactor));
            view.SetTextBoxProperties(v => v.RelativeBreakdownTorque, inputMotor.GetSign(s => s.DOLRelBreakdownTorque), inputMotor.GetScale(s => s.DOLRelBreakdownTorque));
            view.SetTextBoxProperties(v => v.RelativeStartingTorque, inputMotor.GetSign(s => s.DOLRelStartingTorque), inputMotor.GetScale(s => s.DOLRelStartingTorque));
            view.SetTextBoxProperties(v => v.RelativePullUpSpeed, inputMotor.GetSign(s => s.DOLRelPullUpSpeed), inputMotor.GetScale(s => s.DOLRelPullUpSpeed));
            view.SetTextBoxProperties(v => v.RelativePullUpTorque, inputMotor.GetSign(s => s.DOLRelPullUpTorque), inputMotor.GetScale(s => s.DOLRelPullUpTorque));
            view.SetTextBoxProperties(v => v.RelativeBreakdownSpeed, inputMotor.GetSign(s => s.DOLRelBreakdownSpeed), inputMotor.GetScale(s => s.DOLRelBreakdownSpeed));
        }

        /// <summary>
        /// Converts the working copy to the newly chosen system and relabels the units that depend
        /// on it.
        /// </summary>
        public void MetricChanged()
        {
            inputMotor.ChangeMetric(ViewMetricSystem);
            view.FormatMetricDependentLabels(
                inputMotor.GetUnit((Motor m) => m.RatedPower),
                inputMotor.GetUnit((Motor m) => m.MomentOfInertia),
                inputMotor.GetUnit((Motor m) => m.RatedTorque));
            // A field flagged out of range is blanked, and its change handler is run again so that
            // the model takes in the empty value. The same is done for moment of inertia and rated
            // torque below.
            if (FieldHasOutOfRangeNotification(s => s.RatedPower))
            {
                view.RatedPower = "";
                RatedPowerValueChanged();
            }
            if (FieldHasOutOfRangeNotification(s => s.MomentOfInertia))
            {
                view.MomentOfInertia = "";
                MomentOfInertiaValueChanged();
            }
            if (FieldHasOutOfRangeNotification(s => s.RatedTorque))
            {
                view.RatedTorque = "";
                RatedTorqueValueChanged();
            }

            RefreshView();
            // Warns whenever the chosen system differs from the initial motor's, including when
            // the user switches back and forth.
            if (ViewMetricSystem != initialMotor.Metric)
            {
                notification.AddNotification(NotificationMessage.DifferentMetricSystemsInTool);
                RaiseNotifyEvent();
            }
        }

        /// <summary>
        /// True only for a value-out-of-range message whose field id matches the selected
        /// property's description.
        /// </summary>
        private bool FieldHasOutOfRangeNotification(Expression<Func<Motor, double>> selectorExpression)
        {
            return inputMotor.NotificationMessages.Any(s => s.NotificationId == NotificationMessage.ValueOutOfRangeNotificationId &&
                                                                                      s.FieldId == inputMotor.GetDescription(selectorExpression));
        }

        /// <summary>
        /// Notification is always raised, so messages collected by the update are shown even when
        /// the pole count still equals the initial one.
        /// </summary>
        public void NumberOfPolesValueChanged()
        {
            this.UpdateModel((Motor) inputMotor, s => s.NumberOfPoles, view.NumberOfPoles, RefreshView, RefreshView);
            if (!initialMotor.NumberOfPoles.Equals(inputMotor.NumberOfPoles))
            {
                notification.AddNotification(NotificationMessage.NumberOfPolesAdjustmentChangedFromDefault);
            }
            RaiseNotifyEvent();
        }

        public void CurveTypeValueChanged()
        {
            // Enabled states must be updated before the refresh, because RefreshView redraws the
            // curves for the new design.
            inputMotor.CurveDesign = (CurveDesignType) Enum.Parse(typeof(CurveDesignType), view.CurveType);
            EnableOrDisableTextBoxes();
            RefreshView();
        }

        public void VoltageValueChanged()
        {
            // The voltage range is rebuilt to hold only the chosen voltage, matching how blank and
            // copied motors are set up.
            inputMotor.VoltageRange = new Collection<double>(new[] { Convert.ToDouble(view.Voltage) });
            this.UpdateModel((Motor) inputMotor, s => s.SupplyVoltage, view.Voltage, RefreshView, RefreshView);
            NotifyIfChangedFromInitialMotor(s => s.SupplyVoltage);
        }

        /// <summary>
        /// Compares both motors through GetValueInMetric, so a difference that exists only in how
        /// the value is expressed does not trigger the message. The notify event is raised either
        /// way.
        /// </summary>
        private void NotifyIfChangedFromInitialMotor(Expression<Func<Motor, double>> selector)
        {
            if (!inputMotor.GetValueInMetric(selector).Equals(initialMotor.GetValueInMetric(selector)))
            {
                notification.AddNotification(NotificationMessage.SupplyAdjustmentChangedFromDefault(initialMotor.GetDescription(selector)));
            }
            RaiseNotifyEvent();
        }

        public void FrequencyValueChanged()
        {
            this.UpdateModel((Motor) inputMotor, s => s.Frequency, view.Frequency, RefreshView, RefreshView);
            NotifyIfChangedFromInitialMotor(s => s.Frequency);
        }

        public void EfficiencyClassValueChanged()
        {
            inputMotor.EfficiencyType = (EfficiencyClassType) Enum.Parse(typeof(EfficiencyClassType), view.EfficiencyType);
        }

        public void StartingCurrentFactorValueChanged()
        {
            this.UpdateModel((Motor)inputMotor, m => m.DOLStartingCurrentFactor, view.StartingCurrentFactor, RefreshView, RefreshView);
        }

        /// <summary>
        /// Rated speed, torque and power are tied together; editing any one of them checks it
        /// against the other two.
        /// </summary>
        public void RatedSpeedValueChanged()
        {
            this.UpdateModel((Motor) inputMotor, m => m.RatedSpeed, view.RatedSpeed, RefreshView, RefreshView);
            EvaluateMotor(s => s.RatedSpeed);
        }



        public void RatedCurrentValueChanged()
        {
            this.UpdateModel((Motor) inputMotor, m => m.RatedCurrent, view.RatedCurrent, RefreshView, RefreshView);
            HandleSelectedMotorAutoSelectionModePropertyChange(m => m.RatedCurrent);
        }

        public void RatedTorqueValueChanged()
        {
            this.UpdateModel((Motor) inputMotor, m => m.RatedTorque, view.RatedTorque, RefreshView, RefreshView);
            EvaluateMotor(s => s.RatedTorque);
        }

        public void RelativeStartingTorqueValueChanged()
        {
            this.UpdateModel((Motor) inputMotor, m => m.DOLRelStartingTorque, view.RelativeStartingTorque, RefreshView, RefreshView);
        }

        public void RelativePullUpTorqueValueChanged()
        {
            this.UpdateModel((Motor) inputMotor, m => m.DOLRelPullUpTorque, view.RelativePullUpTorque, RefreshView, RefreshView);
        }

        public void RelativePullUpSpeedValueChanged()
        {
            this.UpdateModel((Motor) inputMotor, m => m.DOLRelPullUpSpeed, view.RelativePullUpSpeed, RefreshView, RefreshView);
        }

        public void RelativeBreakdownSpeedValueChanged()
        {
            this.UpdateModel((Motor) inputMotor, m => m.DOLRelBreakdownSpeed, view.RelativeBreakdownSpeed, RefreshView, RefreshView);
        }

        public void RelativeBreakdownTorqueValueChanged()
        {
            this.UpdateModel((Motor) inputMotor, m => m.DOLRelBreakdownTorque, view.RelativeBreakdownTorque, RefreshView, RefreshView);
        }

        public void ArticleNoValueChanged()
        {
            this.UpdateModel((Motor) inputMotor, m => m.OrderNo, view.ArticleNo, RefreshView, RefreshView);
        }

        public void ManufacturerValueChanged()
        {
            this.UpdateModel((Motor) inputMotor, m => m.Manufacturer, view.Manufacturer, RefreshView, RefreshView);
        }

        public void MomentOfInertiaValueChanged()
        {
            this.UpdateModel((Motor) inputMotor, m => m.MomentOfInertia, view.MomentOfInertia, RefreshView, RefreshView);
        }

        public void RatedPowerValueChanged()
        {
            this.UpdateModel((Motor)inputMotor, m => m.RatedPower, view.RatedPower, RefreshView, RefreshView);
            HandleSelectedMotorAutoSelectionModePropertyChange(m => m.RatedPower);
            EvaluateMotor(s => s.RatedPower);
        }

        /// <summary>
        /// Applies only when editing a motor that is currently selected, and only when the edited
        /// field has no errors. Both rated power and rated current are then compared with the
        /// initial motor, whichever field triggered the call, and each difference adds its own
        /// message.
        /// </summary>
        private void HandleSelectedMotorAutoSelectionModePropertyChange(Expression<Func<Motor, double>> selector){
	        if (formType != FormType.Edit || !motorIsSelected)
	        {
		        return;
	        }
	        if (inputMotor.HasErrorsForField(inputMotor.GetDescription(selector)))
	        {
		        return;
	        }
	        if (!initialMotor.RatedPower.Equals(inputMotor.RatedPower))
	        {
		        notification.AddNotification(NotificationMessage.ModifiedInitialRatedPowerMotorWillBeDeselectedOnDataTab);
		        RaiseNotifyEvent();
	        }
	        if (!initialMotor.RatedCurrent.Equals(inputMotor.RatedCurrent))
	        {
		        notification.AddNotification(NotificationMessage.ModifiedInitialRatedCurrentMotorWillBeDeselectedOnDataTab);
		        RaiseNotifyEvent();
	        }
        }


        /// <summary>
        /// The plausibility check needs all three of speed, power and torque, and is skipped while
        /// the field just edited carries an error.
        /// </summary>
        private void EvaluateMotor(Expression<Func<Motor, double>> lastUpdatedPropertySelector)
        {
            if (double.IsNaN(inputMotor.RatedSpeed) || double.IsNaN(inputMotor.RatedPower) || double.IsNaN(inputMotor.RatedTorque))
            {
                return;
            }
            if (inputMotor.HasErrorsForField(inputMotor.GetDescription(lastUpdatedPropertySelector)))
            {
                return;
            }

            if (!IsInThreshold(lastUpdatedPropertySelector))
            {
                notification.AddNotification(NotificationMessage.UnrealisticMotor);
                RaiseNotifyEvent();
            }
        }

        /// <summary>
        /// The edited value is converted to SI and rounded to its field's scale before the
        /// comparison. The band is ±5% when the view is SI and ±25% otherwise. Example: with an
        /// optimal value of 1909.8 in SI, entries from 1814.31 through 2005.29 pass.
        /// </summary>
        private bool IsInThreshold(Expression<Func<Motor, double>> propertySelector)
        {
            double optimal = FindOptimal(inputMotor.GetDescription(propertySelector));
            double entered = inputMotor.GetValueInMetric(propertySelector, MetricSystem.SI).RoundAwayFromZero(inputMotor.GetScale(propertySelector));
            double thresholdPercentage = ViewMetricSystem == MetricSystem.SI ? 0.05 : 0.25;
            if (optimal * (1 - thresholdPercentage) <= entered && entered <= optimal * (1 + thresholdPercentage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Solves the relation speed = 9549 × power / torque for whichever of the three was edited.
        /// Example: power 10 and torque 50 give an optimal speed of 9549 × 10 / 50 = 1909.8. Any
        /// other property throws.
        /// </summary>
        private double FindOptimal(string propertyDescriptionId)
        {
            if (propertyDescriptionId == inputMotor.GetDescription((Motor s) => s.RatedSpeed))
            {
                return 9549 * inputMotor.RatedPower / inputMotor.RatedTorque;
            }
            if (propertyDescriptionId == inputMotor.GetDescription((Motor s) => s.RatedTorque))
            {
                return 9549 * inputMotor.RatedPower / inputMotor.RatedSpeed;
            }
            if (propertyDescriptionId == inputMotor.GetDescription((Motor s) => s.RatedPower))
            {
                return inputMotor.RatedTorque * inputMotor.RatedSpeed / 9549;
            }
            throw new ArgumentOutOfRangeException(nameof(propertyDescriptionId));
        }

        /// <summary>
        /// Explicitly resets the result to Cancel before closing, even if an earlier step had set
        /// it.
        /// </summary>
        public void CancelButtonClicked()
        {
            result = new FormResult<Motor>(ResultState.Cancel);
            view.CloseForm();
        }

        /// <summary>
        /// The trimmed text is written back to the view and passed through the change handlers, so
        /// the model and the validation that follows both see values without surrounding spaces.
        /// </summary>
        private void TrimAndReassignArticleNoAndManufacturer()
        {
            view.Manufacturer = view.Manufacturer.Trim();
            ManufacturerValueChanged();
            view.ArticleNo = view.ArticleNo.Trim();
            ArticleNoValueChanged();
        }

        public void OkButtonClicked()
        {
            TrimAndReassignArticleNoAndManufacturer();
            // If validation fails nothing closes, and the notification raised during validation
            // tells the user what to fix.
            if (formType == FormType.CreateNew || formType == FormType.CreateCopy)
            {
                if (Validate())
                {
                    inputMotor.IsUserDefined = true;
                    customMotorRepository.Add(inputMotor.AsMotor());
                    result = new FormResult<Motor>(ResultState.Ok, inputMotor.AsMotor());
                    view.CloseForm();
                }
            }
		    else if (formType == FormType.Edit && Validate())
		    {
                inputMotor.IsUserDefined = true;
		        // The update is keyed by the initial motor's order number, so the edited motor
		        // replaces the entry stored under that number even if its article number was
		        // changed.
		        customMotorRepository.Update(initialMotor.OrderNo, inputMotor.AsMotor());
		        result = new FormResult<Motor>(ResultState.Ok, inputMotor.AsMotor());
		        view.CloseForm();
		    }
		    else if (formType == FormType.Import)
		    {
                if (ValidateArticleNo())
                {
                    customMotorRepository.Add(inputMotor.AsMotor());
                    result = new FormResult<Motor>(ResultState.Ok, inputMotor.AsMotor());
                    view.CloseForm();
                }
		    }
        }

        private bool ValidateArticleNo()
        {
            if (!this.PropertyValid((Motor m) => m.OrderNo))
            {
                return false;
            }

            return OrderNoAvailable(view.ArticleNo);
        }

        /// <summary>
        /// In Edit mode, keeping the motor's own number counts as available. The duplicate message
        /// is added, raised, then removed at once, so it does not linger on the shared notification
        /// for later checks.
        /// </summary>
        private bool OrderNoAvailable(string articleNo)
        {
            if (initialMotor.OrderNo == articleNo && formType == FormType.Edit)
            {
                return true;
            }
            if (!customMotorRepository.OrderNoAvailable(articleNo))
            {
                notification.AddNotification(NotificationMessage.OrderNoAlreadyExists);
                RaiseNotifyEvent();
                notification.RemoveNotification(NotificationMessage.OrderNoAlreadyExistsNotificationId, string.Empty);
                return false;
            }

            return true;
        }

        public void ClearFormButtonClicked()
        {
            ResetForm();
        }

        /// <summary>
        /// Overwrites inputMotor and initialMotor for each motor in turn, so after the call
        /// inputMotor holds the last motor in the list.
        /// </summary>
        public bool ValidateMotorsData(IEnumerable<MotorInput> motorsDataList, Motor initialInputMotor)
        {
            var allMotorsValid = true;
            initialMotor = initialInputMotor;
            foreach (var motorData in motorsDataList)
            {
                inputMotor = motorData;
                inputMotor.Manufacturer = inputMotor.Manufacturer.Trim();
                inputMotor.OrderNo = inputMotor.OrderNo.Trim();
                inputMotor.UpdateProperty(s => s.OrderNo,
               customMotorRepository.OrderNoAvailable(inputMotor.OrderNo) || inputMotor.OrderNo == "" ? inputMotor.OrderNo : SuggestNewArticleNo(inputMotor.OrderNo));
                // A failed validation only counts against the batch if some message on the motor
                // is of Error type; in that case every message on it, warnings included, goes into
                // the container.
                if (!Validate(true))
                {
                    if (!inputMotor.NotificationMessages.All(s => !(s.Type == NotificationType.Error)))
                    {
                        allMotorsValid = false;
                        foreach (var notificationMessage in inputMotor.NotificationMessages)
                        {
                            importErrorContainer.AddError(new MotorImportError(inputMotor.MotorName, notificationMessage.Message));
                        }

                    }
                }

            }

            // This local notification shadows the shared field, so the summary stays separate from
            // any messages collected by earlier checks.
            Notification notification = new Notification();
            // ErrorCount counts messages, not motors: a single motor with two recorded messages
            // already produces the multiple-errors summary.
            if (importErrorContainer.ErrorCount > 1)
            {
                notification.AddNotification(NotificationMessage.MultipleErrorsWhileMotorImport());
                OnNotificationRaised(new NotificationRaisedEventArgs { Notification = notification });
            }

            if (importErrorContainer.ErrorCount == 1)
            {
                notification.AddNotification(NotificationMessage.ErrorOnMotorImport(string.Empty, importErrorContainer.GetFirstError().MotorName, importErrorContainer.GetFirstError().ErrorMessage));
                OnNotificationRaised(new NotificationRaisedEventArgs { Notification = notification });

            }

            // True unless at least one motor failed with an Error-type message.
            return allMotorsValid;
        }

        /// <summary>
        /// Fields are checked in a fixed order, and the check stops at the first failure, so only
        /// that field's message reaches the user. The Reevaluate variants first push the view's
        /// text through UpdateModel again, so the result reflects what the form currently shows.
        /// </summary>
        private bool Validate()
        {
            if (!this.PropertyValid((Motor m) => m.Manufacturer))
            {
                return false;
            }
            if (!this.PropertyValid((Motor m) => m.RatedCurrent))
            {
                return false;
            }
            if (!this.PropertyValid((Motor m) => m.OrderNo))
            {
                return false;
            }
            if (!this.PropertyValid((Motor m) => m.DOLStartingCurrentFactor))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.RatedPower, view.RatedPower))
            {
                return false;
            }
            if (!this.PropertyValid((Motor m) => m.RatedTorque))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.NumberOfPoles, view.NumberOfPoles))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.DOLRelStartingTorque, view.RelativeStartingTorque))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.DOLRelBreakdownTorque, view.RelativeBreakdownTorque))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.DOLRelBreakdownSpeed, view.RelativeBreakdownSpeed))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.RatedSpeed, view.RatedSpeed))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.DOLRelPullUpTorque, view.RelativePullUpTorque))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.MomentOfInertia, view.MomentOfInertia))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.DOLRelPullUpSpeed, view.RelativePullUpSpeed))
            {
                return false;
            }
            if (!this.PropertyValid((Motor m) => m.EfficiencyType))
            {
                return false;
            }
            // Runs last, so a duplicate article number is reported only once all field values are
            // valid.
            return OrderNoAvailable(view.ArticleNo);
        }

        /// <summary>
        /// With true, the check runs through the same fields and order as Validate(), but it reads
        /// values from the motor's own scaled strings instead of the view, so no form is needed.
        /// </summary>
        private bool Validate(bool importingWithoutForm)
        {
            if (!importingWithoutForm)
            {
                return Validate();
            }
            if (!this.PropertyValid((Motor m) => m.Manufacturer))
            {
                return false;
            }
            if (!this.PropertyValid((Motor m) => m.RatedCurrent))
            {
                return false;
            }
            if (!this.PropertyValid((Motor m) => m.OrderNo))
            {
                return false;
            }
            if (!this.PropertyValid((Motor m) => m.DOLStartingCurrentFactor))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.RatedPower, inputMotor.GetScaledValueAsString((Motor m) => m.RatedPower)))
            {
                return false;
            }
            if (!this.PropertyValid((Motor m) => m.RatedTorque))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.NumberOfPoles, inputMotor.GetScaledValueAsString(s => s.NumberOfPoles)))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.DOLRelStartingTorque, inputMotor.GetScaledValueAsString((Motor m) => m.DOLRelStartingTorque)))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.DOLRelBreakdownTorque, PresenterBase.HandleNotApplicableStringLocalization(inputMotor.GetScaledValueAsString((Motor m) => m.DOLRelBreakdownTorque)) ?? ""))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.DOLRelBreakdownSpeed, PresenterBase.HandleNotApplicableStringLocalization(inputMotor.GetScaledValueAsString((Motor m) => m.DOLRelBreakdownSpeed)) ?? ""))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.RatedSpeed, inputMotor.GetScaledValueAsString((Motor m) => m.RatedSpeed) ?? ""))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.DOLRelPullUpTorque, PresenterBase.HandleNotApplicableStringLocalization(inputMotor.GetScaledValueAsString((Motor m) => m.DOLRelPullUpTorque)) ?? ""))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.MomentOfInertia, inputMotor.GetScaledValueAsString((Motor m) => m.MomentOfInertia) ?? ""))
            {
                return false;
            }
            if (!PropertyValidReevaluate((Motor m) => m.DOLRelPullUpSpeed, PresenterBase.HandleNotApplicableStringLocalization(inputMotor.GetScaledValueAsString((Motor m) => m.DOLRelPullUpSpeed)) ?? ""))
            {
                return false;
            }
            if (!this.PropertyValid((Motor m) => m.EfficiencyType))
            {
                return false;
            }
            return OrderNoAvailable(inputMotor.OrderNo);
        }

        /// <summary>
        /// A value shown as "NotApplicable_Description" is not parsed again, so the model keeps its
        /// not-applicable state. The update passes no callbacks, so nothing is refreshed while
        /// validating.
        /// </summary>
        private bool PropertyValidReevaluate(Expression<Func<Motor, double>> selector, string value)
        {
           if (inputMotor.GetScaledValueAsString(selector) != "NotApplicable_Description")
           {
               this.UpdateModel((Motor)inputMotor, selector, value, null, null);
           }
            return this.PropertyValid(selector);
        }

        /// <summary>
        /// Any message attached to the field counts as invalid, whatever its type. Only the most
        /// recent message for that field is raised, as its own notification.
        /// </summary>
        private bool PropertyValid<TValue>(Expression<Func<Motor, TValue>> selector)
        {
            if (inputMotor.NotificationMessages.Any(s => s.FieldId == inputMotor.GetDescription(selector)))
            {
                Notification notification = new Notification();
                notification.AddNotification(inputMotor.NotificationMessages.Last(l => l.FieldId == inputMotor.GetDescription(selector)));
                OnNotificationRaised(new NotificationRaisedEventArgs { Notification = notification });
                return false;
            }
            return true;
        }

    }
}
