/*
 * Backs the report header defaults with nineteen text elements, one for each string property,
 * which the constructor creates under the ReportTabDefaults name passed to the base view. Each
 * property reads and writes its element's Value directly, with no copy kept in this class. An edit
 * in any element calls Presenter.TextChange, and because every callback reads Presenter at the
 * moment it fires, the presenter has to be assigned after construction and before the first edit.
 */
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The report header defaults on elements "ReportTabDefaults.*"; every edit hands all the
    /// fields to the presenter.
    /// </summary>
    public class ReportTabDefaultsControlView : ViewBase, IReportTabDefaultsControl
    {
        /// <summary>
        /// Each field holds the element behind one property below. It is assigned once in the
        /// constructor and, being readonly, keeps the same element for the view's lifetime.
        /// </summary>
        private readonly InputElementBase projectName;
        private readonly InputElementBase customerName;
        private readonly InputElementBase customerCompany;
        private readonly InputElementBase customerDepartment;
        private readonly InputElementBase customerCityPostCode;
        private readonly InputElementBase customerCountry;
        private readonly InputElementBase customerStreet;
        private readonly InputElementBase customerPhone;
        private readonly InputElementBase customerEmail;
        private readonly InputElementBase customerReferenceNo;
        private readonly InputElementBase authorName;
        private readonly InputElementBase authorCompany;
        private readonly InputElementBase authorDepartment;
        private readonly InputElementBase authorCityPostCode;
        private readonly InputElementBase authorCountry;
        private readonly InputElementBase authorStreet;
        private readonly InputElementBase authorPhone;
        private readonly InputElementBase authorEmail;
        private readonly InputElementBase authorReferenceNo;

        public ReportTabDefaultsControlView(RalranorEngine engine) : base(engine, "ReportTabDefaults")
        {
            // Each element's name comes from nameof of its property, so renaming a property also
            // renames the element it binds to. Every callback makes the same TextChange call, so
            // the call alone doesn't tell the presenter which field changed.
            projectName = Field(nameof(ProjectName), "text", null, () => Presenter.TextChange());
            customerName = Field(nameof(CustomerName), "text", null, () => Presenter.TextChange());
            customerCompany = Field(nameof(CustomerCompany), "text", null, () => Presenter.TextChange());
            customerDepartment = Field(nameof(CustomerDepartment), "text", null, () => Presenter.TextChange());
            customerCityPostCode = Field(nameof(CustomerCityPostCode), "text", null, () => Presenter.TextChange());
            customerCountry = Field(nameof(CustomerCountry), "text", null, () => Presenter.TextChange());
            customerStreet = Field(nameof(CustomerStreet), "text", null, () => Presenter.TextChange());
            customerPhone = Field(nameof(CustomerPhone), "text", null, () => Presenter.TextChange());
            customerEmail = Field(nameof(CustomerEmail), "text", null, () => Presenter.TextChange());
            customerReferenceNo = Field(nameof(CustomerReferenceNo), "text", null, () => Presenter.TextChange());
            // The author elements repeat the customer elements name for name after the prefix, so
            // a field added to one side needs its own field, element and property on the other
            // side as well.
            authorName = Field(nameof(AuthorName), "text", null, () => Presenter.TextChange());
            authorCompany = Field(nameof(AuthorCompany), "text", null, () => Presenter.TextChange());
            authorDepartment = Field(nameof(AuthorDepartment), "text", null, () => Presenter.TextChange());
            authorCityPostCode = Field(nameof(AuthorCityPostCode), "text", null, () => Presenter.TextChange());
            authorCountry = Field(nameof(AuthorCountry), "text", null, () => Presenter.TextChange());
            authorStreet = Field(nameof(AuthorStreet), "text", null, () => Presenter.TextChange());
            authorPhone = Field(nameof(AuthorPhone), "text", null, () => Presenter.TextChange());
            authorEmail = Field(nameof(AuthorEmail), "text", null, () => Presenter.TextChange());
            authorReferenceNo = Field(nameof(AuthorReferenceNo), "text", null, () => Presenter.TextChange());
        }

        /// <summary>
        /// The callbacks capture this view and not the presenter, so whichever presenter is
        /// assigned when an edit happens is the one that gets called.
        /// </summary>
        public ReportTabDefaultsControlPresenter Presenter { get; set; }

        public string ProjectName
        {
            // The getter and setter go straight to the element: a value set here is what the
            // element shows, and the next read returns whatever the user has typed since.
            get => projectName.Value;
            set => projectName.Value = value;
        }

        public string CustomerName
        {
            get => customerName.Value;
            set => customerName.Value = value;
        }

        public string CustomerCompany
        {
            get => customerCompany.Value;
            set => customerCompany.Value = value;
        }

        public string CustomerDepartment
        {
            get => customerDepartment.Value;
            set => customerDepartment.Value = value;
        }

        public string CustomerCityPostCode
        {
            get => customerCityPostCode.Value;
            set => customerCityPostCode.Value = value;
        }

        public string CustomerCountry
        {
            get => customerCountry.Value;
            set => customerCountry.Value = value;
        }

        public string CustomerStreet
        {
            get => customerStreet.Value;
            set => customerStreet.Value = value;
        }

        public string CustomerPhone
        {
            get => customerPhone.Value;
            set => customerPhone.Value = value;
        }

        public string CustomerEmail
        {
            get => customerEmail.Value;
            set => customerEmail.Value = value;
        }

        public string CustomerReferenceNo
        {
            get => customerReferenceNo.Value;
            set => customerReferenceNo.Value = value;
        }

        public string AuthorName
        {
            get => authorName.Value;
            set => authorName.Value = value;
        }

        public string AuthorCompany
        {
            get => authorCompany.Value;
            set => authorCompany.Value = value;
        }

        public string AuthorDepartment
        {
            get => authorDepartment.Value;
            set => authorDepartment.Value = value;
        }

        public string AuthorCityPostCode
        {
            get => authorCityPostCode.Value;
            set => authorCityPostCode.Value = value;
        }

        public string AuthorCountry
        {
            get => authorCountry.Value;
            set => authorCountry.Value = value;
        }

        public string AuthorStreet
        {
            get => authorStreet.Value;
            set => authorStreet.Value = value;
        }

        public string AuthorPhone
        {
            get => authorPhone.Value;
            set => authorPhone.Value = value;
        }

        public string AuthorEmail
        {
            get => authorEmail.Value;
            set => authorEmail.Value = value;
        }

        public string AuthorReferenceNo
        {
            get => authorReferenceNo.Value;
            set => authorReferenceNo.Value = value;
        }
    }
}
