/*
 * Runs the install program against a simulated unit through the Unit helper and checks what it
 * leaves behind. The checks cover the installer log fields, settings read back from
 * System.cfg.xml, files under the firmware folders, the HTTP root in the registry, and values in
 * MV2SharedData. In these tests the first log field is 225 where the action succeeds and 224 where
 * it fails, followed by a result code, its text and extra info. The constructor resets the unit,
 * and xUnit builds a new instance for each test, so every test starts from a fresh unit.
 */
using System.IO;
using System.Linq;
using CYMENEX.mv2State;
using Microsoft.Win32;
using Xunit;

namespace MV2.Tests
{
    public class InstallTests
    {
        /// <summary>
        /// The folders that realtime packages of versions 12 and 13 install into, named from
        /// version and build date.
        /// </summary>
        const string V12 = Unit.Firmware + "/v12_2009_06_30";
        const string V13 = Unit.Firmware + "/v13_2009_06_30";

        public InstallTests() { Unit.Reset(); }

        static string Installer5()
        {
            // Installer package version 5 holding one file; the first test shows it lands under
            // /FFSDisk/Program Files and sets installerversion.
            return Unit.Package("inst5.mv2", Unit.Inf("INSTALLER", 5), "Program Files/new.txt");
        }

        static void InstallRealtime(int version)
        {
            Unit.Install("-i " + Installer5());
            // A realtime install needs an installer first; on a unit without a realtime version,
            // -r also takes a master config and the name of the user template.
            Unit.Install("-r " + Unit.Realtime("rt" + version + ".mv2", version) + " " + Unit.MasterConfig() + " userTemplate.xml");
        }

        static string State()
        {
            // -s with no value writes the current state to /Temp/MV2State.log, which is read back
            // as text.
            Unit.Install("-s");
            return File.ReadAllText("/Temp/MV2State.log").Trim();
        }

        [Fact]
        public void NoArgumentsShowsUsageAndLogsFailure()
        {
            Assert.Contains("install -i <mv2_path>", Unit.Install(""));
            // Failure with result code 0 and empty texts.
            Assert.Equal(new[] { "224", "0", "", "" }, Unit.InstallerLog());
        }

        [Fact]
        public void StateSwitchSetsAndReportsTheState()
        {
            Unit.Install("-s 64");
            Assert.Equal("64", State());
        }

        [Fact]
        public void RebootSwitchRegistersAReboot()
        {
            Unit.Install("-b");
            string description, extraInfo;
            Assert.True(MV2SharedData.ForceReboot);
            // The test process reads the same shared-block file the install program wrote, so the
            // result and the reboot flag are visible here.
            Assert.Equal(3, MV2SharedData.GetInstallerResult(out description, out extraInfo));
            Assert.Equal("Request to register a request for a reboot succeeded.", description);
        }

        [Fact]
        public void InstallerPackageInstallsAndAnOlderOneIsRefused()
        {
            Unit.Install("-i " + Installer5());
            Assert.Equal(new[] { "225", "0", "", "" }, Unit.InstallerLog());
            Assert.Equal("v5_2009_06_30", Unit.Setting("installerversion"));
            Assert.True(File.Exists("/FFSDisk/Program Files/new.txt"));

            Unit.Install("-i " + Unit.Package("inst4.mv2", Unit.Inf("INSTALLER", 4), "Program Files/old.txt"));
            // An older installer is refused with code 12, and the registered installer version
            // stays at 5.
            Assert.Equal(new[] { "224", "12", "The installer package is older than the existing installer.", "" }, Unit.InstallerLog());
            Assert.Equal("v5_2009_06_30", Unit.Setting("installerversion"));

            // Settings that cannot be saved
            File.Delete(Unit.Firmware + "/System.cfg.xml");
            Directory.CreateDirectory(Unit.Firmware + "/System.cfg.xml");
            Unit.Install("-i " + Unit.Package("inst6.mv2", Unit.Inf("INSTALLER", 6), "Program Files/new.txt"));
            Assert.Equal(new[] { "224", "17", "Failed to register the new installer package.", "" }, Unit.InstallerLog());
        }

