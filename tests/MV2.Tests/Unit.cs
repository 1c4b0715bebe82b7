/*
 * Shared helpers for the tests. Reset lays out the unit's folders and clears the web server's
 * virtual roots in the registry, and Settings writes System.cfg.xml. Run starts a program under
 * mono in the Temp folder and returns its console output, while Package, Inf, Realtime and
 * MasterConfig build installer inputs. A test calls Reset first, writes its settings, then runs
 * the program. Every test uses the same fixed root paths and registry key, so the assembly
 * attribute turns off parallel test runs.
 */
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MV2.Tests
{
    // The unit's folders as the programs see them under MONO_IOMAP=all, laid anew for each test.
    static class Unit
    {
        public const string Firmware = "/FFSDisk/Firmware";
        public const string Temp = "/tmp/mv2tests";
        /// <summary>
        /// Folder of the test assembly; the programs under test and SaveRegistry.exe are taken from
        /// here.
        /// </summary>
        static readonly string Bin = System.AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// The shell wipes and recreates the folders and the link in one command, and the wait
        /// ensures Program Files exists before SaveRegistry.exe is copied into it.
        /// </summary>
        public static void Reset()
        {
            // On the unit \FFSDISK and \FFSDisk are one volume
            Process.Start("sh", "-c 'rm -rf /FFSDISK /FFSDisk /Temp /SDCard " + Temp + " && mkdir -p " + Temp + " \"/FFSDisk/Program Files\" " + Firmware
                + " && ln -s FFSDisk /FFSDISK'").WaitForExit();
            File.Copy(Path.Combine(Bin, "SaveRegistry.exe"), "/FFSDisk/Program Files/SaveRegistry.exe");
            // Passing false makes a missing key no error, so Reset also works on a registry that
            // never had it.
            Registry.LocalMachine.DeleteSubKeyTree("Comm\\HTTPD\\VROOTS", false);
        }

        public static string Run(string exe, string args)
        {
            // Arguments are appended as given, so callers must quote any argument that holds
            // spaces.
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Temp
            };
            using (Process p = Process.Start(info))
            {
                // Reading all output before waiting keeps a full output pipe from blocking the
                // child while the test waits for it to exit.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        public static string Install(string args) { return Run("Install.exe", args); }

        // Writes System.cfg.xml from its lines
        public static void Settings(string lines)
        {
            File.WriteAllText(Firmware + "/System.cfg.xml", "<?xml version=\"1.0\"?><settings>" + lines + "</settings>");
        }

        public static string Setting(string name)
        {
            var doc = System.Xml.Linq.XDocument.Load(Firmware + "/System.cfg.xml");
            var element = doc.Root.Element(name);
            // Returns null when the setting is absent; an element that is present is expected to
            // carry a value attribute.
            return element == null ? null : element.Attribute("value").Value;
        }

        // \Temp\MV2Installer.log: state, result code, description, extra info
        public static string[] InstallerLog() { return File.ReadAllLines("/Temp/MV2Installer.log"); }

        public static string Package(string name, string inf, params string[] files)
        {
            string path = Path.Combine(Temp, name);
            // Deleting first lets Create mode start a fresh archive when a test reuses a package
            // name.
            File.Delete(path);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // A null inf builds a package without package.inf.
                if (inf != null) Write(zip, "package.inf", inf);
                // A name ending in a slash becomes an empty folder entry. Any other file holds its
                // own name as its text, so "Program Files/rt.txt" contains that path.
                foreach (string file in files)
                    if (file.EndsWith("/")) zip.CreateEntry(file);
                    else Write(zip, file, file);
            }
            return path;
        }

        static void Write(ZipArchive zip, string name, string text)
        {
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), Encoding.ASCII)) writer.Write(text);
        }

        public static string Inf(string type, int version, string more = "")
        {
            return "<package><type value=\"" + type + "\"/><version value=\"" + version + "\"/><builddate value=\"2009-06-30\"/>" + more + "</package>";
        }

        public static string Realtime(string name, int version, int minInstaller = 3)
        {
            // Builds a REALTIME package with a program file, a user template and an empty Logs
            // folder; minInstaller is written as minversion.
            return Package(name, Inf("REALTIME", version, "<description value=\"v\"/><minversion value=\"" + minInstaller + "\"/>"),
                "Program Files/rt.txt", "webroot/Config/userTemplate.xml", "webroot/Logs/");
        }

        public static string MasterConfig()
        {
            string path = Path.Combine(Temp, "masterConfig.xml");
            // usercfg names the userTemplate.xml that Realtime packages carry under
            // webroot/Config.
            File.WriteAllText(path, "<masterconfig><usercfg value=\"userTemplate.xml\"/></masterconfig>");
            return path;
        }
    }
}
