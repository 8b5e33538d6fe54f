using System;

namespace RALRANOR_3RW.Model
{
    /// <summary>
    /// Provides an attribute for specifying a description id for a model property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class LocalizationAttribute : Attribute
    {
        /// <summary>
        /// Gets a resource id for the description
        /// </summary>
        public string DescriptionId { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizationAttribute"/> class.
        /// </summary>
        public LocalizationAttribute(string descriptionId)
        {
            // This is only a resource key, resolved elsewhere. The attribute allows several per
            // property.
            this.DescriptionId = descriptionId;
        }
    }
}
