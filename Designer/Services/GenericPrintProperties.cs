#region

using System;
using System.Text;

#endregion

namespace Designer.Services
{
  public static class GenericPrintProperties
  {
    /// <summary>
    /// Builds a header line, a rule and one entry per public property of the runtime type; a null
    /// value throws on GetType before anything is built.
    /// </summary>
    public static void PrintProperties(Object value)
    {
      var valueType = value.GetType();

      var sb = new StringBuilder();
      sb.AppendLine(valueType.FullName);
      sb.AppendLine("============");

      foreach (var propertyInfo in valueType.GetProperties())
      {
        // An indexer has no single value, so its signature stands in for one.
        sb.AppendFormat("Property {0}:\tValue: {1}", propertyInfo.Name,
          propertyInfo.GetIndexParameters().Length == 0 ? propertyInfo.GetValue(value, null) : propertyInfo.ToString());
      }
    }
  }
}
