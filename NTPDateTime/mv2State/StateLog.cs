/*
 * Appends timestamped status lines to a text log under the given root; a failed write is only
 * printed to the console.
 */
using System;
using System.Text;
using System.IO;

namespace CYMENEX.mv2State
{
  static class StateLog
  {
    private const uint MAX_INITIAL_LOG_FILE_SIZE = 51200;

    private const string LOG_FOLDER = "\\webroot\\Logs";
    private const string LOG_FILE = "\\StateLog.txt";

    public static void WriteToLog(string rootPath, string Message)
    {
      if (rootPath == "")
      {
        return;
      }

      string folder = rootPath + LOG_FOLDER;
      string path = folder + LOG_FILE;

      // Write state entries to the log
      try
      {
        using (StreamWriter writer =
          new StreamWriter(path, true, Encoding.ASCII))
        {
          DateTime utc = DateTime.UtcNow;
          // Each line starts with the current UTC time, every field but the year padded to two
          // digits.
          writer.WriteLine("{0}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2} {6}",
            utc.Year, utc.Month, utc.Day, utc.Hour, utc.Minute, utc.Second, Message);

          writer.Close();
        }
      }
      catch (Exception e)
      {
        Console.WriteLine("Error writing to log: {0}", e.Message);
      }
    }
  }
}
