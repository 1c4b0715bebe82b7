/*
 * Runs install twice, once to request a reboot and once with a missing package, then builds
 * MemView's main form and checks the text of its labels. The labels are looked up by Name among
 * the form's top-level controls, so the form shows the shared-block values as they stand when it
 * is constructed.
 */
using System.Windows.Forms;
using Xunit;

namespace MV2.Tests
{
    public class MemViewTests
    {
        [Fact]
        public void MainFormShowsWhatInstallWrote()
        {
            Unit.Reset();
            Unit.Install("-b");
            Unit.Install("-i /tmp/mv2tests/missing.mv2");
            using (var form = new MemView.MainForm())
            {
                Control.ControlCollection labels = form.Controls;
                // The second, failed install does not clear the reboot request set by -b.
                Assert.Equal("True", labels["lblForceReboot"].Text);
                Assert.Equal("InstallActionFailed", labels["lblState"].Text);
                Assert.Equal("7", labels["lblInstallerResult"].Text);
                Assert.Equal("Cannot find package.", labels["lblInstallerFailText"].Text);
                // Nothing in this test writes the watchdog tick, so its label shows 0.
                Assert.Equal("0", labels["lblWatchdogTick"].Text);
            }
        }
    }
}
