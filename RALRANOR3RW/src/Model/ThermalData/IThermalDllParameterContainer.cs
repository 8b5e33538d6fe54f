/*
 * Holds values of the same types the thermal invoker takes, plus an object-typed Da, with
 * Serialize and Deserialize each taking a folder path.
 */
using System;
using System.Collections.Generic;

namespace RALRANOR_3RW.Model.ThermalData
{
    public interface IThermalDllParameterContainer
    {
        IEnumerable<Tuple<double, double>> ArTi { get; set; }
        lastsp_phas_iv Lpiv { get; set; }
        rb_allg_2 Rbal { get; set; }
        object Da { get; set; }
        ausgabe Aus { get; set; }
        visualization_data Visualization { get; set; }

        void Serialize(string folderPath);
        void Deserialize(string folderPath);
    }
}
