/*
 * Binds the 3RW30 starter data to the thermal call container. Da is written and read as
 * ThermalData3RW30 through FileSerializer's dat30 pair, while the base class handles the other
 * five files and the folder layout.
 */
using System;
using System.Collections.Generic;

namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// The inputs and outputs of one thermal call for a 3RW30.
    /// </summary>
    public class ParameterContainerFor3RW30 : ParameterContainerBase
    {
        public ParameterContainerFor3RW30(IEnumerable<Tuple<double, double>> arTi, lastsp_phas_iv lpiv, rb_allg_2 rbal, ThermalData3RW30 da, ausgabe aus, visualization_data visualization)
            : base(arTi, lpiv, rbal, da, aus, visualization)
        {
        }

        protected override void SerializeDa(string path)
        {
            FileSerializer.Serialize_dat30((ThermalData3RW30)Da, path);
        }

        protected override object DeserializeDa(string path)
        {
            return FileSerializer.Deserialize_dat30(path);
        }
    }
}
