/*
 * Attribute that stores one text label, which GetStringValue reads back for enum fields.
 */
using System;

namespace Zaldedor.Tools.Common.Attributes
{
    public class StringValueAttribute : Attribute
    {
        public String StringValue;

        public StringValueAttribute(string text)
        {
            StringValue = text;
        }
    }
}
