/*
 * Adds a ToList for string-keyed dictionaries that returns only their values, dropping the keys.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zaldedor.Tools.LBC.Common.ExtensionMethods
{
    public static class LBCExtensionMethods
    {
        public static List<T> ToList<T>(this Dictionary<string, T> dictionary)
        {
            return dictionary.Values.ToList();
        }
    }
}
