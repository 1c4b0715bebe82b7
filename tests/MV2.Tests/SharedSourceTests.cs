/*
 * Checks that StateMap.SetState, while the unit is in its last in-use state, refuses both
 * install-launching states and leaves the state unchanged. It still accepts an unzipping step, and
 * once the state is back to Idle an install can launch.
 */
using CYMENEX.mv2State;
using Xunit;

namespace MV2.Tests
{
    public class SharedSourceTests
    {
        [Fact]
        public void StateMapRefusesOnlyAnInstallWhileTheUnitIsInUse()
        {
            Unit.Reset();
            Assert.True(StateMap.SetState("Test", "", StateMapStates.LastInUseState));
            Assert.False(StateMap.SetState("Test", "", StateMapStates.LaunchingInstallRealtime));
            Assert.False(StateMap.SetState("Test", "", StateMapStates.InstallActionStarting));
            Assert.Equal(StateMapStates.LastInUseState, StateMap.GetState());
            Assert.True(StateMap.SetState("Test", "", StateMapStates.InstallActionUnzipping));
            Assert.True(StateMap.SetState("Test", "", StateMapStates.Idle));
            Assert.True(StateMap.SetState("Test", "", StateMapStates.LaunchingInstallRealtime));
        }
    }
}
