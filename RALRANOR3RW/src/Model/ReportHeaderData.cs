/*
 * Holds the header details of a report: project name and date, customer and author contact fields,
 * the active culture, and coordination and SCCR types. The constructor gives every string an empty
 * value, so no field starts as null. The date starts at the moment of construction, and both enums
 * start at None.
 */
using System;

namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// SaveModel, which is also marked Serializable, keeps an instance of this class, so runtime
    /// serialization of a save needs this type to be serializable as well.
    /// </summary>
    [Serializable]
    public class ReportHeaderData : ModelBase<ReportHeaderData>
    {
        #region project own data

        /// <summary>
        /// Each text field carries a CharacterLimit of 200 as metadata only; nothing in this class
        /// trims or rejects a longer value when it is assigned.
        /// </summary>
        [CharacterLimit(200)]
        public string ProjectName { get; set; }

        public DateTime ProjectDate { get; set; }

        #endregion

        #region customers own data

        [CharacterLimit(200)]
        public string CustomerName { get; set; }

        [CharacterLimit(200)]
        public string CustomerCompany { get; set; }

        [CharacterLimit(200)]
        public string CustomerDepartment { get; set; }

        [CharacterLimit(200)]
        public string CustomerCityPostCode { get; set; }

        [CharacterLimit(200)]
        public string CustomerCountry { get; set; }

        [CharacterLimit(200)]
        public string CustomerStreet { get; set; }

        [CharacterLimit(200)]
        public string CustomerPhone { get; set; }

        [CharacterLimit(200)]
        public string CustomerEmail { get; set; }

        [CharacterLimit(200)]
        public string CustomerReferenceNo { get; set; }

        #endregion

        #region authors own data

        [CharacterLimit(200)]
        public string AuthorName { get; set; }

        [CharacterLimit(200)]
        public string AuthorCompany { get; set; }

        [CharacterLimit(200)]
        public string AuthorDepartment { get; set; }

        [CharacterLimit(200)]
        public string AuthorCityPostCode { get; set; }

        [CharacterLimit(200)]
        public string AuthorCountry { get; set; }

        [CharacterLimit(200)]
        public string AuthorStreet { get; set; }

        [CharacterLimit(200)]
        public string AuthorPhone { get; set; }

        [CharacterLimit(200)]
        public string AuthorEmail { get; set; }

        [CharacterLimit(200)]
        public string AuthorReferenceNo { get; set; }

        #endregion


        /// <summary>
        /// The culture is kept as a plain string and is not checked here; it starts empty rather
        /// than holding a culture name.
        /// </summary>
        public string ActiveCulture { get; set; }

        public CoordinationType CoordinationType { get; set; }

        public SCCRType SCCRType { get; set; }

        /// <summary>
        /// Every string property is set so that code reading a new header never meets null. The
        /// enums are set to None on purpose rather than left at their default value.
        /// </summary>
        public ReportHeaderData()
        {
            ProjectName = string.Empty;

            CustomerName = string.Empty;
            CustomerCompany = string.Empty;
            CustomerCountry = string.Empty;
            CustomerStreet = string.Empty;
            CustomerCityPostCode = string.Empty;
            CustomerDepartment = string.Empty;
            CustomerEmail = string.Empty;
            CustomerPhone = string.Empty;
            CustomerReferenceNo = string.Empty;

            AuthorName = string.Empty;
            AuthorCompany = string.Empty;
            AuthorCountry = string.Empty;
            AuthorDepartment = string.Empty;
            AuthorEmail = string.Empty;
            AuthorPhone = string.Empty;
            AuthorStreet = string.Empty;
            AuthorCityPostCode = string.Empty;
            AuthorReferenceNo = string.Empty;

            ActiveCulture = string.Empty;

            // DateTime.Now takes the local clock time when the object is built, so a new header
            // carries its creation moment instead of DateTime.MinValue.
            ProjectDate = DateTime.Now;

            CoordinationType = CoordinationType.None;
            SCCRType = SCCRType.None;
        }
    }
}
