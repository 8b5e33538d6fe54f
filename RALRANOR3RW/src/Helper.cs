using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace RALRANOR_3RW
{
    /// <summary>Helper class</summary>
    public static class Helper
    {
        /// <summary>Returns provided value as an enumerable</summary>
        /// <typeparam name="T">The type of value that is provided</typeparam>
        /// <param name="value">The value to convert into IEnumerable</param>
        /// <returns>An enumerable</returns>
        public static IEnumerable<T> GetSingleValueAsEnumerable<T>(this T value)
        {
            // Lazy iterator: the value is captured at call time but yielded only on enumeration,
            // and yielded again on every enumeration. A null value still gives one element.
            yield return value;
        }

        /// <summary>Formats the unit string by prefixing a blank space and surrounding the provided value with square brackets</summary>
        /// <param name="value">The unit string that needs to be formatted</param>
        /// <returns>The formatted unit string</returns>
        public static string FormatUnitString(string value)
        {
            // Null and empty both give an empty string, so callers can append the result without
            // checking the unit first.
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }

            // Example: "kW" becomes " [kW]".
            return " [" + value + "]";
        }

        public static void GrantFullControlToAllUsers(string fullPath)
        {
            if (fullPath == null)
                throw new ArgumentNullException(nameof(fullPath));

            var dInfo = new DirectoryInfo(fullPath);
            var dSecurity = dInfo.GetAccessControl();
            // WorldSid is the built-in Everyone group. With NoPropagateInherit the rule reaches
            // the direct child files and folders only, not deeper levels.
            var accessRule = new FileSystemAccessRule(
                new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                PropagationFlags.NoPropagateInherit, AccessControlType.Allow);
            // AddAccessRule merges with the rules already present; nothing changes on disk until
            // SetAccessControl writes the descriptor back.
            dSecurity.AddAccessRule(accessRule);
            dInfo.SetAccessControl(dSecurity);
        }
    }
}
