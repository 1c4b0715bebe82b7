/*
 * Sets the device clock over NTP. One thread resolves a server endpoint from the settings file or
 * the public pool. Another receives replies on a shared UdpClient and writes the decoded time
 * through the native SetSystemTime. All state is static and exchanged through flags: SetClient and
 * SetSystemPath must come first, GetServerThread fills the endpoint and raises EPComplete,
 * ConnectAndSend sends requests to it, and NTPClientThread raises GotTime once a plausible reply
 * is applied.
 */
using System;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;
using CYMENEX.mv2System;

namespace CYMENEX.NTP
{
  class NTPClient
  {
    #region Member Vars
    /// <summary>
    /// Set by NTPClientThread after a reply has been applied; callers reset it before sending and
    /// poll it to stop retrying.
    /// </summary>
    static bool _gotTime = false;
    static bool _gotEP = false;
    /// <summary>
    /// Raised in GetServerThread's finally block, so it marks the end of the lookup whether it
    /// succeeded, returned null or was aborted.
    /// </summary>
    static bool _epComplete = false;

    /// <summary>
    /// Shared by ConnectAndSend for sending and NTPClientThread for receiving, so it must be set
    /// before either runs.
    /// </summary>
    static UdpClient _client = null;

    static IPEndPoint _endpoint = null;
    static string _systemSettings = "";
    #endregion

    #region System Import
    /// <summary>
    /// Mirrors the Win32 SYSTEMTIME layout; the field order and sequential layout must stay as they
    /// are for the native call to read it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SystemTime
    {
      public ushort Year;
      public ushort Month;
      public ushort DayOfWeek;
      public ushort Day;
      public ushort Hour;
      public ushort Minute;
      public ushort Second;
      public ushort Millisecond;
    };

    [DllImport("coredll.dll", EntryPoint = "SetSystemTime", SetLastError = true)]
    public extern static bool WinCESetSystemTime(ref SystemTime st);
    #endregion

    #region Operations
    public static bool GotTime
    {
      get
      {
        return _gotTime;
      }
      set
      {
        _gotTime = value;
      }
    }

    public static bool GotEP
    {
      get
      {
        return _gotEP;
      }
      set
      {
        _gotEP = value;
      }
    }

    public static bool EPComplete
    {
      get
      {
        return _epComplete;
      }
      set
      {
        _epComplete = value;
      }
    }

    public static IPEndPoint EndPoint
    {
      get
      {
        return _endpoint;
      }
      set
      {
        _endpoint = value;
      }
    }


    public static void SetClient(UdpClient setTo)
    {
      _client = setTo;
    }

    public static void SetSystemPath(string strPath)
    {
      _systemSettings = strPath;
    }

    public static void ConnectAndSend()
    {
      // A 48-byte NTP request with only the first header byte set: 0x1B encodes leap indicator 0,
      // version 3 and client mode 3.
      Byte[] ntpRequest = new Byte[48];
      ntpRequest[0] = 0x1B;

      // Does nothing if the client or endpoint is unset, so a call before a successful lookup
      // sends nothing.
      if (_client != null)
      {
        if (_endpoint != null)
        {
          _client.Connect(_endpoint);
          _client.Send(ntpRequest, ntpRequest.Length);
        }
      }
    }

    public static void GetServerThread()
    {
      try
      {
        // Cleared first so a caller polling EPComplete waits for this lookup and not a previous
        // one.
        _epComplete = false;
        _endpoint = GetNTPServer();
        if (_endpoint == null)
        {
          return;
        }

        _gotEP = true;
      }
      catch (ThreadAbortException)
      {
      }
      finally
      {
        _epComplete = true;
      }
    }

