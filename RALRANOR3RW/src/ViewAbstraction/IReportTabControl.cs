/*
 * Report tab view: the project, customer and author details are string properties next to a
 * DateTime project date, and InitTextBox gives a text property a character limit. The coordination
 * and SCCR types are enum-typed, and the report language is chosen from pairs given to
 * InitLanguageList. Enable/Disable pairs act on coordination types 1 and 2 and on IEC
 * coordination, and SetFeederMainComponentToggle takes separate IEC and UL flags.
 */
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IReportTabControl
    {
        ReportTabPresenter Presenter { get; set; }

        void InitLanguageList(IEnumerable<KeyValuePair<string, string>> languageList);

        string ProjectName { get; set; }
        DateTime ProjectDate { get; set; }
        string CustomerName { get; set; }
        string CustomerCompany { get; set; }
        string CustomerDepartment { get; set; }
        string CustomerCityPostCode { get; set; }
        string CustomerCountry { get; set; }
        string CustomerStreet { get; set; }
        string CustomerPhone { get; set; }
        string CustomerEmail { get; set; }
        string CustomerReferenceNo { get; set; }

        string AuthorName { get; set; }
        string AuthorCompany { get; set; }
        string AuthorDepartment { get; set; }
        string AuthorCityPostCode { get; set; }
        string AuthorCountry { get; set; }
        string AuthorStreet { get; set; }
        string AuthorPhone { get; set; }
        string AuthorEmail { get; set; }
        string AuthorReferenceNo { get; set; }

        CoordinationType CoordinationType { get; set; }

        SCCRType SCCRType { get; set; }

        string ReportLanguage { get; set; }

        /// <summary>
        /// selector names the string property, so this one method serves every customer and author
        /// field.
        /// </summary>
        void InitTextBox(Expression<Func<IReportTabControl, string>> selector, int characterLimit);

        void DisableCoordinationType1();
        void EnableCoordinationType1();
        void DisableCoordinationType2();
        void EnableCoordinationType2();

        void DisableIECCoordination();
        void EnableIECCoordination();

        void SetFeederMainComponentToggle(bool isIEC, bool isUL);
    }
}
