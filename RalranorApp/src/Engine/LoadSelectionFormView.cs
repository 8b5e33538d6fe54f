/*
 * Shows the load library and passes the user's choices to its presenter. The constructor builds
 * the list of loads, the selection field and the buttons, and ties each button and the selection
 * to a presenter handler that reads Presenter when it runs. SetLoads turns each ViewLoad into an
 * anonymous row and replaces the whole Rows array. The Enabled properties read and write the
 * stored buttons' Enabled. Presenter must be set before the page sends a selection or presses a
 * button.
 */
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The load library on elements "LoadSelectionForm.*": the custom loads (rows of Loads, by
    /// designation; the units of their columns are the Options of Loads), the selection
    /// (SelectedCustomLoads, a JSON array of designations) and the buttons.
    /// </summary>
    public class LoadSelectionFormView : FormViewBase, ILoadSelectionForm
    {
        private readonly ListElement loads;
        private readonly InputElementBase selectedCustomLoads;
        private readonly ActionElement import;
        private readonly ActionElement edit;
        private readonly ActionElement delete;
        private readonly ActionElement createCopy;
        private readonly ActionElement createNew;

        public LoadSelectionFormView(RalranorEngine engine, UserInteraction userInteraction) : base(engine, "LoadSelectionForm", userInteraction)
        {
            loads = List("Loads");
            // The selection's Value is read and written only through Keys and SetKeys in
            // SelectedCustomLoads. LoadSelectionChanged runs after each update of it from the
            // page.
            selectedCustomLoads = Field(nameof(SelectedCustomLoads), "selection", null, () => Presenter.LoadSelectionChanged());

            // Ok, Cancel and Help are not stored, because nothing here switches them on or off.
            FormButton("Ok", () => Presenter.OkButtonClicked());
            FormButton("Cancel", () => Presenter.CancelButtonClicked());
            createNew = FormButton("CreateNew", () => Presenter.CreateNewButtonClicked());
            createCopy = FormButton("CreateCopy", () => Presenter.CreateCopyButtonClicked());
            edit = FormButton("Edit", () => Presenter.EditButtonClicked());
            delete = FormButton("Delete", () => Presenter.DeleteButtonClicked());
            import = FormButton("Import", () => Presenter.ImportButtonClicked());
            FormButton("Help", () => Presenter.HelpButtonClicked());
        }

        public LoadSelectionFormPresenter Presenter { get; set; }

        public IEnumerable<string> SelectedCustomLoads
        {
            get => Keys(selectedCustomLoads);
            set => SetKeys(selectedCustomLoads, value);
        }

        /// <summary>
        /// A value a load lacks (an inertia left to the estimation) is null.
        /// </summary>
        public void SetLoads(IEnumerable<ViewLoad> loads)
        {
            // The cast to object lets the anonymous rows fill ListElement's object[]. Anonymous
            // types compare by their members, so inside an engine call the same loads sent again
            // give an equal array and the page is told nothing; outside an engine call, any new
            // array is told at once. Finite is applied to the four numeric columns only.
            this.loads.Rows = loads.Select(l => (object)new
            {
                l.Designation,
                RatedSpeed = Finite(l.RatedSpeed),
                AbsTorqueAtRatedSpeed = Finite(l.AbsTorqueAtRatedSpeed),
                MomentOfInertia = Finite(l.MomentOfInertia),
                l.CurveType,
                RatedPower = Finite(l.RatedPower)
            }).ToArray();
        }

        public void InsertUnitsIntoDataGridViewHeaders(string ratedPowerUnit = "", string ratedSpeedUnit = "", string torqueAtRatedSpeedUnit = "", string momentOfInertiaUnit = "")
        {
            // The keys name the four numeric columns, and a unit left out defaults to "". Because
            // Options are compared pair by pair, sending the same units again inside an engine
            // call tells nothing.
            loads.Options = new[]
            {
                new KeyValuePair<string, string>("ratedPower", ratedPowerUnit),
                new KeyValuePair<string, string>("ratedSpeed", ratedSpeedUnit),
                new KeyValuePair<string, string>("absTorqueAtRatedSpeed", torqueAtRatedSpeedUnit),
                new KeyValuePair<string, string>("momentOfInertia", momentOfInertiaUnit)
            };
        }

        /// <summary>
        /// Each flag is the Enabled state of its stored button, so setting a flag to its current
        /// value tells the page nothing.
        /// </summary>
        public bool ImportEnabled
        {
            get => import.Enabled;
            set => import.Enabled = value;
        }

        public bool EditEnabled
        {
            get => edit.Enabled;
            set => edit.Enabled = value;
        }

        public bool DeleteEnabled
        {
            get => delete.Enabled;
            set => delete.Enabled = value;
        }

        public bool CreateCopyEnabled
        {
            get => createCopy.Enabled;
            set => createCopy.Enabled = value;
        }

        public bool CreateNewEnabled
        {
            get => createNew.Enabled;
            set => createNew.Enabled = value;
        }
    }
}
