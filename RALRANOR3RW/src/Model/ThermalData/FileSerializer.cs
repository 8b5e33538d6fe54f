/*
 * Converts the thermal-calculation input and result types to and from plain text files, and
 * creates the folders under the machine-wide application-data directory where such files for one
 * starter model and start rate are kept. Each type has a matching pair of methods. One pair member
 * turns the object into a string array or builds it back from one, with one field per line in a
 * fixed order. A filepath overload wraps that method with File.WriteAllLines or File.ReadAllLines.
 * Reading goes purely by position, so the serializer and deserializer of a type must list fields
 * in exactly the same order, and a file written in one layout cannot be read with another. Doubles
 * use the round-trip "r" format, and double arrays are packed into a single semicolon-separated
 * line; writing and parsing both use the current culture.
 */
using RALRANOR_3RW.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace RALRANOR_3RW.Model.ThermalData
{
	public class FileSerializer
    {
		/// <summary>
		/// Returns and creates the dataset folder for one model and start rate. For example, Model
		/// "M1" with 20 starts per hour gives the leaf folder "dataset_M1_20" under the
		/// serialized-objects subfolder.
		/// </summary>
		public static string GenerateFolderForDataset(SoftStarter starter, int startsPerHour)
		{
			// Model is inserted verbatim, so a backslash inside it would add an extra folder
			// level.
			return GenerateFolder($"RALRANOR_SerializedObjects\\dataset_{starter.Model}_{startsPerHour}");
		}

		/// <summary>
		/// Uses the same leaf naming as GenerateFolderForDataset but under a separate visualization
		/// root, so the two kinds of file never share a folder for the same model and start rate.
		/// </summary>
		public static string GenerateFolderForVisualizationDataset(SoftStarter starter, int startsPerHour)
		{
			return GenerateFolder($"RALRANOR_SerializedVisualization\\dataset_{starter.Model}_{startsPerHour}");
		}

		/// <summary>
		/// Appends foldername to the common application data folder and creates the result.
		/// Directory.CreateDirectory makes every missing level and does nothing if the folder
		/// already exists, so repeated calls with the same name return the same path without error.
		/// </summary>
		private static string GenerateFolder(string foldername)
		{
			var pathname = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

			// Separators are hard-coded backslashes, and both callers pass a name that itself
			// contains one, so the result is a Windows-style nested path.
			var outputPath = pathname + $@"\Siemens\Automation\Logfiles\{foldername}";

			Directory.CreateDirectory(outputPath);

			return outputPath;
		}

		/// <summary>
		/// Packs an array into one line so it fits the one-field-per-line layout the Serialize
		/// methods use. In a culture with '.' as decimal separator, {1.5, 2, 0.25} builds "1.5",
		/// then "1.5;2", then "1.5;2;0.25". Null and an empty array both give "".
		/// </summary>
		public static string ParseDoubleArrayToString(double[] values)
		{
			var result = "";

			if (values != null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					// The separator goes before every element except the first. Testing result for
					// emptiness works because "r" never formats a double as an empty string.
					if (result != "")
					{
						result += ";";
					}
					result += values[i].ToString("r");
				}
			}

			return result;
		}

		public static double[] ParseDoubleArrayFromString(string content)
		{
			// This is the counterpart of the "" written for null or empty arrays, so both come
			// back as null rather than as an empty array. Only an exact empty string is caught;
			// the content is not trimmed.
			if (content == "") { return null; }

			// Text without ';' yields a one-element array. For example, "1.5;2" splits into
			// {"1.5", "2"} and gives {1.5, 2}.
			var stringItems = content.Split(';');

			var result = new double[stringItems.Length];

			for (int i = 0; i < stringItems.Length; i++)
			{
				// double.Parse uses the current culture, like the ToString("r") that wrote the
				// values. A malformed item throws FormatException, and no partial array is
				// returned.
				result[i] = double.Parse(stringItems[i]);
			}

			return result;
		}

		/// <summary>
		/// Writes the pair list to filepath, replacing any existing file there.
		/// </summary>
		public static void Serialize_arTi(IEnumerable<Tuple<double, double>> arTi, string filepath)
		{
			var fileContext = Serialize_arTi(arTi);

			File.WriteAllLines(filepath, fileContext);
		}

		/// <summary>
		/// Each tuple becomes one line "Item1;Item2"; for example, (0.5, 30) gives "0.5;30". The
		/// sequence is enumerated once, eagerly, into the result array.
		/// </summary>
		public static string[] Serialize_arTi(IEnumerable<Tuple<double, double>> arTi)
		{
			var linesToWrite = new List<string>();

			foreach (var item in arTi)
			{
				var x1 = item.Item1;
				var x2 = item.Item2;

				linesToWrite.Add($"{x1.ToString("r")};{x2.ToString("r")}");
			}

			return linesToWrite.ToArray();
		}

		/// <summary>
		/// The trailing newline that File.WriteAllLines adds does not produce an extra empty entry
		/// in ReadAllLines, so a written file reads back with the same number of pairs.
		/// </summary>
		public static IEnumerable<Tuple<double, double>> Deserialize_arTi(string filepath)
		{
			var content = File.ReadAllLines(filepath);
			return Deserialize_arTi(content);
		}

		/// <summary>
		/// Returns a filled List rather than a lazy sequence, so parse errors surface inside this
		/// call and not later when the caller iterates.
		/// </summary>
		public static IEnumerable<Tuple<double, double>> Deserialize_arTi(string[] content)
		{
			var result = new List<Tuple<double, double>>();

			foreach (var item in content)
			{
				// Only the first two fields are used, and further ';' fields are ignored. A line
				// with no ';', including an empty line, leaves a single element, so basefields[1]
				// throws IndexOutOfRangeException.
				var basefields = item.Split(';');

				var txfield1 = basefields[0];
				var txfield2 = basefields[1];

				double x1 = double.Parse(txfield1);
				double x2 = double.Parse(txfield2);

				result.Add(new Tuple<double, double>(x1, x2));
			}

			return result;
		}

		/// <summary>
		/// Writes the five lines from Serialize_lpiv to filepath, replacing any existing file.
		/// </summary>
		public static void Serialize_lpiv(lastsp_phas_iv lpiv, string filepath)
		{
			var fileContext = Serialize_lpiv(lpiv);

			File.WriteAllLines(filepath, fileContext);
		}

		/// <summary>
		/// The line order is the file format: i_max first in round-trip form, then kas, kb, kp and
		/// ks with default ToString, to match the Int32 parsing in Deserialize_lpiv. Reordering or
		/// inserting a line needs the same change there and makes older files read into the wrong
		/// fields.
		/// </summary>
		public static string[] Serialize_lpiv(lastsp_phas_iv lpiv)
		{
			var result = new List<string>() 
			{ 
				lpiv.i_max.ToString("r"), 
				lpiv.kas.ToString(), 
				lpiv.kb.ToString(), 
				lpiv.kp.ToString(), 
				lpiv.ks.ToString() 
			};
			
			return result.ToArray();
		}

		public static lastsp_phas_iv Deserialize_lpiv(string filepath)
		{
			var content = File.ReadAllLines(filepath);
			return Deserialize_lpiv(content);
		}
		
		/// <summary>
		/// Reads fixed indexes 0 to 4, so content needs at least five lines; fewer throws
		/// IndexOutOfRangeException, and extra lines are ignored. A line from 1 to 4 that isn't an
		/// integer in the current culture throws FormatException.
		/// </summary>
		public static lastsp_phas_iv Deserialize_lpiv(string[] content)
		{
			var result = new lastsp_phas_iv
			{
				i_max = Convert.ToDouble(content[0]),
				kas = Convert.ToInt32(content[1]),
				kb = Convert.ToInt32(content[2]),
				kp = Convert.ToInt32(content[3]),
				ks = Convert.ToInt32(content[4])
			};

			return result;
		}

		/// <summary>
		/// Writes the 14 lines from Serialize_rbal to filepath, replacing any existing file.
		/// </summary>
		public static void Serialize_rbal(rb_allg_2 rbal, string filepath)
		{
			var fileContext = Serialize_rbal(rbal);

			File.WriteAllLines(filepath, fileContext);
		}

		/// <summary>
		/// Eight flag fields come first, followed by six doubles. The flags and f_Res01 use plain
		/// ToString, while the six doubles use "r". Positions 0 to 13 must match the indexes in
		/// Deserialize_rbal one for one.
		/// </summary>
		public static string[] Serialize_rbal(rb_allg_2 rbal)
		{
			var result = new List<string>()
			{
				rbal.f_brems.ToString(),
				rbal.f_ext_ueb.ToString(),
				rbal.f_int_Bypass_aktiv.ToString(),
				rbal.f_I_begrenz_aktiv.ToString(),
				rbal.f_Motorschutz_aktiv.ToString(),
				rbal.f_Res01.ToString(),
				rbal.f_UL_IEC.ToString(),
				rbal.f_Wurzel_3.ToString(),
				rbal.h_NN.ToString("r"),
				rbal.Ieinstell.ToString("r"),
				rbal.Im_nenn.ToString("r"),
				rbal.Ta.ToString("r"),
				rbal.TN.ToString("r"),
				rbal.t_bis_ueb.ToString("r"),
			};

			return result.ToArray();
		}

		public static rb_allg_2 Deserialize_rbal(string filepath)
		{
			var content = File.ReadAllLines(filepath);
			return Deserialize_rbal(content);
		}

		/// <summary>
		/// f_Res01 at index 5 is parsed as a double, while the other seven flag lines are parsed as
		/// Int32, so a fractional value on one of those lines throws FormatException. At least 14
		/// lines are needed.
		/// </summary>
		public static rb_allg_2 Deserialize_rbal(string[] content)
		{
			var result = new rb_allg_2
			{
				f_brems = Convert.ToInt32(content[0]),
				f_ext_ueb = Convert.ToInt32(content[1]),
				f_int_Bypass_aktiv = Convert.ToInt32(content[2]),
				f_I_begrenz_aktiv = Convert.ToInt32(content[3]),
				f_Motorschutz_aktiv = Convert.ToInt32(content[4]),
				f_Res01 =Convert.ToDouble(content[5]),
				f_UL_IEC = Convert.ToInt32(content[6]),
				f_Wurzel_3 = Convert.ToInt32(content[7]),
				h_NN = Convert.ToDouble(content[8]),
				Ieinstell = Convert.ToDouble(content[9]),
				Im_nenn = Convert.ToDouble(content[10]),
				Ta = Convert.ToDouble(content[11]),
				TN = Convert.ToDouble(content[12]),
				t_bis_ueb = Convert.ToDouble(content[13]),
			};

			return result;
		}

		/// <summary>
		/// Writes the 53 lines from Serialize_dat30 to filepath, replacing any existing file.
		/// </summary>
		public static void Serialize_dat30(ThermalData3RW30 da, string filepath)
		{
			var fileContext = Serialize_dat30(da);

			File.WriteAllLines(filepath, fileContext);
		}

		/// <summary>
		/// Produces 53 lines in this order. Cell112 and Cell113 (positions 4 and 5) and Cell96 and
		/// Cell97 (positions 42 and 43) are whole arrays packed onto one line each. Cell62 and
		/// Cell63 use plain ToString and are read back as Int32. The sequence differs from the 4X
		/// and 5X layouts, so only Deserialize_dat30 reads these files correctly.
		/// </summary>
		public static string[] Serialize_dat30(ThermalData3RW30 da)
		{
			var result = new List<string>()
			{
				da.Cell100.ToString("r"),
				da.Cell101.ToString("r"),
				da.Cell102.ToString("r"),
				da.Cell103.ToString("r"),
				ParseDoubleArrayToString(da.Cell112),
				ParseDoubleArrayToString(da.Cell113),
				da.Cell114.ToString("r"),
				da.Cell115.ToString("r"),
				da.Cell116.ToString("r"),
				da.Cell117.ToString("r"),
				da.Cell118.ToString("r"),
				da.Cell119.ToString("r"),
				da.Cell120.ToString("r"),
				da.Cell121.ToString("r"),
				da.Cell2.ToString("r"),
				da.Cell3.ToString("r"),
				da.Cell35.ToString("r"),
				da.Cell36.ToString("r"),
				da.Cell37.ToString("r"),
				da.Cell38.ToString("r"),
				da.Cell39.ToString("r"),
				da.Cell40.ToString("r"),
				da.Cell59.ToString("r"),
				da.Cell60.ToString("r"),
				da.Cell62.ToString(),
				da.Cell63.ToString(),
				da.Cell64.ToString("r"),
				da.Cell65.ToString("r"),
				da.Cell66.ToString("r"),
				da.Cell67.ToString("r"),
				da.Cell68.ToString("r"),
				da.Cell69.ToString("r"),
				da.Cell70.ToString("r"),
				da.Cell71.ToString("r"),
				da.Cell72.ToString("r"),
				da.Cell73.ToString("r"),
				da.Cell74.ToString("r"),
				da.Cell75.ToString("r"),
				da.Cell76.ToString("r"),
				da.Cell77.ToString("r"),
				da.Cell78.ToString("r"),
				da.Cell79.ToString("r"),
				ParseDoubleArrayToString(da.Cell96),
				ParseDoubleArrayToString(da.Cell97),
				da.Cell98.ToString("r"),
				da.Cell99.ToString("r"),
				da.h_NNmax.ToString("r"),
				da.I_IEC_40.ToString("r"),
				da.I_IEC_50.ToString("r"),
				da.I_IEC_60.ToString("r"),
				da.I_UL_40.ToString("r"),
				da.I_UL_50.ToString("r"),
				da.I_UL_60.ToString("r"),
			};

			return result.ToArray();
		}

		public static ThermalData3RW30 Deserialize_dat30(string filepath)
		{
			var content = File.ReadAllLines(filepath);
			return Deserialize_dat30(content);
		}
		/// <summary>
		/// Index i must hold the field written at position i by Serialize_dat30; for example,
		/// content[24] is Cell62 because it is the 25th entry there. At least 53 lines are needed,
		/// and array lines written as "" come back as null.
		/// </summary>
		public static ThermalData3RW30 Deserialize_dat30(string[] content)
		{
			var result = new ThermalData3RW30
			{
				Cell100 = Convert.ToDouble(content[0]),
				Cell101 = Convert.ToDouble(content[1]),
				Cell102 = Convert.ToDouble(content[2]),
				Cell103 = Convert.ToDouble(content[3]),
				Cell112 = ParseDoubleArrayFromString(content[4]),
				Cell113 = ParseDoubleArrayFromString(content[5]),
				Cell114 = Convert.ToDouble(content[6]),
				Cell115 = Convert.ToDouble(content[7]),
				Cell116 = Convert.ToDouble(content[8]),
				Cell117 = Convert.ToDouble(content[9]),
				Cell118 = Convert.ToDouble(content[10]),
				Cell119 = Convert.ToDouble(content[11]),
				Cell120 = Convert.ToDouble(content[12]),
				Cell121 = Convert.ToDouble(content[13]),
				Cell2 = Convert.ToDouble(content[14]),
				Cell3 = Convert.ToDouble(content[15]),
				Cell35 = Convert.ToDouble(content[16]),
				Cell36 = Convert.ToDouble(content[17]),
				Cell37 = Convert.ToDouble(content[18]),
				Cell38 = Convert.ToDouble(content[19]),
				Cell39 = Convert.ToDouble(content[20]),
				Cell40 = Convert.ToDouble(content[21]),
				Cell59 = Convert.ToDouble(content[22]),
				Cell60 = Convert.ToDouble(content[23]),
				Cell62 = Convert.ToInt32(content[24]),
				Cell63 = Convert.ToInt32(content[25]),
				Cell64 = Convert.ToDouble(content[26]),
				Cell65 = Convert.ToDouble(content[27]),
				Cell66 = Convert.ToDouble(content[28]),
				Cell67 = Convert.ToDouble(content[29]),
				Cell68 = Convert.ToDouble(content[30]),
				Cell69 = Convert.ToDouble(content[31]),
				Cell70 = Convert.ToDouble(content[32]),
				Cell71 = Convert.ToDouble(content[33]),
				Cell72 = Convert.ToDouble(content[34]),
				Cell73 = Convert.ToDouble(content[35]),
				Cell74 = Convert.ToDouble(content[36]),
				Cell75 = Convert.ToDouble(content[37]),
				Cell76 = Convert.ToDouble(content[38]),
				Cell77 = Convert.ToDouble(content[39]),
				Cell78 = Convert.ToDouble(content[40]),
				Cell79 = Convert.ToDouble(content[41]),
				Cell96 = ParseDoubleArrayFromString(content[42]),
				Cell97 = ParseDoubleArrayFromString(content[43]),
				Cell98 = Convert.ToDouble(content[44]),
				Cell99 = Convert.ToDouble(content[45]),
				h_NNmax = Convert.ToDouble(content[46]),
				I_IEC_40 = Convert.ToDouble(content[47]),
				I_IEC_50 = Convert.ToDouble(content[48]),
				I_IEC_60 = Convert.ToDouble(content[49]),
				I_UL_40 = Convert.ToDouble(content[50]),
				I_UL_50 = Convert.ToDouble(content[51]),
				I_UL_60 = Convert.ToDouble(content[52]),
			};

			return result;
		}

		/// <summary>
		/// Writes the 90 lines from Serialize_dat4x to filepath, replacing any existing file.
		/// </summary>
		public static void Serialize_dat4x(ThermalData3RW4X da, string filepath)
		{
			var fileContext = Serialize_dat4x(da);

			File.WriteAllLines(filepath, fileContext);
		}

		/// <summary>
		/// Matches the 3RW30 layout through Cell39, then inserts Cell4 and Cell41 to Cell58 before
		/// continuing with Cell59 onward. It ends with the 24 I_CL values, giving 90 lines in all.
		/// Cell55, Cell62 and Cell63 use plain ToString and are read back as Int32.
		/// </summary>
		public static string[] Serialize_dat4x(ThermalData3RW4X da)
		{
			var result = new List<string>()
			{
				da.Cell100.ToString("r"),
				da.Cell101.ToString("r"),
				da.Cell102.ToString("r"),
				da.Cell103.ToString("r"),
				ParseDoubleArrayToString(da.Cell112),
				ParseDoubleArrayToString(da.Cell113),
				da.Cell114.ToString("r"),
				da.Cell115.ToString("r"),
				da.Cell116.ToString("r"),
				da.Cell117.ToString("r"),
				da.Cell118.ToString("r"),
				da.Cell119.ToString("r"),
				da.Cell120.ToString("r"),
				da.Cell121.ToString("r"),
				da.Cell2.ToString("r"),
				da.Cell3.ToString("r"),
				da.Cell35.ToString("r"),
				da.Cell36.ToString("r"),
				da.Cell37.ToString("r"),
				da.Cell38.ToString("r"),
				da.Cell39.ToString("r"),
				da.Cell4.ToString("r"),
				da.Cell40.ToString("r"),
				da.Cell41.ToString("r"),
				da.Cell42.ToString("r"),
				da.Cell43.ToString("r"),
				da.Cell44.ToString("r"),
				da.Cell45.ToString("r"),
				da.Cell46.ToString("r"),
				da.Cell47.ToString("r"),
				da.Cell48.ToString("r"),
				da.Cell49.ToString("r"),
				da.Cell50.ToString("r"),
				da.Cell51.ToString("r"),
				da.Cell52.ToString("r"),
				da.Cell53.ToString("r"),
				da.Cell54.ToString("r"),
				da.Cell55.ToString(),
				da.Cell56.ToString("r"),
				da.Cell57.ToString("r"),
				da.Cell58.ToString("r"),
				da.Cell59.ToString("r"),
				da.Cell60.ToString("r"),
				da.Cell62.ToString(),
				da.Cell63.ToString(),
				da.Cell64.ToString("r"),
				da.Cell65.ToString("r"),
				da.Cell66.ToString("r"),
				da.Cell67.ToString("r"),
				da.Cell68.ToString("r"),
				da.Cell69.ToString("r"),
				da.Cell70.ToString("r"),
				da.Cell71.ToString("r"),
				da.Cell72.ToString("r"),
				da.Cell73.ToString("r"),
				da.Cell74.ToString("r"),
				da.Cell75.ToString("r"),
				da.Cell76.ToString("r"),
				da.Cell77.ToString("r"),
				da.Cell78.ToString("r"),
				da.Cell79.ToString("r"),
				ParseDoubleArrayToString(da.Cell96),
				ParseDoubleArrayToString(da.Cell97),
				da.Cell98.ToString("r"),
				da.Cell99.ToString("r"),
				da.h_NNmax.ToString("r"),
				da.I_CL05_40C.ToString("r"),
				da.I_CL05_50C.ToString("r"),
				da.I_CL05_60C.ToString("r"),
				da.I_CL10_40C.ToString("r"),
				da.I_CL10_50C.ToString("r"),
				da.I_CL10_60C.ToString("r"),
				da.I_CL15_40C.ToString("r"),
				da.I_CL15_50C.ToString("r"),
				da.I_CL15_60C.ToString("r"),
				da.I_CL20_40C.ToString("r"),
				da.I_CL20_50C.ToString("r"),
				da.I_CL20_60C.ToString("r"),
				da.I_CL25_40C.ToString("r"),
				da.I_CL25_50C.ToString("r"),
				da.I_CL25_60C.ToString("r"),
				da.I_CL30_40C.ToString("r"),
				da.I_CL30_50C.ToString("r"),
				da.I_CL30_60C.ToString("r"),
				da.I_CL35_40C.ToString("r"),
				da.I_CL35_50C.ToString("r"),
				da.I_CL35_60C.ToString("r"),
				da.I_CL40_40C.ToString("r"),
				da.I_CL40_50C.ToString("r"),
				da.I_CL40_60C.ToString("r"),
			};

			return result.ToArray();
		}

		public static ThermalData3RW4X Deserialize_dat4x(string filepath)
		{
			var content = File.ReadAllLines(filepath);
			return Deserialize_dat4x(content);
		}
		/// <summary>
		/// Positions mirror Serialize_dat4x; for example, Cell4 sits at index 21 because it follows
		/// Cell39 at index 20. Deserialize_dat5x also reads 90 lines but in another order, and no
		/// count check would catch a 4X file passed to it.
		/// </summary>
		public static ThermalData3RW4X Deserialize_dat4x(string[] content)
		{
			var result = new ThermalData3RW4X
			{
				Cell100 = Convert.ToDouble(content[0]),
				Cell101 = Convert.ToDouble(content[1]),
				Cell102 = Convert.ToDouble(content[2]),
				Cell103 = Convert.ToDouble(content[3]),
				Cell112 = ParseDoubleArrayFromString(content[4]),
				Cell113 = ParseDoubleArrayFromString(content[5]),
				Cell114 = Convert.ToDouble(content[6]),
				Cell115 = Convert.ToDouble(content[7]),
				Cell116 = Convert.ToDouble(content[8]),
				Cell117 = Convert.ToDouble(content[9]),
				Cell118 = Convert.ToDouble(content[10]),
				Cell119 = Convert.ToDouble(content[11]),
				Cell120 = Convert.ToDouble(content[12]),
				Cell121 = Convert.ToDouble(content[13]),
				Cell2 = Convert.ToDouble(content[14]),
				Cell3 = Convert.ToDouble(content[15]),
				Cell35 = Convert.ToDouble(content[16]),
				Cell36 = Convert.ToDouble(content[17]),
				Cell37 = Convert.ToDouble(content[18]),
				Cell38 = Convert.ToDouble(content[19]),
				Cell39 = Convert.ToDouble(content[20]),
				Cell4 = Convert.ToDouble(content[21]),
				Cell40 = Convert.ToDouble(content[22]),
				Cell41 = Convert.ToDouble(content[23]),
				Cell42 = Convert.ToDouble(content[24]),
				Cell43 = Convert.ToDouble(content[25]),
				Cell44 = Convert.ToDouble(content[26]),
				Cell45 = Convert.ToDouble(content[27]),
				Cell46 = Convert.ToDouble(content[28]),
				Cell47 = Convert.ToDouble(content[29]),
				Cell48 = Convert.ToDouble(content[30]),
				Cell49 = Convert.ToDouble(content[31]),
				Cell50 = Convert.ToDouble(content[32]),
				Cell51 = Convert.ToDouble(content[33]),
				Cell52 = Convert.ToDouble(content[34]),
				Cell53 = Convert.ToDouble(content[35]),
				Cell54 = Convert.ToDouble(content[36]),
				Cell55 = Convert.ToInt32(content[37]),
				Cell56 = Convert.ToDouble(content[38]),
				Cell57 = Convert.ToDouble(content[39]),
				Cell58 = Convert.ToDouble(content[40]),
				Cell59 = Convert.ToDouble(content[41]),
				Cell60 = Convert.ToDouble(content[42]),
				Cell62 = Convert.ToInt32(content[43]),
				Cell63 = Convert.ToInt32(content[44]),
				Cell64 = Convert.ToDouble(content[45]),
				Cell65 = Convert.ToDouble(content[46]),
				Cell66 = Convert.ToDouble(content[47]),
				Cell67 = Convert.ToDouble(content[48]),
				Cell68 = Convert.ToDouble(content[49]),
				Cell69 = Convert.ToDouble(content[50]),
				Cell70 = Convert.ToDouble(content[51]),
				Cell71 = Convert.ToDouble(content[52]),
				Cell72 = Convert.ToDouble(content[53]),
				Cell73 = Convert.ToDouble(content[54]),
				Cell74 = Convert.ToDouble(content[55]),
				Cell75 = Convert.ToDouble(content[56]),
				Cell76 = Convert.ToDouble(content[57]),
				Cell77 = Convert.ToDouble(content[58]),
				Cell78 = Convert.ToDouble(content[59]),
				Cell79 = Convert.ToDouble(content[60]),
				Cell96 = ParseDoubleArrayFromString(content[61]),
				Cell97 = ParseDoubleArrayFromString(content[62]),
				Cell98 = Convert.ToDouble(content[63]),
				Cell99 = Convert.ToDouble(content[64]),
				h_NNmax = Convert.ToDouble(content[65]),
				I_CL05_40C = Convert.ToDouble(content[66]),
				I_CL05_50C = Convert.ToDouble(content[67]),
				I_CL05_60C = Convert.ToDouble(content[68]),
				I_CL10_40C = Convert.ToDouble(content[69]),
				I_CL10_50C = Convert.ToDouble(content[70]),
				I_CL10_60C = Convert.ToDouble(content[71]),
				I_CL15_40C = Convert.ToDouble(content[72]),
				I_CL15_50C = Convert.ToDouble(content[73]),
				I_CL15_60C = Convert.ToDouble(content[74]),
				I_CL20_40C = Convert.ToDouble(content[75]),
				I_CL20_50C = Convert.ToDouble(content[76]),
				I_CL20_60C = Convert.ToDouble(content[77]),
				I_CL25_40C = Convert.ToDouble(content[78]),
				I_CL25_50C = Convert.ToDouble(content[79]),
				I_CL25_60C = Convert.ToDouble(content[80]),
				I_CL30_40C = Convert.ToDouble(content[81]),
				I_CL30_50C = Convert.ToDouble(content[82]),
				I_CL30_60C = Convert.ToDouble(content[83]),
				I_CL35_40C = Convert.ToDouble(content[84]),
				I_CL35_50C = Convert.ToDouble(content[85]),
				I_CL35_60C = Convert.ToDouble(content[86]),
				I_CL40_40C = Convert.ToDouble(content[87]),
				I_CL40_50C = Convert.ToDouble(content[88]),
				I_CL40_60C = Convert.ToDouble(content[89]),
			};

			return result;
		}

		/// <summary>
		/// Writes the 90 lines from Serialize_dat5x to filepath, replacing any existing file.
		/// </summary>
		public static void Serialize_dat5x(ThermalData3RW5X da, string filepath)
		{
			var fileContext = Serialize_dat5x(da);

			File.WriteAllLines(filepath, fileContext);
		}

		/// <summary>
		/// The 5X layout has its own order: Cell2 to Cell4, then the 24 I_CL values, then Cell35
		/// onward, with h_NNmax placed between Cell60 and Cell62. The arrays come in the order
		/// Cell97, Cell96 and later Cell113, Cell112. Cell43, Cell55, Cell62 and Cell63 use plain
		/// ToString.
		/// </summary>
		public static string[] Serialize_dat5x(ThermalData3RW5X da)
		{
			var result = new List<string>()
			{
				da.Cell2.ToString("r"),
				da.Cell3.ToString("r"),
				da.Cell4.ToString("r"),
				da.I_CL05_40C.ToString("r"),
				da.I_CL05_50C.ToString("r"),
				da.I_CL05_60C.ToString("r"),
				da.I_CL10_40C.ToString("r"),
				da.I_CL10_50C.ToString("r"),
				da.I_CL10_60C.ToString("r"),
				da.I_CL15_40C.ToString("r"),
				da.I_CL15_50C.ToString("r"),
				da.I_CL15_60C.ToString("r"),
				da.I_CL20_40C.ToString("r"),
				da.I_CL20_50C.ToString("r"),
				da.I_CL20_60C.ToString("r"),
				da.I_CL25_40C.ToString("r"),
				da.I_CL25_50C.ToString("r"),
				da.I_CL25_60C.ToString("r"),
				da.I_CL30_40C.ToString("r"),
				da.I_CL30_50C.ToString("r"),
				da.I_CL30_60C.ToString("r"),
				da.I_CL35_40C.ToString("r"),
				da.I_CL35_50C.ToString("r"),
				da.I_CL35_60C.ToString("r"),
				da.I_CL40_40C.ToString("r"),
				da.I_CL40_50C.ToString("r"),
				da.I_CL40_60C.ToString("r"),
				da.Cell35.ToString("r"),
				da.Cell36.ToString("r"),
				da.Cell37.ToString("r"),
				da.Cell38.ToString("r"),
				da.Cell39.ToString("r"),
				da.Cell40.ToString("r"),
				da.Cell41.ToString("r"),
				da.Cell42.ToString("r"),
				da.Cell43.ToString(),
				da.Cell44.ToString("r"),
				da.Cell45.ToString("r"),
				da.Cell46.ToString("r"),
				da.Cell47.ToString("r"),
				da.Cell48.ToString("r"),
				da.Cell49.ToString("r"),
				da.Cell50.ToString("r"),
				da.Cell51.ToString("r"),
				da.Cell52.ToString("r"),
				da.Cell53.ToString("r"),
				da.Cell54.ToString("r"),
				da.Cell55.ToString(),
				da.Cell56.ToString("r"),
				da.Cell57.ToString("r"),
				da.Cell58.ToString("r"),
				da.Cell59.ToString("r"),
				da.Cell60.ToString("r"),
				da.h_NNmax.ToString("r"),
				da.Cell62.ToString(),
				da.Cell63.ToString(),
				da.Cell64.ToString("r"),
				da.Cell65.ToString("r"),
				da.Cell66.ToString("r"),
				da.Cell67.ToString("r"),
				da.Cell68.ToString("r"),
				da.Cell69.ToString("r"),
				da.Cell70.ToString("r"),
				da.Cell71.ToString("r"),
				da.Cell72.ToString("r"),
				da.Cell73.ToString("r"),
				da.Cell74.ToString("r"),
				da.Cell75.ToString("r"),
				da.Cell76.ToString("r"),
				da.Cell77.ToString("r"),
				da.Cell78.ToString("r"),
				da.Cell79.ToString("r"),
				ParseDoubleArrayToString(da.Cell97),
				ParseDoubleArrayToString(da.Cell96),
				da.Cell114.ToString("r"),
				da.Cell115.ToString("r"),
				da.Cell116.ToString("r"),
				da.Cell117.ToString("r"),
				ParseDoubleArrayToString(da.Cell113),
				ParseDoubleArrayToString(da.Cell112),
				da.Cell100.ToString("r"),
				da.Cell101.ToString("r"),
				da.Cell102.ToString("r"),
				da.Cell103.ToString("r"),
				da.Cell98.ToString("r"),
				da.Cell99.ToString("r"),
				da.Cell118.ToString("r"),
				da.Cell119.ToString("r"),
				da.Cell120.ToString("r"),
				da.Cell121.ToString("r"),
			};

			return result.ToArray();
		}

		public static ThermalData3RW5X Deserialize_dat5x(string filepath)
		{
			var content = File.ReadAllLines(filepath);
			return Deserialize_dat5x(content);
		}
		/// <summary>
		/// Mirrors Serialize_dat5x index for index, including Cell97 and Cell96 at 72 and 73 and
		/// Cell113 and Cell112 at 78 and 79. Listing these in ascending order here would swap the
		/// arrays without any error. Cell55, Cell62 and Cell63 are parsed as Int32, and Cell43 as a
		/// double.
		/// </summary>
		public static ThermalData3RW5X Deserialize_dat5x(string[] content)
		{
			var result = new ThermalData3RW5X
			{
				Cell2 = Convert.ToDouble(content[0]),
				Cell3 = Convert.ToDouble(content[1]),
				Cell4 = Convert.ToDouble(content[2]),
				I_CL05_40C = Convert.ToDouble(content[3]),
				I_CL05_50C = Convert.ToDouble(content[4]),
				I_CL05_60C = Convert.ToDouble(content[5]),
				I_CL10_40C = Convert.ToDouble(content[6]),
				I_CL10_50C = Convert.ToDouble(content[7]),
				I_CL10_60C = Convert.ToDouble(content[8]),
				I_CL15_40C = Convert.ToDouble(content[9]),
				I_CL15_50C = Convert.ToDouble(content[10]),
				I_CL15_60C = Convert.ToDouble(content[11]),
				I_CL20_40C = Convert.ToDouble(content[12]),
				I_CL20_50C = Convert.ToDouble(content[13]),
				I_CL20_60C = Convert.ToDouble(content[14]),
				I_CL25_40C = Convert.ToDouble(content[15]),
				I_CL25_50C = Convert.ToDouble(content[16]),
				I_CL25_60C = Convert.ToDouble(content[17]),
				I_CL30_40C = Convert.ToDouble(content[18]),
				I_CL30_50C = Convert.ToDouble(content[19]),
				I_CL30_60C = Convert.ToDouble(content[20]),
				I_CL35_40C = Convert.ToDouble(content[21]),
				I_CL35_50C = Convert.ToDouble(content[22]),
				I_CL35_60C = Convert.ToDouble(content[23]),
				I_CL40_40C = Convert.ToDouble(content[24]),
				I_CL40_50C = Convert.ToDouble(content[25]),
				I_CL40_60C = Convert.ToDouble(content[26]),
				Cell35 = Convert.ToDouble(content[27]),
				Cell36 = Convert.ToDouble(content[28]),
				Cell37 = Convert.ToDouble(content[29]),
				Cell38 = Convert.ToDouble(content[30]),
				Cell39 = Convert.ToDouble(content[31]),
				Cell40 = Convert.ToDouble(content[32]),
				Cell41 = Convert.ToDouble(content[33]),
				Cell42 = Convert.ToDouble(content[34]),
				Cell43 = Convert.ToDouble(content[35]),
				Cell44 = Convert.ToDouble(content[36]),
				Cell45 = Convert.ToDouble(content[37]),
				Cell46 = Convert.ToDouble(content[38]),
				Cell47 = Convert.ToDouble(content[39]),
				Cell48 = Convert.ToDouble(content[40]),
				Cell49 = Convert.ToDouble(content[41]),
				Cell50 = Convert.ToDouble(content[42]),
				Cell51 = Convert.ToDouble(content[43]),
				Cell52 = Convert.ToDouble(content[44]),
				Cell53 = Convert.ToDouble(content[45]),
				Cell54 = Convert.ToDouble(content[46]),
				Cell55 = Convert.ToInt32(content[47]),
				Cell56 = Convert.ToDouble(content[48]),
				Cell57 = Convert.ToDouble(content[49]),
				Cell58 = Convert.ToDouble(content[50]),
				Cell59 = Convert.ToDouble(content[51]),
				Cell60 = Convert.ToDouble(content[52]),
				h_NNmax = Convert.ToDouble(content[53]),
				Cell62 = Convert.ToInt32(content[54]),
				Cell63 = Convert.ToInt32(content[55]),
				Cell64 = Convert.ToDouble(content[56]),
				Cell65 = Convert.ToDouble(content[57]),
				Cell66 = Convert.ToDouble(content[58]),
				Cell67 = Convert.ToDouble(content[59]),
				Cell68 = Convert.ToDouble(content[60]),
				Cell69 = Convert.ToDouble(content[61]),
				Cell70 = Convert.ToDouble(content[62]),
				Cell71 = Convert.ToDouble(content[63]),
				Cell72 = Convert.ToDouble(content[64]),
				Cell73 = Convert.ToDouble(content[65]),
				Cell74 = Convert.ToDouble(content[66]),
				Cell75 = Convert.ToDouble(content[67]),
				Cell76 = Convert.ToDouble(content[68]),
				Cell77 = Convert.ToDouble(content[69]),
				Cell78 = Convert.ToDouble(content[70]),
				Cell79 = Convert.ToDouble(content[71]),
				Cell97 = ParseDoubleArrayFromString(content[72]),
				Cell96 = ParseDoubleArrayFromString(content[73]),
				Cell114 = Convert.ToDouble(content[74]),
				Cell115 = Convert.ToDouble(content[75]),
				Cell116 = Convert.ToDouble(content[76]),
				Cell117 = Convert.ToDouble(content[77]),
				Cell113 = ParseDoubleArrayFromString(content[78]),
				Cell112 = ParseDoubleArrayFromString(content[79]),
				Cell100 = Convert.ToDouble(content[80]),
				Cell101 = Convert.ToDouble(content[81]),
				Cell102 = Convert.ToDouble(content[82]),
				Cell103 = Convert.ToDouble(content[83]),
				Cell98 = Convert.ToDouble(content[84]),
				Cell99 = Convert.ToDouble(content[85]),
				Cell118 = Convert.ToDouble(content[86]),
				Cell119 = Convert.ToDouble(content[87]),
				Cell120 = Convert.ToDouble(content[88]),
				Cell121 = Convert.ToDouble(content[89]),
			};

			return result;
		}

		/// <summary>
		/// Writes the ten lines from Serialize_aus to filepath, replacing any existing file.
		/// </summary>
		public static void Serialize_aus(ausgabe aus, string filepath)
		{
			var fileContext = Serialize_aus(aus);

			File.WriteAllLines(filepath, fileContext);
		}

		/// <summary>
		/// Writes aus_1 to aus_10 in index order, all in round-trip format, one per line.
		/// </summary>
		public static string[] Serialize_aus(ausgabe aus)
		{
			var result = new List<string>()
			{
				aus.aus_1.ToString("r"),
				aus.aus_2.ToString("r"),
				aus.aus_3.ToString("r"),
				aus.aus_4.ToString("r"),
				aus.aus_5.ToString("r"),
				aus.aus_6.ToString("r"),
				aus.aus_7.ToString("r"),
				aus.aus_8.ToString("r"),
				aus.aus_9.ToString("r"),
				aus.aus_10.ToString("r"),
			};

			return result.ToArray();
		}

		public static ausgabe Deserialize_aus(string filepath)
		{
			var content = File.ReadAllLines(filepath);
			return Deserialize_aus(content);
		}

		/// <summary>
		/// Unlike the other readers, this one does not index fixed positions. It converts every
		/// line in order and hands the whole array to the ausgabe constructor, so a ten-line file
		/// yields ten elements, and a shorter or longer file is passed on unchanged for that
		/// constructor to handle.
		/// </summary>
		public static ausgabe Deserialize_aus(string[] content)
		{
			var elements = new double[content.Length];

			for (int i = 0; i < content.Length; i++)
			{
				elements[i] = Convert.ToDouble(content[i]);
			}

			return new ausgabe(elements);
		}


		/// <summary>
		/// Writes the 20 lines from Serialize_visualization to filepath, replacing any existing
		/// file.
		/// </summary>
		public static void Serialize_visualization(visualization_data visualization, string filepath)
		{
			var fileContext = Serialize_visualization(visualization);

			File.WriteAllLines(filepath, fileContext);
		}

		/// <summary>
		/// Produces 20 lines. generate_visualization is written as "True" or "False", which
		/// Convert.ToBoolean reads back. The ten double arrays each take one line, so a null or
		/// empty array leaves an empty line. The item count and thermal_calculation_return_code use
		/// plain ToString and are read back as Int32.
		/// </summary>
		public static string[] Serialize_visualization(visualization_data visualization)
		{
			var result = new List<string>()
			{
				visualization.generate_visualization.ToString(),
				visualization.bipolar_junktion_valid_items_count.ToString(),
				ParseDoubleArrayToString(visualization.bipolar_junktion_time),
				ParseDoubleArrayToString(visualization.bipolar_junktion_temp),
				visualization.bipolar_junktion_temp_max.ToString("r"),
				ParseDoubleArrayToString(visualization.thyristor_power_loss_temp_addition),
				ParseDoubleArrayToString(visualization.thyristor_power_loss_temp_addition_parts),
				ParseDoubleArrayToString(visualization.relais_power_loss_temp_addition),
				ParseDoubleArrayToString(visualization.controll_voltage_power_loss_addition),
				visualization.duration_starting_phase.ToString("r"),
				visualization.duration_duty_phase.ToString("r"),
				visualization.duration_stopping_phase.ToString("r"),
				visualization.duration_pause_phase.ToString("r"),
				ParseDoubleArrayToString(visualization.motor_power_loss),
				visualization.trigger_threshold_sym.ToString("r"),
				visualization.trigger_threshold_asym.ToString("r"),
				ParseDoubleArrayToString(visualization.thyristor_current),
				ParseDoubleArrayToString(visualization.relais_current),
				ParseDoubleArrayToString(visualization.device_current),
				visualization.thermal_calculation_return_code.ToString()
			};

			return result.ToArray();
		}

		public static visualization_data Deserialize_visualization(string filepath)
		{
			var content = File.ReadAllLines(filepath);
			return Deserialize_visualization(content);
		}

		/// <summary>
		/// Index i reads what position i holds in Serialize_visualization, and at least 20 lines
		/// are needed. Array lines that were written empty come back as null, so callers must
		/// expect null where the saved array was empty.
		/// </summary>
		public static visualization_data Deserialize_visualization(string[] content)
		{
			var result = new visualization_data
			{
				generate_visualization = Convert.ToBoolean(content[0]),
				bipolar_junktion_valid_items_count = Convert.ToInt32(content[1]),
				bipolar_junktion_time = ParseDoubleArrayFromString(content[2]),
				bipolar_junktion_temp = ParseDoubleArrayFromString(content[3]),
				bipolar_junktion_temp_max = Convert.ToDouble(content[4]),
				thyristor_power_loss_temp_addition = ParseDoubleArrayFromString(content[5]),
				thyristor_power_loss_temp_addition_parts = ParseDoubleArrayFromString(content[6]),
				relais_power_loss_temp_addition = ParseDoubleArrayFromString(content[7]),
				controll_voltage_power_loss_addition = ParseDoubleArrayFromString(content[8]),
				duration_starting_phase = Convert.ToDouble(content[9]),
				duration_duty_phase = Convert.ToDouble(content[10]),
				duration_stopping_phase = Convert.ToDouble(content[11]),
				duration_pause_phase = Convert.ToDouble(content[12]),
				motor_power_loss = ParseDoubleArrayFromString(content[13]),
				trigger_threshold_sym = Convert.ToDouble(content[14]),
				trigger_threshold_asym = Convert.ToDouble(content[15]),
				thyristor_current = ParseDoubleArrayFromString(content[16]),
				relais_current = ParseDoubleArrayFromString(content[17]),
				device_current = ParseDoubleArrayFromString(content[18]),
				thermal_calculation_return_code = Convert.ToInt32(content[19]),
			};

			return result;
		}

		/// <summary>
		/// Copies the starter values that a settings record carries; startsPerHour is passed
		/// separately, as in the folder-name methods. Family is stored as its ToString text, and
		/// starter.ThermalLoadPercentage goes into ThermalLoadPeriod.
		/// </summary>
		public static SimulationSettings GenerateSimulationSettings(SoftStarter starter, int startsPerHour)
		{
			var settings = new SimulationSettings
			{
				StartsPerHour = startsPerHour,
				StoppingMode = starter.AdditionalFunctions.StoppingMode,
				AmbientTemperature = starter.AmbientTemperature,
				SoftstarterFamily = starter.Family.ToString(),
				InsideDeltaCurrentFaktor = starter.InsideDeltaCurrentFactor,
				SoftstarterModel = starter.Model,
				OnPeriod = starter.OnPeriod,
				ThermalLoadPeriod = starter.ThermalLoadPercentage
			};

			return settings;
		}

		/// <summary>
		/// Writes the eight lines from Serialize_SimulationSettings to filepath, replacing any
		/// existing file.
		/// </summary>
		public static void Serialize_SimulationSettings(SimulationSettings settings, string filepath)
		{
			var fileContext = Serialize_SimulationSettings(settings);

			File.WriteAllLines(filepath, fileContext);
		}

		/// <summary>
		/// StoppingMode is written as its integer value and cast back when read, so renumbering
		/// that enum changes the meaning of existing files. SoftstarterFamily and SoftstarterModel
		/// are written verbatim, and a line break inside either would shift every later field.
		/// </summary>
		public static string[] Serialize_SimulationSettings(SimulationSettings settings)
		{
			var result = new List<string>()
			{
				settings.StartsPerHour.ToString(),
				((int)settings.StoppingMode).ToString(),
				settings.AmbientTemperature.ToString("r"),
				settings.SoftstarterFamily,
				settings.InsideDeltaCurrentFaktor.ToString("r"),
				settings.SoftstarterModel,
				settings.OnPeriod.ToString("r"),
				settings.ThermalLoadPeriod.ToString("r"),
			};

			return result.ToArray();
		}

		public static SimulationSettings Deserialize_SimulationSettings(string filepath)
		{
			var content = File.ReadAllLines(filepath);
			return Deserialize_SimulationSettings(content);
		}

		/// <summary>
		/// At least eight lines are needed. The cast to StoppingMode accepts any Int32, even one
		/// that matches no enum member, because C# enum casts do not check the value. The strings
		/// at indexes 3 and 5 are taken as they are, without parsing.
		/// </summary>
		public static SimulationSettings Deserialize_SimulationSettings(string[] content)
		{
			var result = new SimulationSettings
			{
				StartsPerHour = Convert.ToInt32(content[0]),
				StoppingMode = (StoppingMode)Convert.ToInt32(content[1]),
				AmbientTemperature = Convert.ToDouble(content[2]),
				SoftstarterFamily = content[3],
				InsideDeltaCurrentFaktor = Convert.ToDouble(content[4]),
				SoftstarterModel = content[5],
				OnPeriod = Convert.ToDouble(content[6]),
				ThermalLoadPeriod = Convert.ToDouble(content[7]),
			};

			return result;
		}
	}
}
