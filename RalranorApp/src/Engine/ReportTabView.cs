using System.Globalization;
using System.Linq.Expressions;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The report header on elements "ReportTab.*": the project, customer and author fields, the
    /// project date (yyyy-MM-dd), the report language, the IEC coordination type and the UL SCCR
    /// type of the feeder components ("None" is the choice switched off), and the button that
    /// generates the report. The preview is the bridge's GetReportContent.
    /// </summary>
    public class ReportTabView : ViewBase, IReportTabControl
    {
        private const string DateFormat = "yyyy-MM-dd";

        /// <summary>
        /// The header's text fields by member name.
        /// </summary>
        private readonly Dictionary<string, InputElementBase> texts = new Dictionary<string, InputElementBase>();

        /// <summary>
        /// The character limits InitTextBox gave, by member name.
        /// </summary>
        private readonly Dictionary<string, int> characterLimits = new Dictionary<string, int>();

        private readonly InputElementBase projectDate;
        private readonly InputElementBase reportLanguage;
        private readonly InputElementBase coordinationType;
        private readonly InputElementBase sccrType;
        private bool isCoordinationType1Enabled = true;
        private bool isCoordinationType2Enabled = true;
        private DateTime lastProjectDate;

        /// <summary>
        /// The IEC and UL switches: on while the presenter shows a choice other than "None".
        /// </summary>
        private bool isIEC;
        private bool isUL;

        public ReportTabView(RalranorEngine engine) : base(engine, "ReportTab")
        {
            HeaderText(nameof(ProjectName));
            projectDate = Field(nameof(ProjectDate), "text", null, ProjectDateChanged);
            foreach (var person in new[] { "Customer", "Author" })
            {
                foreach (var member in new[] { "Name", "Company", "Department", "CityPostCode", "Country", "Street", "Phone", "Email", "ReferenceNo" })
                {
                    HeaderText(person + member);
                }
            }
            reportLanguage = Field(nameof(ReportLanguage), "select", null, () => Presenter.ReportLanguageChange());
            coordinationType = Field(nameof(CoordinationType), "select", null, () => Pick(coordinationType, isIEC, () => Presenter.CoordinationTypeValueChanged()));
            sccrType = Field(nameof(SCCRType), "select", null, () => Pick(sccrType, isUL, () => Presenter.SCCRTypeValueChanged()));
            sccrType.Options = Options.Of<SCCRType>().ToArray();
            UpdateCoordinationTypeOptions();
            Button("GenerateReport", () => Presenter.GenerateReport());
        }

        public ReportTabPresenter Presenter { get; set; }

        public void InitLanguageList(IEnumerable<KeyValuePair<string, string>> languageList)
        {
            reportLanguage.Options = languageList.ToArray();
        }

        public string ProjectName
        {
            get => texts[nameof(ProjectName)].Value;
            set => texts[nameof(ProjectName)].Value = value;
        }

        /// <summary>
        /// A date that can't be read keeps the one before.
        /// </summary>
        public DateTime ProjectDate
        {
            get => DateTime.TryParseExact(projectDate.Value, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : lastProjectDate;
            set
            {
                lastProjectDate = value;
                projectDate.Value = value.ToString(DateFormat, CultureInfo.InvariantCulture);
            }
        }

        public string CustomerName
        {
            get => texts[nameof(CustomerName)].Value;
            set => texts[nameof(CustomerName)].Value = value;
        }

        public string CustomerCompany
        {
            get => texts[nameof(CustomerCompany)].Value;
            set => texts[nameof(CustomerCompany)].Value = value;
        }

        public string CustomerDepartment
        {
            get => texts[nameof(CustomerDepartment)].Value;
            set => texts[nameof(CustomerDepartment)].Value = value;
        }

        public string CustomerCityPostCode
        {
            get => texts[nameof(CustomerCityPostCode)].Value;
            set => texts[nameof(CustomerCityPostCode)].Value = value;
        }

        public string CustomerCountry
        {
            get => texts[nameof(CustomerCountry)].Value;
            set => texts[nameof(CustomerCountry)].Value = value;
        }

        public string CustomerStreet
        {
            get => texts[nameof(CustomerStreet)].Value;
            set => texts[nameof(CustomerStreet)].Value = value;
        }

        public string CustomerPhone
        {
            get => texts[nameof(CustomerPhone)].Value;
            set => texts[nameof(CustomerPhone)].Value = value;
        }

        public string CustomerEmail
        {
            get => texts[nameof(CustomerEmail)].Value;
            set => texts[nameof(CustomerEmail)].Value = value;
        }

        public string CustomerReferenceNo
        {
            get => texts[nameof(CustomerReferenceNo)].Value;
            set => texts[nameof(CustomerReferenceNo)].Value = value;
        }

        public string AuthorName
        {
            get => texts[nameof(AuthorName)].Value;
            set => texts[nameof(AuthorName)].Value = value;
        }

        public string AuthorCompany
        {
            get => texts[nameof(AuthorCompany)].Value;
            set => texts[nameof(AuthorCompany)].Value = value;
        }

        public string AuthorDepartment
        {
            get => texts[nameof(AuthorDepartment)].Value;
            set => texts[nameof(AuthorDepartment)].Value = value;
        }

        public string AuthorCityPostCode
        {
            get => texts[nameof(AuthorCityPostCode)].Value;
            set => texts[nameof(AuthorCityPostCode)].Value = value;
        }

        public string AuthorCountry
        {
            get => texts[nameof(AuthorCountry)].Value;
            set => texts[nameof(AuthorCountry)].Value = value;
        }

        public string AuthorStreet
        {
            get => texts[nameof(AuthorStreet)].Value;
            set => texts[nameof(AuthorStreet)].Value = value;
        }

        public string AuthorPhone
        {
            get => texts[nameof(AuthorPhone)].Value;
            set => texts[nameof(AuthorPhone)].Value = value;
        }

        public string AuthorEmail
        {
            get => texts[nameof(AuthorEmail)].Value;
            set => texts[nameof(AuthorEmail)].Value = value;
        }

        public string AuthorReferenceNo
        {
            get => texts[nameof(AuthorReferenceNo)].Value;
            set => texts[nameof(AuthorReferenceNo)].Value = value;
        }

        public CoordinationType CoordinationType
        {
            get => Enum.Parse<CoordinationType>(coordinationType.Value);
            set
            {
                coordinationType.Value = value.ToString();
                isIEC = value != CoordinationType.None;
            }
        }

        public SCCRType SCCRType
        {
            get => Enum.Parse<SCCRType>(sccrType.Value);
            set
            {
                sccrType.Value = value.ToString();
                isUL = value != SCCRType.None;
            }
        }

        public string ReportLanguage
        {
            get => reportLanguage.Value;
            set => reportLanguage.Value = value;
        }

        public void InitTextBox(Expression<Func<IReportTabControl, string>> selector, int characterLimit)
        {
            characterLimits[((MemberExpression)selector.Body).Member.Name] = characterLimit;
        }

        public void DisableCoordinationType1()
        {
            isCoordinationType1Enabled = false;
            UpdateCoordinationTypeOptions();
        }

        public void EnableCoordinationType1()
        {
            isCoordinationType1Enabled = true;
            UpdateCoordinationTypeOptions();
        }

        public void DisableCoordinationType2()
        {
            isCoordinationType2Enabled = false;
            UpdateCoordinationTypeOptions();
        }

        public void EnableCoordinationType2()
        {
            isCoordinationType2Enabled = true;
            UpdateCoordinationTypeOptions();
        }

        public void DisableIECCoordination()
        {
            coordinationType.Enabled = false;
        }

        public void EnableIECCoordination()
        {
            coordinationType.Enabled = true;
        }

        /// <summary>
        /// The IEC and UL switches are the CoordinationType and SCCRType choices themselves: a side
        /// that is off shows "None".
        /// </summary>
        public void SetFeederMainComponentToggle(bool isIEC, bool isUL)
        {
            this.isIEC = isIEC;
            this.isUL = isUL;
            coordinationType.Value = isIEC ? coordinationType.Value : nameof(CoordinationType.None);
            sccrType.Value = isUL ? sccrType.Value : nameof(SCCRType.None);
        }

        /// <summary>
        /// The presenter takes a change of a side that is off for its switch and puts back the
        /// choice it remembers; the pick is then given again to the side now on, so that the one
        /// the user made is in force. "None" picked for a side that is off changes nothing.
        /// </summary>
        private static void Pick(InputElementBase element, bool isOn, Action changed)
        {
            var picked = element.Value;
            if (isOn || picked != nameof(CoordinationType.None))
            {
                changed();
            }
            if (element.Value != picked)
            {
                element.Value = picked;
                changed();
            }
        }

        /// <summary>
        /// A header text field; a text longer than its limit is cut to it, as a text box with a
        /// maximum length takes no more, and the page is told the cut text.
        /// </summary>
        private void HeaderText(string member)
        {
            InputElementBase element = null;
            element = Field(member, "text", null, () =>
            {
                if (characterLimits.TryGetValue(member, out var limit) && element.Value?.Length > limit)
                {
                    element.Value = element.Value.Substring(0, limit);
                }
                Presenter.TextChange();
            });
            texts.Add(member, element);
        }

        /// <summary>
        /// The date is kept and written back in its own format, or as it was when it can't be read.
        /// </summary>
        private void ProjectDateChanged()
        {
            var date = ProjectDate;
            ProjectDate = date;
            Presenter.TextChange();
        }

        /// <summary>
        /// A coordination type the chosen starter has no components for is not offered.
        /// </summary>
        private void UpdateCoordinationTypeOptions()
        {
            coordinationType.Options = Enum.GetValues<CoordinationType>()
                .Where(type => type == CoordinationType.None
                               || (type == CoordinationType.Type1 && isCoordinationType1Enabled)
                               || (type == CoordinationType.Type2 && isCoordinationType2Enabled))
                .Select(type => new KeyValuePair<string, string>(type.ToString(), LocalizationHelper.GetDescription(type) ?? type.ToString()))
                .ToArray();
        }
    }
}
