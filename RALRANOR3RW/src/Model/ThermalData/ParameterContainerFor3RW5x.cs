/*
 * Binds the 3RW5x starter data to the thermal call container. Da is written and read as
 * ThermalData3RW5X through FileSerializer's dat5x pair, while the base class handles the other
 * five files and the folder layout.
 */
using System;
using System.Collections.Generic;

namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// The inputs and outputs of one thermal call for the 3RW5x families.
    /// </summary>
    public class ParameterContainerFor3RW5x : ParameterContainerBase
    {
        public ParameterContainerFor3RW5x(IEnumerable<Tuple<double, double>> arTi, lastsp_phas_iv lpiv, rb_allg_2 rbal, ThermalData3RW5X da, ausgabe aus, visualization_data visualization)
            : base(arTi, lpiv, rbal, da, aus, visualization)
        {
        }

        protected override void SerializeDa(string path)
        {
            FileSerializer.Serialize_dat5x((ThermalData3RW5X)Da, path);
        }

        protected override object DeserializeDa(string path)
        {
            return FileSerializer.Deserialize_dat5x(path);
        }
    }
}
