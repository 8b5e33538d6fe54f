/*
 * Turns one thermal calculation for a soft starter into log text and optional files, driven
 * entirely by flags on the static Logger. The public Log entry reads the input structures and the
 * output structure from an IThermalDllParameterContainer. It then emits up to two messages through
 * Logger.Log: a parameter message and a result message, each with a one-line header and, when long
 * info is on, a detailed dump. Both messages are assembled in the shared static logBuilder, which
 * each of the two message methods replaces with a fresh builder before the Append helpers write
 * into it. Object and visualization serialization have their own flags and hand folder naming and
 * file writing to FileSerializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Model.ThermalData;

namespace RALRANOR_3RW.Helpers
{
    public static class ThermalLogger
    {
        /// <summary>
        /// Shared buffer for the message being assembled. LogCalculationParameter and
        /// LogCalculationResult each assign a new instance, so the Append helpers that write to
        /// this field only work after one of them has run, and the first message's text never
        /// carries into the second.
        /// </summary>
        private static StringBuilder logBuilder;
        /// <summary>
        /// Six-space indent put before each field line so that values nest visually under their
        /// struct heading.
        /// </summary>
        private const string LineSpace = "      ";

        /// <summary>
        /// Output sink and switchboard. When it is null, Log returns at once and nothing is written
        /// or serialized; otherwise its Is...Enabled flags pick which of the outputs run.
        /// </summary>
        public static ILogger Logger { get; set; }

        /// <summary>
        /// Convenience overload for callers with no visualization data: it builds a fresh
        /// visualization_data and forwards it. If visualization serialization is enabled, this
        /// default object is what gets written to visualization.csv.
        /// </summary>
        public static void Log(IThermalDllParameterContainer parameter, SoftStarter starter, int startsPerHour)
        {
            // Only generate_visualization is set; every other member keeps the value the
            // parameterless constructor gives it.
            visualization_data visualization = new visualization_data();
            visualization.generate_visualization = false;
            Log(parameter, starter, startsPerHour, ref visualization);
        }

        /// <summary>
        /// Runs the three output stages in a fixed order, each gated by its own flag. Any one of
        /// the three info flags is enough to produce both text messages, and the long-info flag
        /// only adds detail inside them.
        /// </summary>
        public static void Log(IThermalDllParameterContainer parameter, SoftStarter starter, int startsPerHour, ref visualization_data visualization)
        {
            if (Logger == null)
            {
                // Returning here also skips serialization, so no files are written while no Logger
                // is set.
                return;
            }

            if (Logger.IsShortInfoEnabled || Logger.IsLongInfoEnabled || Logger.IsCalculationEnabled)
            {
                // The parameter message goes out before the result message. parameter.Aus is read
                // at this moment, so the result logged is whatever the container holds when Log is
                // called.
                LogCalculationParameter(parameter.ArTi, parameter.Lpiv, parameter.Rbal, starter, startsPerHour);
                LogCalculationResult(starter, startsPerHour, parameter.Aus);
            }

            // This check does not depend on the text flags, so files can be written even when no
            // text is logged.
            if (Logger.IsObjectSerializationEnabled)
            {
                SerializeObjects(parameter, starter, startsPerHour);
            }

            // The visualization data is passed on by ref, but SerializeVisualization only reads
            // it.
            if (Logger.IsVisualizationSerializationEnabled)
            {
                SerializeVisualization(ref visualization, starter, startsPerHour);
            }
        }

        /// <summary>
        /// Builds and sends the parameter message. The header line is always present. With long
        /// info, the header continues on the same line with " with parameters:", followed by the
        /// ar_ti, lastsp_phas_iv, rb_allg_2 and starter dumps.
        /// </summary>
        private static void LogCalculationParameter(IEnumerable<Tuple<double, double>> ar_ti,
            lastsp_phas_iv lpiv, rb_allg_2 rbal, SoftStarter starter, int startsPerHour)
        {
            // Replacing the builder here is what separates this message from any earlier one; the
            // helpers called below append to this field.
            logBuilder = new StringBuilder();
            AppendSoftStartDataInitial(starter, startsPerHour);
            if (Logger.IsLongInfoEnabled)
            {
                AppendLongSoftStarterInfoData(ar_ti, lpiv, rbal, starter);

            }
            // One Logger.Log call per message, so parameters and results arrive as two separate
            // entries.
            Logger.Log(logBuilder.ToString());
        }

        /// <summary>
        /// Builds and sends the result message the same way as the parameter message, from the
        /// ausgabe struct taken from the container.
        /// </summary>
        private static void LogCalculationResult(SoftStarter starter, int startsPerHour, ausgabe resultStruct)
        {
            // Fresh builder again, so none of the parameter text from the previous step is
            // repeated in this message.
            logBuilder = new StringBuilder();
            AppendThermalResultInitial(starter, startsPerHour, resultStruct);
            if (Logger.IsLongInfoEnabled)
            {
                AppendLongThermalResultData(resultStruct);
            }
            Logger.Log(logBuilder.ToString());
        }

        /// <summary>
        /// Asks FileSerializer for a folder name derived from the starter and startsPerHour, then
        /// lets the container serialize itself into that folder.
        /// </summary>
        private static void SerializeObjects(IThermalDllParameterContainer parameter, SoftStarter starter, int startsPerHour)
        {
            string generatedFolderName = FileSerializer.GenerateFolderForDataset(starter, startsPerHour);
            parameter.Serialize(generatedFolderName);
        }

        /// <summary>
        /// Writes two CSV files into the folder that FileSerializer names for this dataset. One
        /// holds the visualization data; the other holds the simulation settings generated from the
        /// same starter and startsPerHour.
        /// </summary>
        private static void SerializeVisualization(ref visualization_data visualization, SoftStarter starter, int startsPerHour)
        {
            string generatedFolderName = FileSerializer.GenerateFolderForVisualizationDataset(starter, startsPerHour);
            // Paths are joined with a literal backslash, so a folder name X yields
            // X\visualization.csv and X\settings.csv.
            FileSerializer.Serialize_visualization(visualization, generatedFolderName + "\\" + "visualization.csv");
            FileSerializer.Serialize_SimulationSettings(FileSerializer.GenerateSimulationSettings(starter, startsPerHour), generatedFolderName + "\\" + "settings.csv");
        }

        /// <summary>
        /// Uses Append rather than AppendLine, so the header stays open. In long mode " with
        /// parameters:" finishes this same line; in short mode the message is the header alone.
        /// </summary>
        private static void AppendSoftStartDataInitial(SoftStarter starter, int startsPerHour)
        {
            logBuilder
                .Append("Thermal_DLL.dll is called for Soft Starter = " + starter.Model +
                ", rba = " + starter.RbId + ", startsPerHour = " + startsPerHour +
                ", InsideDelta = " + starter.IsInsideDelta);
        }

        /// <summary>
        /// Dumps the inputs in a fixed order: ar_ti, lastsp_phas_iv, rb_allg_2, then a SoftStarter
        /// block with the model followed by the family-specific thermal data.
        /// </summary>
        private static void AppendLongSoftStarterInfoData(IEnumerable<Tuple<double, double>> ar_ti, lastsp_phas_iv lpiv, rb_allg_2 rbal, SoftStarter starter)
        {
            logBuilder.AppendLine(" with parameters:");

            AppendArtiValues(ar_ti, logBuilder);
            AppendLastSpPhasValues(lpiv, logBuilder);
            AppendRbAllgValues(rbal, logBuilder);
            logBuilder.AppendLine("SoftStarter:");
            logBuilder.AppendLine(LineSpace + "Model = " + starter.Model);
            // The family decides the cast of ThermalDetails: 3RW30 uses ThermalData3RW30, 3RW40
            // and 3RW44 use ThermalData3RW4X, and the 3RW5x families use ThermalData3RW5X. The
            // last two both go to Append4x5xStruct through the shared base type. A family not
            // listed here adds nothing after the Model line, and a ThermalDetails object of
            // another type makes the cast throw InvalidCastException.
            switch (starter.Family)
            {
                case SoftStarterFamily._3RW30: Append30Struct((ThermalData3RW30)starter.ThermalDetails, starter); break;
                case SoftStarterFamily._3RW40:
                case SoftStarterFamily._3RW44: Append4x5xStruct((ThermalData3RW4X)starter.ThermalDetails, starter); break;
                case SoftStarterFamily._3RW51:
                case SoftStarterFamily._3RW52:
                case SoftStarterFamily._3RW55:
                case SoftStarterFamily._3RW50:
                case SoftStarterFamily._3RW5F: Append4x5xStruct((ThermalData3RW5X)starter.ThermalDetails, starter); break;
            }
        }

        /// <summary>
        /// Writes the 3RW30 thermal fields one per line and inserts four values taken from the
        /// starter itself at fixed positions. These are MaxSupportedAltitude as h_NNmax,
        /// MaxSupportedStartingTime as ts_U_Ramp_Einstell_max, VoltageConfiguration and RbId.
        /// Compared with Append4x5xStruct, it has no Cell4 and no Cell41 to Cell58. It also prints
        /// I_IEC_ and I_UL_ values where that method prints the I_CL rows.
        /// </summary>
        private static void Append30Struct(ThermalData3RW30 thermalStruct, SoftStarter starter)
        {
            logBuilder.AppendLine(LineSpace + "Cell2 = " + thermalStruct.Cell2.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell3 = " + thermalStruct.Cell3.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_IEC_40 = " + thermalStruct.I_IEC_40.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_IEC_50 = " + thermalStruct.I_IEC_50.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_IEC_60 = " + thermalStruct.I_IEC_60.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_UL_40 = " + thermalStruct.I_UL_40.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_UL_50 = " + thermalStruct.I_UL_50.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_UL_60 = " + thermalStruct.I_UL_60.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell35 = " + thermalStruct.Cell35.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell36 = " + thermalStruct.Cell36.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell37 = " + thermalStruct.Cell37.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell38 = " + thermalStruct.Cell38.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell39 = " + thermalStruct.Cell39.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell40 = " + thermalStruct.Cell40.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell59 = " + thermalStruct.Cell59.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell60 = " + thermalStruct.Cell60.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "h_NNmax = " + starter.MaxSupportedAltitude.ToStringInvariant());
            // Cell62 and Cell63 are concatenated without ToStringInvariant, so they use their
            // type's default string conversion, unlike the neighbouring lines.
            logBuilder.AppendLine(LineSpace + "Cell62 = " + thermalStruct.Cell62);
            logBuilder.AppendLine(LineSpace + "Cell63 = " + thermalStruct.Cell63);
            logBuilder.AppendLine(LineSpace + "Cell64 = " + thermalStruct.Cell64.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell65 = " + thermalStruct.Cell65.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell66 = " + thermalStruct.Cell66.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell67 = " + thermalStruct.Cell67.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell68 = " + thermalStruct.Cell68.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell69 = " + thermalStruct.Cell69.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell70 = " + thermalStruct.Cell70.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell71 = " + thermalStruct.Cell71.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell72 = " + thermalStruct.Cell72.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell73 = " + thermalStruct.Cell73.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell74 = " + thermalStruct.Cell74.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell75 = " + thermalStruct.Cell75.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell76 = " + thermalStruct.Cell76.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell77 = " + thermalStruct.Cell77.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell78 = " + thermalStruct.Cell78.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell79 = " + thermalStruct.Cell79.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "ts_U_Ramp_Einstell_max = " + starter.MaxSupportedStartingTime.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "UeMin-UeMax(_Spars) " + starter.VoltageConfiguration);
            // Cell97 is printed before Cell96 and, further down, Cell113 before Cell112; this
            // fixed order is what a reader of the log sees.
            AppendArray(logBuilder, "Cell97", thermalStruct.Cell97);
            AppendArray(logBuilder, "Cell96", thermalStruct.Cell96);
            logBuilder.AppendLine(LineSpace + "rbID = " + starter.RbId);
            logBuilder.AppendLine(LineSpace + "Cell98 = " + thermalStruct.Cell98.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell99 = " + thermalStruct.Cell99.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell100 = " + thermalStruct.Cell100.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell101 = " + thermalStruct.Cell101.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell102 = " + thermalStruct.Cell102.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell103 = " + thermalStruct.Cell103.ToStringInvariant());
            AppendArray(logBuilder, "Cell113", thermalStruct.Cell113);
            AppendArray(logBuilder, "Cell112", thermalStruct.Cell112);
            logBuilder.AppendLine(LineSpace + "Cell114 = " + thermalStruct.Cell114.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell115 = " + thermalStruct.Cell115.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell116 = " + thermalStruct.Cell116.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell117 = " + thermalStruct.Cell117.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell118 = " + thermalStruct.Cell118.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell119 = " + thermalStruct.Cell119.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell120 = " + thermalStruct.Cell120.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell121 = " + thermalStruct.Cell121.ToStringInvariant());
        }

        /// <summary>
        /// Shared dumper for ThermalData3RW4X and ThermalData3RW5X through their common base
        /// ThermalData3RW4X5XBase. The I_CL rows run from CL05 to CL40 in steps of five, each with
        /// _40C, _50C and _60C variants, for 24 lines in all.
        /// </summary>
        private static void Append4x5xStruct(ThermalData3RW4X5XBase thermalStruct, SoftStarter starter)
        {
            logBuilder.AppendLine(LineSpace + "Cell2 = " + thermalStruct.Cell2.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell3 = " + thermalStruct.Cell3.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell4 = " + thermalStruct.Cell4.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL05_40C = " + thermalStruct.I_CL05_40C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL05_50C = " + thermalStruct.I_CL05_50C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL05_60C = " + thermalStruct.I_CL05_60C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL10_40C = " + thermalStruct.I_CL10_40C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL10_50C = " + thermalStruct.I_CL10_50C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL10_60C = " + thermalStruct.I_CL10_60C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL15_40C = " + thermalStruct.I_CL15_40C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL15_50C = " + thermalStruct.I_CL15_50C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL15_60C = " + thermalStruct.I_CL15_60C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL20_40C = " + thermalStruct.I_CL20_40C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL20_50C = " + thermalStruct.I_CL20_50C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL20_60C = " + thermalStruct.I_CL20_60C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL25_40C = " + thermalStruct.I_CL25_40C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL25_50C = " + thermalStruct.I_CL25_50C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL25_60C = " + thermalStruct.I_CL25_60C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL30_40C = " + thermalStruct.I_CL30_40C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL30_50C = " + thermalStruct.I_CL30_50C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL30_60C = " + thermalStruct.I_CL30_60C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL35_40C = " + thermalStruct.I_CL35_40C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL35_50C = " + thermalStruct.I_CL35_50C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL35_60C = " + thermalStruct.I_CL35_60C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL40_40C = " + thermalStruct.I_CL40_40C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL40_50C = " + thermalStruct.I_CL40_50C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "I_CL40_60C = " + thermalStruct.I_CL40_60C.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell35 = " + thermalStruct.Cell35.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell36 = " + thermalStruct.Cell36.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell37 = " + thermalStruct.Cell37.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell38 = " + thermalStruct.Cell38.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell39 = " + thermalStruct.Cell39.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell40 = " + thermalStruct.Cell40.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell41 = " + thermalStruct.Cell41.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell42 = " + thermalStruct.Cell42.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell43 = " + thermalStruct.Cell43.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell44 = " + thermalStruct.Cell44.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell45 = " + thermalStruct.Cell45.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell46 = " + thermalStruct.Cell46.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell47 = " + thermalStruct.Cell47.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell48 = " + thermalStruct.Cell48.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell49 = " + thermalStruct.Cell49.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell50 = " + thermalStruct.Cell50.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell51 = " + thermalStruct.Cell51.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell52 = " + thermalStruct.Cell52.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell53 = " + thermalStruct.Cell53.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell54 = " + thermalStruct.Cell54.ToStringInvariant());
            // Cell55, like Cell62 and Cell63 below, bypasses ToStringInvariant and uses the
            // default conversion.
            logBuilder.AppendLine(LineSpace + "Cell55 = " + thermalStruct.Cell55);
            logBuilder.AppendLine(LineSpace + "Cell56 = " + thermalStruct.Cell56.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell57 = " + thermalStruct.Cell57.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell58 = " + thermalStruct.Cell58.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell59 = " + thermalStruct.Cell59.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell60 = " + thermalStruct.Cell60.ToStringInvariant());
            // From here to the end the layout matches Append30Struct line for line, including the
            // starter values and the reversed array pairs.
            logBuilder.AppendLine(LineSpace + "h_NNmax = " + starter.MaxSupportedAltitude.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell62 = " + thermalStruct.Cell62);
            logBuilder.AppendLine(LineSpace + "Cell63 = " + thermalStruct.Cell63);
            logBuilder.AppendLine(LineSpace + "Cell64 = " + thermalStruct.Cell64.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell65 = " + thermalStruct.Cell65.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell66 = " + thermalStruct.Cell66.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell67 = " + thermalStruct.Cell67.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell68 = " + thermalStruct.Cell68.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell69 = " + thermalStruct.Cell69.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell70 = " + thermalStruct.Cell70.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell71 = " + thermalStruct.Cell71.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell72 = " + thermalStruct.Cell72.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell73 = " + thermalStruct.Cell73.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell74 = " + thermalStruct.Cell74.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell75 = " + thermalStruct.Cell75.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell76 = " + thermalStruct.Cell76.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell77 = " + thermalStruct.Cell77.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell78 = " + thermalStruct.Cell78.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell79 = " + thermalStruct.Cell79.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "ts_U_Ramp_Einstell_max = " + starter.MaxSupportedStartingTime.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "UeMin-UeMax(_Spars) " + starter.VoltageConfiguration);
            AppendArray(logBuilder, "Cell97", thermalStruct.Cell97);
            AppendArray(logBuilder, "Cell96", thermalStruct.Cell96);
            logBuilder.AppendLine(LineSpace + "rbID = " + starter.RbId);
            logBuilder.AppendLine(LineSpace + "Cell98 = " + thermalStruct.Cell98.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell99 = " + thermalStruct.Cell99.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell100 = " + thermalStruct.Cell100.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell101 = " + thermalStruct.Cell101.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell102 = " + thermalStruct.Cell102.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell103 = " + thermalStruct.Cell103.ToStringInvariant());
            AppendArray(logBuilder, "Cell113", thermalStruct.Cell113);
            AppendArray(logBuilder, "Cell112", thermalStruct.Cell112);
            logBuilder.AppendLine(LineSpace + "Cell114 = " + thermalStruct.Cell114.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell115 = " + thermalStruct.Cell115.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell116 = " + thermalStruct.Cell116.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell117 = " + thermalStruct.Cell117.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell118 = " + thermalStruct.Cell118.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell119 = " + thermalStruct.Cell119.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell120 = " + thermalStruct.Cell120.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Cell121 = " + thermalStruct.Cell121.ToStringInvariant());
        }

        /// <summary>
        /// Writes one labelled line for an array, with each element followed by a semicolon inside
        /// parentheses. Elements a and b therefore give "      Cell97 = (a;b;)", and an empty array
        /// gives "      Cell97 = ()". The parameter shadows the static field of the same name; the
        /// callers pass that field itself.
        /// </summary>
        private static void AppendArray(StringBuilder logBuilder, string cellId, double[] array)
        {
            logBuilder.Append(LineSpace + cellId + " = (");
            // A null array throws here, because foreach dereferences it.
            foreach (double c in array)
            {
                logBuilder.Append(c.ToStringInvariant() + ";");
            }
            logBuilder.AppendLine(")");
        }

        /// <summary>
        /// Prints the rb_allg_2 struct. The first five fields go through ToStringInvariant, while
        /// the nine remaining fields from f_Res01 on are concatenated with their default
        /// conversion.
        /// </summary>
        private static void AppendRbAllgValues(rb_allg_2 rbal, StringBuilder logBuilder)
        {
            logBuilder.AppendLine("rb_allg_2 struct:");
            logBuilder.AppendLine(LineSpace + "TN = " + rbal.TN.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Ta = " + rbal.Ta.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "h_NN = " + rbal.h_NN.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Im_nenn = " + rbal.Im_nenn.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "Ieinstell = " + rbal.Ieinstell.ToStringInvariant());
            logBuilder.AppendLine(LineSpace + "f_Res01 = " + rbal.f_Res01);
            logBuilder.AppendLine(LineSpace + "f_ext_ueb = " + rbal.f_ext_ueb);
            logBuilder.AppendLine(LineSpace + "t_bis_ueb = " + rbal.t_bis_ueb);
            logBuilder.AppendLine(LineSpace + "f_UL_IEC = " + rbal.f_UL_IEC);
            logBuilder.AppendLine(LineSpace + "f_Wurzel_3 = " + rbal.f_Wurzel_3);
            logBuilder.AppendLine(LineSpace + "f_brems = " + rbal.f_brems);
            logBuilder.AppendLine(LineSpace + "f_Motorschutz_aktiv = " + rbal.f_Motorschutz_aktiv);
            logBuilder.AppendLine(LineSpace + "f_int_Bypass_aktiv = " + rbal.f_int_Bypass_aktiv);
            logBuilder.AppendLine(LineSpace + "f_I_begrenz_aktiv = " + rbal.f_I_begrenz_aktiv);
        }

        /// <summary>
        /// Prints lastsp_phas_iv. ks, kb, kas and kp use the default conversion; only i_max goes
        /// through ToStringInvariant.
        /// </summary>
        private static void AppendLastSpPhasValues(lastsp_phas_iv lpiv, StringBuilder logBuilder)
        {
            logBuilder.AppendLine("lastsp_phas_iv struct:");
            logBuilder.AppendLine(LineSpace + "ks = " + lpiv.ks);
            logBuilder.AppendLine(LineSpace + "kb = " + lpiv.kb);
            logBuilder.AppendLine(LineSpace + "kas = " + lpiv.kas);
            logBuilder.AppendLine(LineSpace + "kp = " + lpiv.kp);
            logBuilder.AppendLine(LineSpace + "i_max = " + lpiv.i_max.ToStringInvariant());
        }

        /// <summary>
        /// Prints all ar_ti pairs on a single indented line with no separator between pairs, so
        /// pairs (a, b) and (c, d) give "[a;b][c;d]". An empty sequence leaves just the indent
        /// followed by the line break.
        /// </summary>
        private static void AppendArtiValues(IEnumerable<Tuple<double, double>> ar_ti, StringBuilder logBuilder)
        {
            logBuilder.AppendLine("ar_ti array:");
            logBuilder.Append(LineSpace);
            foreach (Tuple<double, double> t in ar_ti)
            {
                logBuilder.Append("[" + t.Item1.ToStringInvariant() + ";" + t.Item2.ToStringInvariant() + "]");
            }
            // Closes the line opened by the indent, so the next struct heading starts on its own
            // line.
            logBuilder.AppendLine();
        }

        /// <summary>
        /// Header of the result message. It starts with a space, then gives the same starter
        /// identification as the parameter header, plus aus_1 and aus_2, which the text labels as
        /// return code and motor protection output.
        /// </summary>
        private static void AppendThermalResultInitial(SoftStarter starter, int startsPerHour, ausgabe resultStruct)
        {
            logBuilder.Append(" ");
            // The "#0." format prints a value rounded to a whole number with no fractional digits
            // and at least one digit, so 2.6 prints as 3 and 0.4 as 0.
            logBuilder.Append("Thermal_DLL.dll call was finished for Soft Starter = " + starter.Model + ", rba = " + starter.RbId + ", startsPerHour = " + startsPerHour +
                ", InsideDelta = " + starter.IsInsideDelta + ". Return code = " + resultStruct.aus_1.ToString("#0.") +
                ", Motor protection output = " + resultStruct.aus_2.ToString("#0."));
        }

        /// <summary>
        /// Continues the result header on the same line with ". Output details:" and then lists
        /// aus_1 to aus_10 one per line. Lines end in a bare "\n" rather than AppendLine's
        /// Environment.NewLine. Each "\n" except the last is followed by the indent, so the indent
        /// belongs to the line after it.
        /// </summary>
        private static void AppendLongThermalResultData(ausgabe resultStruct)
        {
            logBuilder.Append(". Output details:\n");
            logBuilder.Append("ausgabe struct:" + "\n" + LineSpace);
            logBuilder.Append("aus_1 = " + resultStruct.aus_1.ToString("#0.") + "\n" + LineSpace);
            logBuilder.Append("aus_2 = " + resultStruct.aus_2.ToString("#0.") + "\n" + LineSpace);
            logBuilder.Append("aus_3 = " + resultStruct.aus_3.ToString("#0.") + "\n" + LineSpace);
            logBuilder.Append("aus_4 = " + resultStruct.aus_4.ToString("#0.") + "\n" + LineSpace);
            logBuilder.Append("aus_5 = " + resultStruct.aus_5.ToString("#0.") + "\n" + LineSpace);
            logBuilder.Append("aus_6 = " + resultStruct.aus_6.ToString("#0.") + "\n" + LineSpace);
            logBuilder.Append("aus_7 = " + resultStruct.aus_7.ToString("#0.") + "\n" + LineSpace);
            logBuilder.Append("aus_8 = " + resultStruct.aus_8.ToString("#0.") + "\n" + LineSpace);
            logBuilder.Append("aus_9 = " + resultStruct.aus_9.ToString("#0.") + "\n" + LineSpace);
            // The final field ends without LineSpace, so the dump ends in a line break with no
            // dangling indent before Logger.Log receives the text.
            logBuilder.Append("aus_10 = " + resultStruct.aus_10.ToString("#0.") + "\n");
        }
    }
}
