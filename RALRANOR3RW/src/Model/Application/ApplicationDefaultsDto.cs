/*
 * Converts application defaults to a flat property set and back. The constructor that takes
 * ApplicationDefaults reads the four physical values through GetScaledValue and copies each report
 * header field one at a time. The implicit conversion goes the other way: it creates a new
 * ApplicationDefaults for the stored metric system and writes the physical values back through
 * UpdateProperty. Both directions are written out by hand, so a field added to one side must also
 * be added to the other, or it is lost on a round trip.
 */
namespace RALRANOR_3RW.Model.Application
{
    public class ApplicationDefaultsDto
    {
        /// <summary>
        /// Metric is the only value passed to the ApplicationDefaults constructor in the conversion
        /// below; every other value is set after construction.
        /// </summary>
        public MetricSystem Metric { get; set; }

        /// <summary>
        /// Temperature, Altitude, Voltage and Frequency hold what GetScaledValue returned rather
        /// than the raw properties, and they are written back through UpdateProperty rather than by
        /// plain assignment.
        /// </summary>
        public double Temperature { get; set; }

        public double Altitude { get; set; }

        public double Voltage { get; set; }

        public double Frequency { get; set; }

        public bool MotorSelectionTypeIsRatedCurrent { get; set; }

        /// <summary>
        /// LoadId and ProjectName are declared non-nullable but start as default!, so a DTO made
        /// with the parameterless constructor holds null in them until they are set.
        /// </summary>
        public string LoadId { get; set; } = default!;

        public string ProjectName { get; set; } = default!;

        public string? CustomerName { get; set; }

        public string? CustomerCompany { get; set; }

        public string? CustomerDepartment { get; set; }

        public string? CustomerCityPostCode { get; set; }

        public string? CustomerCountry { get; set; }

        public string? CustomerStreet { get; set; }

        public string? CustomerPhone { get; set; }

        public string? CustomerEmail { get; set; }

        public string? CustomerReferenceNo { get; set; }

        public string? AuthorName { get; set; }

        public string? AuthorCompany { get; set; }

        public string? AuthorDepartment { get; set; }

        public string? AuthorCityPostCode { get; set; }

        public string? AuthorCountry { get; set; }

        public string? AuthorStreet { get; set; }

        public string? AuthorPhone { get; set; }

        public string? AuthorEmail { get; set; }

        public string? AuthorReferenceNo { get; set; }

        /// <summary>
        /// Leaves every property at its default value, for callers that fill the DTO one property
        /// at a time.
        /// </summary>
        public ApplicationDefaultsDto()
        {
        }

        /// <summary>
        /// Copies from a live ApplicationDefaults. If defaults or its EnvironmentalCondition,
        /// Supply or ReportHeaderData is null, the member accesses below throw.
        /// </summary>
        public ApplicationDefaultsDto(ApplicationDefaults defaults)
        {
            // Each physical value is read through a property selector handed to GetScaledValue,
            // not through the property itself.
            Temperature = defaults.EnvironmentalCondition.GetScaledValue(s => s.Temperature);
            Altitude = defaults.EnvironmentalCondition.GetScaledValue(s => s.Altitude);
            Voltage = defaults.Supply.GetScaledValue(s => s.Voltage);
            Frequency = defaults.Supply.GetScaledValue(s => s.Frequency);
            MotorSelectionTypeIsRatedCurrent = defaults.MotorSelectionTypeIsRatedCurrent;
            LoadId = defaults.LoadId;
            Metric = defaults.Metric;

            // Header fields are copied as they are, including nulls; no length limits are checked
            // here.
            ProjectName = defaults.ReportHeaderData.ProjectName;
            CustomerName = defaults.ReportHeaderData.CustomerName;
            CustomerCompany = defaults.ReportHeaderData.CustomerCompany;
            CustomerDepartment = defaults.ReportHeaderData.CustomerDepartment;
            CustomerCityPostCode = defaults.ReportHeaderData.CustomerCityPostCode;
            CustomerCountry = defaults.ReportHeaderData.CustomerCountry;
            CustomerStreet = defaults.ReportHeaderData.CustomerStreet;
            CustomerPhone = defaults.ReportHeaderData.CustomerPhone;
            CustomerEmail = defaults.ReportHeaderData.CustomerEmail;
            CustomerReferenceNo = defaults.ReportHeaderData.CustomerReferenceNo;
            AuthorName = defaults.ReportHeaderData.AuthorName;
            AuthorCompany = defaults.ReportHeaderData.AuthorCompany;
            AuthorDepartment = defaults.ReportHeaderData.AuthorDepartment;
            AuthorCityPostCode = defaults.ReportHeaderData.AuthorCityPostCode;
            AuthorCountry = defaults.ReportHeaderData.AuthorCountry;
            AuthorStreet = defaults.ReportHeaderData.AuthorStreet;
            AuthorPhone = defaults.ReportHeaderData.AuthorPhone;
            AuthorEmail = defaults.ReportHeaderData.AuthorEmail;
            AuthorReferenceNo = defaults.ReportHeaderData.AuthorReferenceNo;
        }

