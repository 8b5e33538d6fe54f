/*
 * Carries the six inputs and outputs of one thermal calculation and moves them to and from a
 * folder through FileSerializer, one CSV file per part under fixed names. Five parts are written
 * and read the same way for every family. The starter data Da is held only as object, so each
 * subclass supplies the matching pair through SerializeDa and DeserializeDa, and the da given to
 * the constructor must be of the type that subclass casts to.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RALRANOR_3RW.Model.ThermalData
{
    /// <summary>
    /// The inputs and outputs of one thermal call, written to and read from one file each in a
    /// folder; the families differ only in how their starter data (Da) is written and read.
    /// </summary>
    public abstract class ParameterContainerBase : IThermalDllParameterContainer
    {
        protected ParameterContainerBase(IEnumerable<Tuple<double, double>> arTi, lastsp_phas_iv lpiv, rb_allg_2 rbal, object da, ausgabe aus, visualization_data visualization)
        {
            ArTi = arTi;
            Lpiv = lpiv;
            Rbal = rbal;
            Da = da;
            Aus = aus;
            Visualization = visualization;
        }

        public IEnumerable<Tuple<double, double>> ArTi { get; set; }
        public lastsp_phas_iv Lpiv { get; set; }
        public rb_allg_2 Rbal { get; set; }
        /// <summary>
        /// Typed as object so that one base serves every family. The subclass's SerializeDa casts
        /// it back, so Da holding another family's data makes Serialize throw an
        /// InvalidCastException.
        /// </summary>
        public object Da { get; set; }
        public ausgabe Aus { get; set; }
        public visualization_data Visualization { get; set; }

        public void Serialize(string folderPath)
        {
            FileSerializer.Serialize_arTi(ArTi, Path.Combine(folderPath, "ar_ti.csv"));
            FileSerializer.Serialize_lpiv(Lpiv, Path.Combine(folderPath, "lpiv.csv"));
            FileSerializer.Serialize_rbal(Rbal, Path.Combine(folderPath, "rbal.csv"));
            SerializeDa(Path.Combine(folderPath, "da.csv"));
            FileSerializer.Serialize_aus(Aus, Path.Combine(folderPath, "aus.csv"));
            FileSerializer.Serialize_visualization(Visualization, Path.Combine(folderPath, "visualization.csv"));
        }

        /// <summary>
        /// Replaces all six properties with what the folder holds, so the values given to the
        /// constructor are lost. The folder needs every file under the names Serialize writes.
        /// </summary>
        public void Deserialize(string folderPath)
        {
            ArTi = FileSerializer.Deserialize_arTi(Path.Combine(folderPath, "ar_ti.csv"));
            Lpiv = FileSerializer.Deserialize_lpiv(Path.Combine(folderPath, "lpiv.csv"));
            Rbal = FileSerializer.Deserialize_rbal(Path.Combine(folderPath, "rbal.csv"));
            Da = DeserializeDa(Path.Combine(folderPath, "da.csv"));
            Aus = FileSerializer.Deserialize_aus(Path.Combine(folderPath, "aus.csv"));
            Visualization = FileSerializer.Deserialize_visualization(Path.Combine(folderPath, "visualization.csv"));
        }

        protected abstract void SerializeDa(string path);

        protected abstract object DeserializeDa(string path);
    }
}
