/*
 * Motor selection dialog: frequency and voltage get a default value and a unit, poles get a value
 * list, motor rows arrive as ViewMotor items and the selection comes back as strings. Import
 * errors have their own list, set through SetMotorImportErrorList, and ActiveTab selects a tab by
 * index. Show and Hide methods control which motor groups appear, and the calculated-from-kW
 * notice is shown or hidden separately.
 */
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IMotorSelectionForm : IViewBase<IMotorSelectionForm, MotorSelectionFormPresenter>, IUserInteractionService
    {
        void InitFrequency(string defaultValue, string unit);
        void InitVoltage(string defaultValue, string unit);
        void InitNumberOfPoles(string defaultValue, IEnumerable<KeyValuePair<string, string>> values);

        string NumberOfPoles { get; set; }
        
        void SetMotors(IEnumerable<ViewMotor> motors);
        void SetMotorImportErrorList(IEnumerable<MotorImportError> errorlist);

        IEnumerable<string> SelectedMotors { get; set; }

        int ActiveTab { get; set; }

        void SetUnits(string ratedPowerUnit, string ratedCurrentUnit, string momentOfInertiaUnit, string ratedSpeedUnit, string ratedTorqueUnit);
        Task Run();
        void CloseForm();

        void ShowGarvotorMotors();
        void HideGarvotorMotors();
        void HideCustomMotors();

        bool EditEnabled { get; set; }
        bool DeleteEnabled { get; set; }
        bool CreateCopyEnabled { get; set; }
        bool CreateNewEnabled { get; set; }
        bool ImportEnabled { get; set; }
        void ShowCalculatedFromKWNotice();
        void HideCalculatedFromKWNotice();
    }
}