        [Fact]
        public void RealtimePackageInstallsOnANewUnit()
        {
            InstallRealtime(12);
            Assert.Equal(new[] { "225", "0", "", "" }, Unit.InstallerLog());
            Assert.Equal("\\FFSDisk\\Firmware\\v12_2009_06_30", Unit.Setting("rootpath"));
            Assert.Equal("v12_2009_06_30", Unit.Setting("packageversion"));
            Assert.True(File.Exists(V12 + "/Program Files/rt.txt"));
            // The master config is copied unchanged, and Config.xml takes the content of the user
            // template named on the command line.
            Assert.Equal(File.ReadAllText(Unit.MasterConfig()), File.ReadAllText(V12 + "/webroot/Config/masterConfig.xml"));
            Assert.Equal("webroot/Config/userTemplate.xml", File.ReadAllText(V12 + "/webroot/Config/Config.xml"));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Comm\\HTTPD\\VROOTS\\/"))
                Assert.Equal("\\FFSDisk\\Firmware\\v12_2009_06_30\\webroot", key.GetValue(""));
        }

        [Fact]
        public void RealtimePackageInstallsOverOneAlreadyThere()
        {
            InstallRealtime(12);
            File.WriteAllText(V12 + "/webroot/Config/Config.xml", "user settings");
            string rt12 = Unit.Realtime("rt12.mv2", 12);

            Unit.Install("-r " + rt12);
            // Installing the same version again with -r is refused with code 14.
            Assert.Equal(new[] { "224", "14", "The package is already installed in the control unit.", "" }, Unit.InstallerLog());

            // -ro installs over it anyway, staging the copy in a __delayed_install folder beside
            // the version, which keeps the existing Config.xml.
            Unit.Install("-ro " + rt12);
            Assert.Equal("225", Unit.InstallerLog()[0]);
            Assert.True(File.Exists(V12 + "__delayed_install/webroot/Config/Config.xml"));

            Unit.Install("-r " + Unit.Realtime("rt13.mv2", 13));
            Assert.Equal("225", Unit.InstallerLog()[0]);
            Assert.Equal("v13_2009_06_30", Unit.Setting("packageversion"));
            // Moving up to 13 carries the user's Config.xml over from 12 and records the result in
            // 12's state log.
            Assert.Equal("user settings", File.ReadAllText(V13 + "/webroot/Config/Config.xml"));
            Assert.Contains("Installer: InstallActionSucceeded", File.ReadAllText(V12 + "/webroot/Logs/StateLog.txt"));
        }

        [Fact]
        public void AutoInstallTakesInstallerHelpAndRealtimePackages()
        {
            InstallRealtime(12);
            // -a picks the action from the package's type, so installer, help and realtime
            // packages all go through one switch.
            Unit.Install("-a " + Unit.Package("inst6.mv2", Unit.Inf("INSTALLER", 6), "Program Files/new.txt"));
            Assert.Equal("v6_2009_06_30", Unit.Setting("installerversion"));

            Unit.Install("-a " + Unit.Package("help2.mv2", Unit.Inf("HELP", 2), "HelpContents.htm"));
            Assert.Equal("v2_2009_06_30", Unit.Setting("helpversion"));
            // Help files go into the help pages of the installed realtime version, and a help
            // install does not request a reboot.
            Assert.True(File.Exists(V12 + "/webroot/pages/help/HelpContents.htm"));
            Assert.False(MV2SharedData.ForceReboot);

            // The realtime auto-install with o does request a reboot and leaves state 128.
            Unit.Install("-ao " + Unit.Realtime("rt13.mv2", 13));
            Assert.Equal("v13_2009_06_30", Unit.Setting("packageversion"));
            Assert.True(MV2SharedData.ForceReboot);
            Assert.Equal("128", State());
        }

        [Fact]
        public void RevertReturnsToAVersionStillOnTheUnit()
        {
            InstallRealtime(12);
            Unit.Install("-r " + Unit.Realtime("rt13.mv2", 13));
            Assert.Equal("v13_2009_06_30", Unit.Setting("packageversion"));

            // -v switches back to a version folder still on the unit, updating both rootpath and
            // the HTTP root.
            Unit.Install("-v v12_2009_06_30");
            Assert.Equal("225", Unit.InstallerLog()[0]);
            Assert.Equal("\\FFSDisk\\Firmware\\v12_2009_06_30", Unit.Setting("rootpath"));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Comm\\HTTPD\\VROOTS\\/"))
                Assert.Equal("\\FFSDisk\\Firmware\\v12_2009_06_30\\webroot", key.GetValue(""));

            // Version 11 was never installed, so the revert fails with code 4.
            Unit.Install("-v v11_2009_06_30");
            Assert.Equal(new[] { "224", "4", "Failed to register the downgrade package.", "" }, Unit.InstallerLog());
        }