        /// <summary>
        /// Lets a DTO be passed wherever ApplicationDefaults is expected by building a fresh
        /// instance from it. Any state the DTO does not carry stays at whatever the constructor
        /// sets.
        /// </summary>
        public static implicit operator ApplicationDefaults(ApplicationDefaultsDto dto)
        {
            // The empty initializer sets nothing. The lines below write into the Supply,
            // EnvironmentalCondition and ReportHeaderData of this new instance, so those must
            // already exist after construction.
            ApplicationDefaults applicationDefaults = new(dto.Metric)
            {
            };

            // These go through UpdateProperty with a selector, mirroring the GetScaledValue reads
            // in the constructor above.
            applicationDefaults.Supply.UpdateProperty(s => s.Frequency, dto.Frequency);
            applicationDefaults.Supply.UpdateProperty(s => s.Voltage, dto.Voltage);
            applicationDefaults.EnvironmentalCondition.UpdateProperty(s => s.Altitude, dto.Altitude);
            applicationDefaults.EnvironmentalCondition.UpdateProperty(s => s.Temperature, dto.Temperature);

            applicationDefaults.MotorSelectionTypeIsRatedCurrent = dto.MotorSelectionTypeIsRatedCurrent;
            // Metric is not assigned here because the constructor call already received it.
            applicationDefaults.LoadId = dto.LoadId;

            applicationDefaults.ReportHeaderData.ProjectName = dto.ProjectName;
            applicationDefaults.ReportHeaderData.CustomerName = dto.CustomerName;
            applicationDefaults.ReportHeaderData.CustomerCompany = dto.CustomerCompany;
            applicationDefaults.ReportHeaderData.CustomerDepartment = dto.CustomerDepartment;
            applicationDefaults.ReportHeaderData.CustomerCityPostCode = dto.CustomerCityPostCode;
            applicationDefaults.ReportHeaderData.CustomerCountry = dto.CustomerCountry;
            applicationDefaults.ReportHeaderData.CustomerStreet = dto.CustomerStreet;
            applicationDefaults.ReportHeaderData.CustomerPhone = dto.CustomerPhone;
            applicationDefaults.ReportHeaderData.CustomerEmail = dto.CustomerEmail;
            applicationDefaults.ReportHeaderData.CustomerReferenceNo = dto.CustomerReferenceNo;
            applicationDefaults.ReportHeaderData.AuthorName = dto.AuthorName;
            applicationDefaults.ReportHeaderData.AuthorCompany = dto.AuthorCompany;
            applicationDefaults.ReportHeaderData.AuthorDepartment = dto.AuthorDepartment;
            applicationDefaults.ReportHeaderData.AuthorCityPostCode = dto.AuthorCityPostCode;
            applicationDefaults.ReportHeaderData.AuthorCountry = dto.AuthorCountry;
            applicationDefaults.ReportHeaderData.AuthorStreet = dto.AuthorStreet;
            applicationDefaults.ReportHeaderData.AuthorPhone = dto.AuthorPhone;
            applicationDefaults.ReportHeaderData.AuthorEmail = dto.AuthorEmail;
            applicationDefaults.ReportHeaderData.AuthorReferenceNo = dto.AuthorReferenceNo;

            return applicationDefaults;
        }
    }
}
