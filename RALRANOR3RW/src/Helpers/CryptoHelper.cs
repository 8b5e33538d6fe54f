// The shipped catalogues are encrypted, and their cipher and key are not part of this code. This
// helper reads and writes the XML files as they are.
using System.IO;
using System.Xml.Linq;

namespace RALRANOR_3RW.Helpers
{
    /// <summary>
    /// Reads and writes the catalogue and user data files (plain XML here).
    /// </summary>
    public static class CryptoHelper
    {
        /// <summary>
        /// Loads the XML file. isCustom tells the user's own files (true) from the shipped
        /// catalogues (false); both are read the same way here. FileShare.ReadWrite lets the file
        /// be read while a repository keeps it open.
        /// </summary>
        public static XDocument DecryptXmlFile(string path, bool isCustom)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return XDocument.Load(stream);
            }
        }

        /// <summary>
        /// Saves the document, creating or overwriting the file.
        /// </summary>
        public static void EncryptXmlFile(XDocument document, string path)
        {
            document.Save(path);
        }
    }
}