        [Fact]
        public void RevertOnTheSDCardWithoutItsTempFolder()
        {
            // With /SDCard present, the unit keeps its settings under /SDCard/Firmware, as the
            // final assertion reads them there.
            Directory.CreateDirectory("/SDCard");
            InstallRealtime(12);
            Unit.Install("-r " + Unit.Realtime("rt13.mv2", 13));
            // Deleting the card's Temp folder checks that the revert succeeds without it.
            Directory.Delete("/SDCard/Temp", true);

            Unit.Install("-v v12_2009_06_30");
            Assert.Equal(new[] { "225", "0", "", "" }, Unit.InstallerLog());
            Assert.Contains("<packageversion value=\"v12_2009_06_30\" />", File.ReadAllText("/SDCard/Firmware/System.cfg.xml"));
        }

        [Fact]
        public void UpgradeToolThatCannotStartFailsTheInstall()
        {
            InstallRealtime(12);
            Unit.Install("-r " + Unit.Package("rt13.mv2", Unit.Inf("REALTIME", 13, "<description value=\"v\"/><minversion value=\"3\"/>"),
                "Program Files/Upgrade.exe", "webroot/Config/userTemplate.xml", "webroot/Logs/"));
            // A package holding an Upgrade.exe that cannot run fails with code 32; only the first
            // three fields are compared because the extra info is not fixed.
            Assert.Equal(new[] { "224", "32", "Failed to run upgrade.exe." }, Unit.InstallerLog().Take(3));

            Unit.Install("-i " + Unit.Package("inst6.mv2", Unit.Inf("INSTALLER", 6), "Program Files/Upgrade.exe"));
            Assert.Equal(new[] { "224", "32", "Failed to run upgrade.exe." }, Unit.InstallerLog().Take(3));
            // The failed installer package leaves the registered installer at version 5.
            Assert.Equal("v5_2009_06_30", Unit.Setting("installerversion"));
        }

        [Fact]
        public void ReconfigureReplacesTheConfigurationOfTheInstalledVersion()
        {
            InstallRealtime(12);
            File.WriteAllText(V12 + "/webroot/Config/Config.xml", "user settings");
            string master = Path.Combine(Unit.Temp, "newMaster.xml");
            File.WriteAllText(master, "<masterconfig><usercfg value=\"userTemplate.xml\"/><new/></masterconfig>");

            // -c replaces the master config of the installed version and rebuilds Config.xml from
            // the template, dropping the user's settings.
            Unit.Install("-c " + master + " userTemplate.xml");
            Assert.Equal("225", Unit.InstallerLog()[0]);
            Assert.Equal(File.ReadAllText(master), File.ReadAllText(V12 + "/webroot/Config/masterConfig.xml"));
            Assert.Equal("webroot/Config/userTemplate.xml", File.ReadAllText(V12 + "/webroot/Config/Config.xml"));
        }

        [Fact]
        public void DowngradeTakesTheUserTemplateNamedInTheCurrentMasterConfig()
        {
            InstallRealtime(13);
            File.WriteAllText(V13 + "/webroot/Config/Config.xml", "user settings");
            // Installing 12 over 13 gives no master config on the command line; unlike the upgrade
            // at 556, Config.xml is rebuilt from the user template rather than kept.
            Unit.Install("-r " + Unit.Realtime("rt12.mv2", 12));
            Assert.Equal("225", Unit.InstallerLog()[0]);
            Assert.Equal("webroot/Config/userTemplate.xml", File.ReadAllText(V12 + "/webroot/Config/Config.xml"));
        }

        [Fact]
        public void MissingPackageIsReported()
        {
            Unit.Install("-i /tmp/mv2tests/missing.mv2");
            // A path that does not exist gives code 7.
            Assert.Equal(new[] { "224", "7", "Cannot find package.", "" }, Unit.InstallerLog());
        }

