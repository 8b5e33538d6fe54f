/*
 * Builds a minimal .xlsx package in a new temporary file and returns its path. Write adds five XML
 * parts through Part: the content-type map, the package and workbook relationships, a workbook
 * naming one sheet, and that sheet's data. Each row gets a 1-based number, and each cell gets an
 * A1-style reference from Column and its content from Cell.
 */
using System.IO.Compression;
using System.Xml.Linq;

namespace Ralranor.Tests
{
    /// <summary>
    /// Writes import templates for the tests: an .xlsx file is a zip of a few XML parts. The rows
    /// go into the first sheet; a double is a number cell, a string a text cell, null no cell.
    /// </summary>
    internal static class Xlsx
    {
        private static readonly XNamespace Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        private const string Relationships = "http://schemas.openxmlformats.org/package/2006/relationships";
        private const string Office = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        public static string Write(params object[][] rows)
        {
            // The GUID in "N" form gives every call its own file, so templates written by separate
            // tests never overwrite each other.
            var path = Path.Combine(Path.GetTempPath(), "ralranor-template-" + Guid.NewGuid().ToString("N") + ".xlsx");
            // The using declaration closes the archive as Write exits, so the zip is complete
            // before the caller opens the path.
            using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
            Part(zip, "[Content_Types].xml", new XElement(XName.Get("Types", "http://schemas.openxmlformats.org/package/2006/content-types"),
                new XElement(XName.Get("Default", "http://schemas.openxmlformats.org/package/2006/content-types"), new XAttribute("Extension", "rels"), new XAttribute("ContentType", "application/vnd.openxmlformats-package.relationships+xml")),
                new XElement(XName.Get("Override", "http://schemas.openxmlformats.org/package/2006/content-types"), new XAttribute("PartName", "/xl/workbook.xml"), new XAttribute("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml")),
                new XElement(XName.Get("Override", "http://schemas.openxmlformats.org/package/2006/content-types"), new XAttribute("PartName", "/xl/worksheets/sheet1.xml"), new XAttribute("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml"))));
            Part(zip, "_rels/.rels", Relationship(Office + "/officeDocument", "xl/workbook.xml"));
            Part(zip, "xl/_rels/workbook.xml.rels", Relationship(Office + "/worksheet", "worksheets/sheet1.xml"));
            // The sheet's r:id "rId1" has to match the Id that Relationship writes into the
            // workbook relationships part.
            Part(zip, "xl/workbook.xml", new XElement(Main + "workbook", new XAttribute(XNamespace.Xmlns + "r", Office),
                new XElement(Main + "sheets", new XElement(Main + "sheet", new XAttribute("name", "Sheet1"), new XAttribute("sheetId", 1), new XAttribute(XName.Get("id", Office), "rId1")))));
            // A null cell yields a null element, which XElement skips, but later cells keep their
            // positions: the row {"a", null, 2.0} gives cells A1 and C1.
            Part(zip, "xl/worksheets/sheet1.xml", new XElement(Main + "worksheet", new XElement(Main + "sheetData",
                rows.Select((row, r) => new XElement(Main + "row", new XAttribute("r", r + 1),
                    row.Select((cell, c) => Cell(Column(c) + (r + 1), cell)))))));
            return path;
        }

        private static XElement Cell(string reference, object value)
        {
            return value switch
            {
                null => null,
                string text => new XElement(Main + "c", new XAttribute("r", reference), new XAttribute("t", "inlineStr"), new XElement(Main + "is", new XElement(Main + "t", text))),
                _ => new XElement(Main + "c", new XAttribute("r", reference), new XElement(Main + "v", Convert.ToDouble(value).ToString(System.Globalization.CultureInfo.InvariantCulture)))
            };
        }

        private static string Column(int index)
        {
            // This is bijective base 26, so there is no zero digit: 25 gives "Z", 26 gives
            // Column(0) + "A" = "AA", and 27 gives "AB".
            return index < 26 ? ((char)('A' + index)).ToString() : Column(index / 26 - 1) + (char)('A' + index % 26);
        }

        private static XElement Relationship(string type, string target)
        {
            return new XElement(XName.Get("Relationships", Relationships),
                new XElement(XName.Get("Relationship", Relationships), new XAttribute("Id", "rId1"), new XAttribute("Type", type), new XAttribute("Target", target)));
        }

        private static void Part(ZipArchive zip, string name, XElement root)
        {
            // In Create mode a ZipArchive allows only one open entry stream at a time, so each
            // stream is disposed before the next CreateEntry.
            using var stream = zip.CreateEntry(name).Open();
            root.Save(stream);
        }
    }
}