    /// <summary>
    /// Runs until aborted, blocking on Receive for each reply; a failed receive or parse sleeps one
    /// second and then reports an error for that pass.
    /// </summary>
    public static void NTPClientThread()
    {
      try
      {
        while (true)
        {
          // NTP epoch; it stays at this value if the receive or parse below throws.
          DateTime dt = new DateTime(1900, 1, 1);

          try
          {
            IPEndPoint ep = null;
            byte[] serverReply = _client.Receive(ref ep);
            byte[] serverReplyTime = new byte[4];
            // Bytes 40 to 43 hold the transmit timestamp's seconds in big-endian order; they are
            // reversed so BitConverter yields the right value on a little-endian host. The
            // fraction in bytes 44 to 47 is ignored, so Millisecond is always 0.
            serverReplyTime[0] = serverReply[43];
            serverReplyTime[1] = serverReply[42];
            serverReplyTime[2] = serverReply[41];
            serverReplyTime[3] = serverReply[40];
            uint secs = BitConverter.ToUInt32(serverReplyTime, 0);
            // For example, 86400 seconds moves the epoch forward by exactly one day.
            dt = dt.AddSeconds(secs);

            Console.WriteLine(
              "  {0} {1}",
              dt.ToLongDateString(),
              dt.ToLongTimeString());
          }
          catch (Exception)
          {
            Thread.Sleep(1000);
          }

          // Any year before 2008 counts as failure, which covers the untouched epoch left by a
          // failed receive.
          if (dt.Year < 2008)
          {
            Console.WriteLine("Error obtaining the date and time");
          }
          else
          {
            int err;
            SystemTime systemTime = new SystemTime();

            systemTime.Year = (ushort)dt.Year;
            systemTime.Month = (ushort)dt.Month;
            systemTime.Day = (ushort)dt.Day;
            systemTime.Hour = (ushort)dt.Hour;
            systemTime.Minute = (ushort)dt.Minute;
            systemTime.Second = (ushort)dt.Second;
            systemTime.DayOfWeek = (ushort)dt.DayOfWeek;
            systemTime.Millisecond = (ushort)dt.Millisecond;

            Console.WriteLine("Attempting to set system time");
            bool res = WinCESetSystemTime(ref systemTime);

            // A failed call is only printed; GotTime is still set below, so the caller stops
            // retrying either way.
            if (res == false)
            {
              err = Marshal.GetLastWin32Error();
              string report = String.Format("SetSystemTime failed: {0:X8}", err);
              Console.WriteLine(report);
            }

            _gotTime = true;
          }
        }
      }
      catch (ThreadAbortException)
      {
      }
    }

    #endregion

    #region GetNTPServer
    enum NTPMode
    {
      NONE = 0,
      INTERNET = 1,
      LOCAL = 2
    } ;

    static NTPMode GetNTPMode(ref IPAddress localServerIP, ref int IPPort)
    {
      NTPMode mode = NTPMode.INTERNET;

      SystemSettings sysSet = new SystemSettings(_systemSettings);
      if (sysSet.Open())
      {
        uint timesynch = Convert.ToUInt32(sysSet.GetValue("timesynch", "1"));
        if (timesynch == (uint)NTPMode.LOCAL)
        {
          localServerIP = IPAddress.Parse(sysSet.GetValue("timeserver", "0.0.0.0"));
          IPPort = Convert.ToInt32(sysSet.GetValue("timeserverport", "10123"));
          if (localServerIP.ToString().CompareTo("0.0.0.0") == 0)
          {
            timesynch = (uint)NTPMode.NONE;
          }
        }
        if (timesynch > (uint)NTPMode.LOCAL)
        {
          timesynch = (uint)NTPMode.NONE;
        }
        mode = (NTPMode)timesynch;
      }

      return mode;
    }

    /// <summary>
    /// Returns null when the mode is off, DNS yields no address or resolving throws.
    /// </summary>
    static IPEndPoint GetNTPServer()
    {
      // The default port applies only to local mode; internet servers switch to the standard NTP
      // port 123.
      int IPPort = 10123;
      IPAddress ipAddress = null;
      bool result = true;

      // Find out the mode, default to the Internet,
      NTPMode mode = GetNTPMode(ref ipAddress, ref IPPort);

      try
      {
        switch (mode)
        {
          default:
            break;

          case NTPMode.NONE:
            Console.WriteLine("\rTimesynchronisation is turned off");
            result = false;
            break;

          case NTPMode.INTERNET:
            Thread.Sleep(2000);
            IPAddress[] addresslist = Dns.GetHostEntry("pool.ntp.org").AddressList;
            if (addresslist.Length == 0)
            {
              Console.WriteLine("\rCould not resolve an internet time server address");
              result = false;
            }
            else
            {
              //use the first IP address in the list
              ipAddress = addresslist[0];
              IPPort = 123;
            }
            break;

          // Keeps the address and port already filled in by GetNTPMode.
          case NTPMode.LOCAL:
            break;
        }
      }
      catch (Exception)
      {
        result = false;
      }

      if (result == false)
      {
        return null;
      }

      Console.WriteLine("\rAcquiring time from {0}:{1}", ipAddress, IPPort);

      return new IPEndPoint(ipAddress, IPPort);
    }
    #endregion
  }
}
