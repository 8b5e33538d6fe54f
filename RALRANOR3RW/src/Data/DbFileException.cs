/*
 * Exception for database file problems that also carries the file name and whether the file is a
 * custom one, and keeps both across binary serialization.
 */
using System;
using System.Runtime.Serialization;

namespace RALRANOR_3RW.Data
{
    [Serializable]
    public class DbFileException : Exception
    {
        public string FileName { get; private set; }
        public bool IsCustom { get; private set; }

        /// <summary>
        /// Constructors without those arguments leave FileName null and IsCustom false.
        /// </summary>
        public DbFileException() { }
        public DbFileException(string message) : base(message) { }
        public DbFileException(string message, bool isCustom, string fileName) : base(message)
        {
            FileName = fileName;
            IsCustom = isCustom;
        }
        public DbFileException(string message, Exception inner) : base(message, inner) { }
        public DbFileException(string message, bool isCustom, string fileName, Exception inner) : base(message, inner)
        {
            FileName = fileName;
            IsCustom = isCustom;
        }
        protected DbFileException(
          SerializationInfo info,
          StreamingContext context) : base(info, context)
        {
            // Reads both values under the keys GetObjectData writes; a key renamed on one side
            // breaks deserialization on the other.
            FileName = info.GetString("FileName");
            IsCustom = info.GetBoolean("IsCustom");
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is added first so the message and inner exception are serialized along
            // with the two extra values.
            base.GetObjectData(info, context);
            info.AddValue("FileName", FileName);
            info.AddValue("IsCustom", IsCustom);
        }
    }
}
