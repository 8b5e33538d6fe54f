// Stands for Mono.Android's Java.Lang.Object, Java.Lang.JavaSystem, Java.IO.File and
// Java.Interop.ExportAttribute, only the members the app calls.
using Android.StandIn;

namespace Java.Lang
{
    /// <summary>
    /// The base of objects handed to Android (JavaScript interfaces, system services).
    /// </summary>
    public class Object
    {
    }

    /// <summary>
    /// java.lang.System.
    /// </summary>
    public static class JavaSystem
    {
        /// <summary>
        /// Ends the whole process, as on Android, after printing "android: exit STATUS".
        /// </summary>
        public static void Exit(int status)
        {
            Device.Print("exit " + status);
            Device.Output.Flush();
            Device.Exit(status);
        }
    }
}

namespace Java.IO
{
    /// <summary>
    /// java.io.File: a path on the device.
    /// </summary>
    public class File
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}

namespace Java.Interop
{
    /// <summary>
    /// Gives a method the Java name under which Android calls it; the host calls the page's
    /// messages through the method exported as "call".
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
