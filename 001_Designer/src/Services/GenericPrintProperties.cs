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
        sb.AppendFormat("Property {0}:\tValue: {1}", propertyInfo.Name, propertyInfo.ToString());
      }
    }
  }
}
