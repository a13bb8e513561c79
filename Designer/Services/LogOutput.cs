/*
 * Appends timestamped lines to a log file under the user's personal folder; the static constructor
 * creates the folder and fixes the path once, before the first Log call.
 */
using System;
using System.IO;

namespace Designer.Services
{
  public static class LogOutput
  {
    private const string FileName = "DesignerOutput.txt";
    private static readonly string OutputFile;

    static LogOutput()
    {
      var systemPath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Zaldedor", "ITS", "Designer", "Logs");
      if (!Directory.Exists(systemPath))
      {
        Directory.CreateDirectory(systemPath);
      }

      OutputFile = Path.Combine(systemPath, FileName);
    }

    public static void Log(string output)
    {
      // Passing true appends instead of overwriting, and disposing the writer closes the file
      // after each entry.
      using (var writer = new StreamWriter(OutputFile, true))
      {
        // The "HH" pattern is a 24-hour clock, so 01:05 and 13:05 stay apart.
        writer.WriteLine(
          "{0}:\t{1}", 
          DateTime.Now.ToString("yy-MM-dd HH:mm:ss"), 
          output);
      }
    }
  }
}
