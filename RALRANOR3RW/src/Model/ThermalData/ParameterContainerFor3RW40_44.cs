/*
 * Binds the 3RW40 and 3RW44 starter data to the thermal call container. Da is written and read as
 * ThermalData3RW4X through FileSerializer's dat4x pair, while the base class handles the other
 * five files and the folder layout.
 */
using System;
using System.Collections.Generic;

namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// The inputs and outputs of one thermal call for a 3RW40 or 3RW44.
    /// </summary>
    public class ParameterContainerFor3RW40_44 : ParameterContainerBase
    {
        public ParameterContainerFor3RW40_44(IEnumerable<Tuple<double, double>> arTi, lastsp_phas_iv lpiv, rb_allg_2 rbal, ThermalData3RW4X da, ausgabe aus, visualization_data visualization)
            : base(arTi, lpiv, rbal, da, aus, visualization)
        {
        }

        protected override void SerializeDa(string path)
        {
            FileSerializer.Serialize_dat4x((ThermalData3RW4X)Da, path);
        }

        protected override object DeserializeDa(string path)
        {
            return FileSerializer.Deserialize_dat4x(path);
        }
    }
}
