/*
 * Reads the StringValueAttribute label placed on an enum member. It returns null when the value
 * matches no declared member or when that member has no label.
 */
using System;
using Zaldedor.Tools.Common.Attributes;
using System.Reflection;

namespace Zaldedor.Tools.Common.ExtensionMethods
{
    public static class ExtensionMethodsClass
    {
        public static string GetStringValue(this Enum value)
        {
            Type type = value.GetType();
             
            // A flags combination or undefined value has no matching field, so it has no label.
            FieldInfo fieldInfo = type.GetField(value.ToString());
            if (fieldInfo == null)
                return null;

            // Inherited attributes are not searched. A member without the attribute yields an
            // empty array, which leads to the null return below.
            StringValueAttribute[] attribs = fieldInfo.GetCustomAttributes(
                typeof(StringValueAttribute), false) as StringValueAttribute[];
            
            if (attribs.Length > 0)
            {
                return attribs[0].StringValue;
            }

            return null;
        }
    }
}
