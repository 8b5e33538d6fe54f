/*
 * Attribute that gives a property a character-count limit; AllowMultiple lets one property carry
 * several limits.
 */
using System;

namespace RALRANOR_3RW.Model
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class CharacterLimitAttribute : Attribute
    {
        public int LimitNumber { get; set; }

        public CharacterLimitAttribute(int limitNumber)
        {
            LimitNumber = limitNumber;
        }
    }
}
