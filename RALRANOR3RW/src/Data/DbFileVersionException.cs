/*
 * Exception for a database file version this application cannot handle, optionally carrying the
 * minimum application version that file requires, and keeping it across binary serialization.
 */
using System;
using System.Runtime.Serialization;

namespace RALRANOR_3RW.Data
{
    [Serializable]
    public class DbFileVersionException : Exception
    {
        /// <summary>
        /// A public readonly field set only by constructors; it stays null unless a constructor
        /// taking it is used.
        /// </summary>
        public readonly string MinimumRequiredApplicationVersion;

        public DbFileVersionException() { }
        public DbFileVersionException(string message) : base(message) { }
        public DbFileVersionException(string message, string minRequiredApplicationVersion) : base(message)
        {
            MinimumRequiredApplicationVersion = minRequiredApplicationVersion;
        }
        public DbFileVersionException(string message, Exception inner) : base(message, inner) { }
        public DbFileVersionException(string message, string minRequiredApplicationVersion, Exception inner) : base(message, inner)
        {
            MinimumRequiredApplicationVersion = minRequiredApplicationVersion;
        }
        protected DbFileVersionException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
            // Uses the same key as GetObjectData; the two must match for the value to come back
            // after deserialization.
            MinimumRequiredApplicationVersion = info.GetString("MinimumRequiredApplicationVersion");
        }

        public override  void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data first so the message and inner exception are serialized along with the
            // version.
            base.GetObjectData(info, context);
            info.AddValue("MinimumRequiredApplicationVersion", MinimumRequiredApplicationVersion);
        }
    }
}