        [Fact]
        public void PackageWithoutPackageInfIsReported()
        {
            Unit.Install("-i " + Unit.Package("noinf.mv2", null, "Program Files/new.txt"));
            // Without package.inf the result is code 8; the texts are not compared.
            Assert.Equal(new[] { "224", "8" }, new[] { Unit.InstallerLog()[0], Unit.InstallerLog()[1] });
        }

        [Fact]
        public void PackageOfTheWrongTypeIsRefused()
        {
            Unit.Install("-i " + Unit.Realtime("rt12.mv2", 12));
            // A realtime package given to -i is refused with code 11, and none of its files are
            // copied.
            Assert.Equal(new[] { "224", "11", "The package is not the correct type.", "" }, Unit.InstallerLog());
            Assert.False(File.Exists("/FFSDisk/Program Files/rt.txt"));
        }

        [Fact]
        public void BusyUnitRefusesAnInstall()
        {
            // State 96 makes the unit busy, so the next install is refused before it touches any
            // file.
            Unit.Install("-s 96");
            string output = Unit.Install("-i " + Installer5());
            Assert.Contains("The control unit is busy and the action cannot be started.", output);
            Assert.False(File.Exists("/FFSDisk/Program Files/new.txt"));
            // After the refusal the state reads 224.
            Assert.Equal("224", State());
        }

        [Fact]
        public void NewRealtimeInstallNeedsAMasterConfig()
        {
            Unit.Install("-i " + Installer5());
            Unit.Install("-r " + Unit.Realtime("rt12.mv2", 12));
            // A new realtime install without a master config fails with code 18 and creates no
            // version folder.
            Assert.Equal(new[] { "224", "18", "No master configuration file was specified.", "" }, Unit.InstallerLog());
            Assert.False(Directory.Exists(V12));
        }

        [Fact]
        public void PackageInfoIsCheckedBeforeAnInstall()
        {
            // Text that is not XML gives code 9 with a non-empty message in the extra-info field.
            Unit.Install("-i " + Unit.Package("bad.mv2", "not xml", "Program Files/new.txt"));
            Assert.Equal("9", Unit.InstallerLog()[1]);
            Assert.NotEqual("", Unit.InstallerLog()[3]);

            // An INSTALLER description without a build date gives code 10.
            Unit.Install("-i " + Unit.Package("nodate.mv2", "<package><type value=\"INSTALLER\"/><version value=\"5\"/></package>"));
            Assert.Equal("10", Unit.InstallerLog()[1]);

            Unit.Install("-i " + Installer5());
            // The third argument to Unit.Realtime makes the package fail with code 13.
            Unit.Install("-r " + Unit.Realtime("rt12.mv2", 12, 6) + " " + Unit.MasterConfig() + " userTemplate.xml");
            Assert.Equal("13", Unit.InstallerLog()[1]);
        }

        [Fact]
        public void HelpIsNeitherDowngradedNorAppliedOverAGap()
        {
            InstallRealtime(12);
            // Help 3 becomes the installed help.
            Unit.Install("-a " + Unit.Package("help3.mv2", Unit.Inf("HELP", 3), "HelpContents.htm"));
            string description, extraInfo;
            Unit.Install("-a " + Unit.Package("help2.mv2", Unit.Inf("HELP", 2), "old.htm"));
            // Help 2 is older than 3 and is refused with result 30.
            Assert.Equal(30, MV2SharedData.GetInstallerResult(out description, out extraInfo));
            Unit.Install("-a " + Unit.Package("help9.mv2", Unit.Inf("HELP", 9, "<minversion value=\"5\"/>"), "gap.htm"));
            // Help 9 asks for at least version 5 while 3 is installed, so it is refused with
            // result 31.
            Assert.Equal(31, MV2SharedData.GetInstallerResult(out description, out extraInfo));
            // Neither refusal changed the help version or copied its file.
            Assert.Equal("v3_2009_06_30", Unit.Setting("helpversion"));
            Assert.False(File.Exists(V12 + "/webroot/pages/help/old.htm"));
            Assert.False(File.Exists(V12 + "/webroot/pages/help/gap.htm"));
        }
    }
}
