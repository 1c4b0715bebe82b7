/*
 * Entry point that sets the clock once. It reads the settings from the SD card if present,
 * otherwise from flash, and takes the log root from them. It hands a new UdpClient and the
 * settings path to NTPClient and waits up to 20 seconds for the endpoint lookup. If no endpoint is
 * found it exits; otherwise it starts the receive thread and sends up to four requests, waiting up
 * to 5 seconds after each and logging every outcome.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;

using CYMENEX.NTP;
using CYMENEX.mv2State;
using CYMENEX.mv2System;

namespace NTPDateTime
{
  class NTPDateTimeProgram
  {
    // Globals
    static string SYSTEM_SETTINGS_PATH = String.Empty;
    static string _rootPath = String.Empty;
    static Thread _ntpTimeThread = null;
    static Thread _ntpEndPointThread = null;
    static UdpClient _client = null;

    static void Main(string[] args)
    {
      string message;

      Console.WriteLine("Attempting to acquire system time");
      if (System.IO.Directory.Exists("\\SDCard"))
      {
        SYSTEM_SETTINGS_PATH = "\\SDCard\\Firmware\\System.cfg.xml";
      }
      else
      {
        SYSTEM_SETTINGS_PATH = "\\FFSDisk\\Firmware\\System.cfg.xml";
      }

      SystemSettings systemSettings = new SystemSettings(SYSTEM_SETTINGS_PATH);
      if (systemSettings.Open())
      {
        // An empty root path turns off every StateLog write.
        _rootPath = systemSettings.GetValue("rootpath", "");
      }
      
      _client = new UdpClient();

      // Must set the client into the static class before making asynch call(s)
      NTPClient.SetClient(_client);
      NTPClient.SetSystemPath(SYSTEM_SETTINGS_PATH);

      _ntpEndPointThread = new Thread(NTPClient.GetServerThread);
      _ntpEndPointThread.IsBackground = true;
      _ntpEndPointThread.Start();

      int timeout = 20;
      
      // With the timeout at 20 and one-second sleeps, the lookup gets roughly 20 seconds.
      while (timeout > 0 && !NTPClient.EPComplete)
      {
        --timeout;
        Thread.Sleep(1000);
      }

      // GetServerThread catches ThreadAbortException, so aborting an already finished or still
      // resolving lookup ends it quietly.
      _ntpEndPointThread.Abort();
      if (!NTPClient.GotEP)
      {
        Console.WriteLine("Failed to resolve Time Servers.");
        int waitCount = 0;
        // Waits with no limit until the aborted thread's finally block raises EPComplete.
        while (!NTPClient.EPComplete)
        {
          Thread.Sleep(1000);
          ++waitCount;
          Console.Write("\rWaiting for thread to exit, {0} seconds.", waitCount);
        }
        return;
      }

      _ntpTimeThread = new Thread(NTPClient.NTPClientThread);
      _ntpTimeThread.IsBackground = true;
      _ntpTimeThread.Start();

      // Reset before the first send so a stale flag cannot end the loop early.
      NTPClient.GotTime = false;
      for (int i = 0; i < 4 && !NTPClient.GotTime; i++)
      {
        NTPClient.ConnectAndSend();

        message = "";
        if (_rootPath.Length > 0 && NTPClient.EndPoint != null)
        {
          message = String.Format(
            "Acquiring time from {0}:{1}", 
            NTPClient.EndPoint.Address.ToString(),
            NTPClient.EndPoint.Port.ToString()
            );

          StateLog.WriteToLog(_rootPath, message);
        }

        timeout = 5;
        while (timeout > 0 && !NTPClient.GotTime)
        {
          --timeout;
          Thread.Sleep(1000);
        }

        if (!NTPClient.GotTime)
        {
          Console.WriteLine("Request timed out");
          StateLog.WriteToLog(_rootPath, "NTP time request failed");
        }
        else
        {
          Console.WriteLine("Request Succeeded");
          StateLog.WriteToLog(_rootPath, "NTP time request succeeded");
        }
      }

      _client.Close();
      _client = null;

      _ntpTimeThread.Abort();
      Thread.Sleep(3000);
    }
  }
}
