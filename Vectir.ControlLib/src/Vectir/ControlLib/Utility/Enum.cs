/*
 * Returns an enum value's Description attribute text, or its ToString name when none exists. A
 * value with no matching field, such as a flags combination like "A, B" or an undefined number,
 * skips the attribute lookup.
 */
using System;

namespace Vectir.ControlLib.Utility
{
    public class Enum
    {
        public static string GetEnumDescription(System.Enum value)
        {
            var fi = value.GetType().GetField(value.ToString());
            if (fi == null)
                return value.ToString();
            var attributes = (System.ComponentModel.DescriptionAttribute[])
            (fi.GetCustomAttributes(
            typeof(System.ComponentModel.DescriptionAttribute),
            false));

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            return value.ToString();
        }
    }
}
