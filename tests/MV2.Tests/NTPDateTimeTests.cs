/*
 * Tests the NTPDateTime program against a local UDP server on the loopback address that stands in
 * as the time server, then checks the program's console output and the StateLog.txt it writes
 * under the Logs folder. Each test binds the server to a free port. Serve starts a background
 * thread running Answer and writes System.cfg.xml to point at that port before Unit.Run starts the
 * program, so the server is listening before the first request. The using block disposes the
 * socket when the test ends, which stops the answering thread.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace MV2.Tests
{
    public class NTPDateTimeTests
    {
        const string Logs = Unit.Firmware + "/v12/webroot/Logs";

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a freshly reset
        /// unit with a Logs folder already in place for the program's log.
        /// </summary>
        public NTPDateTimeTests()
        {
            Unit.Reset();
            Directory.CreateDirectory(Logs);
        }

        [Fact]
        public void SetsTheClockToTheTimeServersTime()
        {
            using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                int port = Serve(server, 0);

                string output = Unit.Run("NTPDateTime.exe", "");
                Assert.Contains("SetSystemTime: 2020-02-29 12:34:56", output);
                Assert.Contains("Request Succeeded", output);
                string log = File.ReadAllText(Logs + "/StateLog.txt");
                Assert.Contains("Acquiring time from 127.0.0.1:" + port, log);
                Assert.Contains("NTP time request succeeded", log);
            }
        }

        [Fact]
        public void AsksAgainWhenTheReplyHoldsNoTime()
        {
            using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                // With one empty reply first, the program must report an error and a timeout, then
                // set the clock from the second reply.
                Serve(server, 1);

                string output = Unit.Run("NTPDateTime.exe", "");
                Assert.Contains("Error obtaining the date and time", output);
                Assert.Contains("Request timed out", output);
                Assert.Contains("SetSystemTime: 2020-02-29 12:34:56", output);
                Assert.Contains("NTP time request failed", File.ReadAllText(Logs + "/StateLog.txt"));
            }
        }

        [Fact]
        public void AReplyInTheLastSecondOfTheWaitSucceeds()
        {
            using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                // Each reply waits 4500 ms, and the test expects that to still fall inside the
                // program's wait, with no timeout reported.
                Serve(server, 0, 4500);

                string output = Unit.Run("NTPDateTime.exe", "");
                Assert.Contains("Request Succeeded", output);
                Assert.DoesNotContain("Request timed out", output);
                Assert.Contains("NTP time request succeeded", File.ReadAllText(Logs + "/StateLog.txt"));
            }
        }

        // Points System.cfg.xml at 'server', which answers with 2020-02-29 12:34:56 after 'empty' replies that hold no time,
        // each reply 'delay' milliseconds after its request; returns its port
        static int Serve(UdpClient server, int empty, int delay = 0)
        {
            // Port 0 in the endpoint lets the system pick a free port, so the real port is read
            // back here for the settings and the log assertion.
            int port = ((IPEndPoint)server.Client.LocalEndPoint).Port;
            new Thread(() => Answer(server, new DateTime(2020, 2, 29, 12, 34, 56), empty, delay)) { IsBackground = true }.Start();
            Unit.Settings("<rootpath value=\"\\FFSDisk\\Firmware\\v12\"/><timesynch value=\"2\"/><timeserver value=\"127.0.0.1\"/><timeserverport value=\"" + port + "\"/>");
            return port;
        }

        // Answers each 48-byte request with the transmit time 'time', in seconds since 1900; the first 'empty' replies hold no time
        static void Answer(UdpClient server, DateTime time, int empty, int delay)
        {
            // 2020-02-29 12:34:56 is 43888 days and 45296 seconds after 1900-01-01, which is
            // 3,791,968,496 seconds: it fits a uint but not an int.
            byte[] secs = BitConverter.GetBytes((uint)(time - new DateTime(1900, 1, 1)).TotalSeconds);
            // Receive throws once the test's using block disposes the socket, and the catch
            // swallows that so the thread just ends.
            try
            {
                while (true)
                {
                    IPEndPoint client = null;
                    byte[] request = server.Receive(ref client);
                    byte[] reply = new byte[48];
                    reply[0] = 0x1C;
                    // The post-decrement counts every request, so with empty = 1 the first reply
                    // keeps a zero time and the second carries it. The bytes go in at offset 40
                    // most significant first, by reading BitConverter's little-endian bytes
                    // backwards on a little-endian host.
                    if (empty-- <= 0) for (int i = 0; i < 4; i++) reply[40 + i] = secs[3 - i];
                    Thread.Sleep(delay);
                    // Only 48-byte requests get a reply, but any request has already used up one
                    // of the empty replies above.
                    if (request.Length == 48) server.Send(reply, reply.Length, client);
                }
            }
            catch (Exception) { }
        }

        [Fact]
        public void TimeSynchronisationOff()
        {
            // With synchronisation off, the program must stop before setting the clock or writing
            // StateLog.txt.
            Unit.Settings("<rootpath value=\"\\FFSDisk\\Firmware\\v12\"/><timesynch value=\"0\"/>");
            string output = Unit.Run("NTPDateTime.exe", "");
            Assert.Contains("Timesynchronisation is turned off", output);
            Assert.Contains("Failed to resolve Time Servers.", output);
            Assert.DoesNotContain("SetSystemTime", output);
            Assert.False(File.Exists(Logs + "/StateLog.txt"));
        }
    }
}
