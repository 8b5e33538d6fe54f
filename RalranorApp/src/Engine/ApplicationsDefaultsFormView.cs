/*
 * Builds the user defaults dialog: it creates the data tab and report tab defaults views as its
 * two tabs, adds a select that switches between them, and adds Save and Cancel buttons that hand
 * off to the presenter.
 */
using System.Globalization;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The user defaults dialog on elements "ApplicationsDefaultsForm.*": its tabs (ActiveTab, 0
    /// the data tab defaults "DataTabDefaults.*", 1 the report header defaults
    /// "ReportTabDefaults.*"), Save and Cancel.
    /// </summary>
    public class ApplicationsDefaultsFormView : FormViewBase, IApplicationsDefaultsForm
    {
        private readonly InputElementBase activeTab;

        public ApplicationsDefaultsFormView(RalranorEngine engine, UserInteraction userInteraction) : base(engine, "ApplicationsDefaultsForm", userInteraction)
        {
            DataTabDefaultsControl = new DataTabDefaultsControlView(engine);
            ReportTabDefaultsControl = new ReportTabDefaultsControlView(engine);
            activeTab = Field(nameof(ActiveTab), "select");
            activeTab.Options = new[]
            {
                new KeyValuePair<string, string>("0", "DataTabDefaults"),
                new KeyValuePair<string, string>("1", "ReportTabDefaults")
            };
            // The select starts on "0", so the dialog opens on the data tab defaults.
            activeTab.Value = "0";

            // The button actions read Presenter only when clicked, so Presenter can be assigned
            // after construction but must be set before the first click.
            FormButton("Save", () => Presenter.SaveButtonClicked());
            FormButton("Cancel", () => Presenter.CancelButtonClicked());
        }

        public ApplicationDefaultsFormPresenter Presenter { get; set; }

        public IDataTabDefaultsControl DataTabDefaultsControl { get; }

        public IReportTabDefaultsControl ReportTabDefaultsControl { get; }

        public int ActiveTab
        {
            // Parsed with the invariant culture because the option keys are plain digits; a value
            // that isn't a number makes int.Parse throw.
            get => int.Parse(activeTab.Value, CultureInfo.InvariantCulture);
            set => activeTab.Value = Text(value);
        }
    }
}
