/*
 * Unit states are byte-sized codes grouped into numeric bands; StateMap writes them to
 * MV2SharedData and logs each accepted change. GetState reads that shared value back, so callers
 * see the last state SetState accepted.
 */
namespace CYMENEX.mv2State{
	public enum StateMapStates 
	{
		Dormant = 0,
		StartingUp = 5,
		LogInitialised = 16,
		FinalizingInstall = 24,
		LaunchingRealTime = 32,
		Idle = 64,
		InUse = 96,
		InstallActionReset = 128,
		InstallActionPause = 129,
		LaunchingInstallInstaller = 160,
		LaunchingInstallDowngrade = 162,
		LaunchingInstallRealtime = 164,
		LaunchingInstallAutoPackage = 166,
		LaunchingInstallReconfigure = 168,
		LaunchingSaveRegistry = 170,
		InstallActionStarting = 192,
		InstallActionVerifyingPackage = 196,
		InstallActionUnzipping = 198,
		InstallActionFinishing = 200,
		InstallActionFailed = 224,
		InstallActionSucceeded = 225,
		DownloadingORKDriver = 240,
		ErasingORKFlash = 242,
		ProgrammingORKFlash = 244,
		VerifyingORKFlash = 246,
		RestartingORKDriver = 248,
		RebootInProgress = 255,
		/// <summary>
		/// First and Last members reuse real values to mark bands: startup 0–63, idle 64–95, in use
		/// 96–127, launch 160–191, install action 192–239, ORK 240–252. Reset, Pause and
		/// RebootInProgress fall outside every band.
		/// </summary>
		LastStartupState = 63,
		LastIdleState = 95,
		LastInUseState = 127,
		LastLaunchInstallerState = 191,
		LastInstallActionState = 239,
		LastORKState = 252,
		FirstIdleState = 64,
		FirstInUseState = 96,
		FirstLaunchInstallerState = 160,
		FirstInstallActionState = 192,
		FirstORKState = 240
	}

	static class StateMap
	{
		// Stores the unit's new state and logs it. An install can't be started while the unit is in use.
		public static bool SetState( string appName, string rootPath, StateMapStates state )
		{
			StateMapStates current = MV2SharedData.State;
			// Only launch states and InstallActionStarting count as installs, so later install
			// states such as 196 are accepted even while in use.
			bool isInstall = ( state >= StateMapStates.FirstLaunchInstallerState && state <= StateMapStates.LastLaunchInstallerState ) || state == StateMapStates.InstallActionStarting;
			if ( isInstall && current >= StateMapStates.FirstInUseState && current <= StateMapStates.LastInUseState )
			{
				// For example, with InUse (96) current, a request for 164 is refused and the state
				// and log stay unchanged.
				return false;
			}
			MV2SharedData.State = state;
			// Values shared by two names, such as 64, may be logged under either name.
			StateLog.WriteToLog( rootPath, string.Format( "{0}: {1}", appName, state ) );
			return true;
		}

		public static StateMapStates GetState()
		{
			return MV2SharedData.State;
		}
	}
}
