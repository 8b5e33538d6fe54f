/*
 * Defaults tab for data values: each Update...Options method fills a list, most of them with a
 * unit and key/value pairs, and the matching string property holds the selection.
 * IsRatedCurrentSelection and IsSI are plain flags.
 */
using RALRANOR_3RW.Presenter;
using System.Collections.Generic;


namespace RALRANOR_3RW.ViewAbstraction
{
    public interface IDataTabDefaultsControl
    {
        DataTabDefaultsControlPresenter Presenter { get; set; }

        void UpdateTemperatureOptions(string unit, IEnumerable<KeyValuePair<string, string>> values);
        void UpdateAltitudeOptions(string unit, IEnumerable<KeyValuePair<string, string>> values);
        string Temperature { get; set; }
        string Altitude { get; set; }
        void UpdateFrequencyOptions(string unit, IEnumerable<KeyValuePair<string, string>> values);
        void UpdateVoltageOptions(string unit, IEnumerable<KeyValuePair<string, string>> values);
        
        string Frequency { get; set; }
        string Voltage { get; set; }
        void UpdateLoadTypeOptions(IEnumerable<KeyValuePair<string, string>> values);
        string LoadType { get; set; }

        bool IsRatedCurrentSelection { get; set; }
        bool IsSI { get; set; }
    }
}
