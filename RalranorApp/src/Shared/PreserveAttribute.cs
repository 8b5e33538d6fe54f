namespace Ralranor.App.Shared
{
    using System;

    /// <summary>
    /// Keeps the marked members from being removed by the linker.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class PreserveAttribute : Attribute
    {
        /// <summary>
        /// Flag to preserve the entire class or struct.
        /// </summary>
        public bool AllMembers;

        /// <summary>
        /// Flag to specify if the attribute should be conditional.
        /// </summary>
        public bool Conditional;
    }
}
