using Zaldedor.Tools.Common.Attributes;
using System;

namespace Zaldedor.Tools.LBC.Common
{
    /// <summary>
    /// Extension helpers that read the StringValueAttribute attached to an enum member.
    /// </summary>
    public static class EnumHelper
    {
		/// <summary>
		/// Gets the string value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
        public static string GetStringValue(this Enum value)
        {
            // Get the type.
            var type = value.GetType();

            // Get fieldinfo for this type.
            var fieldInfo = type.GetField(value.ToString());

            // Get the stringvalue attributes.
            var attribs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];

            // Return the first if there was a match.
            if (attribs.Length == 0)
            {
                // A member without the attribute yields null, not its name, so callers must handle
                // null.
                return null;
            }
            // Only the first attribute counts, and inherited attributes are not searched because
            // false is passed.
            return (attribs[0]).StringValue;
        }

		/// <summary>
		/// Gets the string values.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
        public static string GetStringValues(this Enum value)
        {
            // Get the type.
            Type type = value.GetType();
            // Get fieldinfo for this type.
            System.Reflection.FieldInfo fieldInfo = type.GetField(value.ToString());
            // Get the stringvalue attributes.
            StringValueAttribute[] attribs = fieldInfo.GetCustomAttributes(
                typeof(StringValueAttribute), false) as StringValueAttribute[];
            // Return the first if there was a match.
            if (attribs.Length == 0)
            {
                // Same result as GetStringValue: null when the member carries no
                // StringValueAttribute.
                return null;
            }
            return (attribs[0]).StringValue;
        }
    }
}
