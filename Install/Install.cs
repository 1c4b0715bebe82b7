/*
 * Command-line installer that applies firmware packages to a control unit: installer packages,
 * realtime packages, help packages, auto-detected packages, configuration refreshes, rollback to
 * an installed package, reboot requests and state queries. Main resolves the settings file
 * location and current root path, claims the shared state map, dispatches on the first argument,
 * then records the final state and writes a result log. Each install path validates the archive's
 * package.inf, extracts it, carries configuration and data forward from the current root, and
 * finally rewrites settings and registry so the unit uses the new package. Every failure goes
 * through SetFailCode, which stores a code and text in shared data and returns false so callers
 * can return its result directly.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using CYMENEX.mv2System;
using CYMENEX.mv2State;
using System.Threading;
using Ionic.Zip;
using System.Xml;
using CYMENEX.Packages;

namespace Install {
	class InstallProgram {
		/// <summary>
		/// Owner name passed to every StateMap.SetState call.
		/// </summary>
		private const string APP_NAME = "Installer";
		private const string REG_CYMENEX = "Software\\CYMENEX";

		/// <summary>
		/// Set once at the start of Main: the settings file on the SD card when that folder exists,
		/// otherwise on the flash disk. Every method that builds SystemSettings reads it, so Main
		/// must set it before any of them run.
		/// </summary>
		private static string SYSTEM_SETTINGS_PATH = string.Empty;
		/// <summary>
		/// Maps a result code to the text stored in shared data and printed to the console; any
		/// code without a case here, including the zero written by ResetFailCode, gives "Unknown
		/// reason".
		/// </summary>
		public static string GetFailCodeText( InstallFailCodes code ) {
			switch ( code ) {
				case InstallFailCodes.AccessDenied: return ( "The control unit is busy and the action cannot be started." );
				case InstallFailCodes.RegisterRebootFail: return ( "Failed to register a request for a reboot." );
				case InstallFailCodes.RegisterRebootSuccess: return ( "Request to register a request for a reboot succeeded." );
				case InstallFailCodes.DowngradeFail: return ( "Failed to register the downgrade package." );
				case InstallFailCodes.SetPackageFail: return ( "Failed to register the new package." );
				case InstallFailCodes.SetDigitalIOFail: return ( "Failed to register the digital IO settings." );
				case InstallFailCodes.CannotFindPackage: return ( "Cannot find package." );
				case InstallFailCodes.UnzipPackageInfFail: return ( "Error unpacking package information." );
				case InstallFailCodes.ErrorValidatingPackage: return ( "Error validating the package information." );
				case InstallFailCodes.InvalidPackageInfo: return ( "The package information is invalid." );
				case InstallFailCodes.InvalidPackageType: return ( "The package is not the correct type." );
				case InstallFailCodes.CannotDowngradeInstaller: return ( "The installer package is older than the existing installer." );
				case InstallFailCodes.RequiresNewerInstaller: return ( "The realtime package requires a newer version of the installer." );
				case InstallFailCodes.FirmwareVersionAlreadyExists: return ( "The package is already installed in the control unit." );
				case InstallFailCodes.StartupIsRunning: return ( "The startup application is still running." );
				case InstallFailCodes.UnzipFail: return ( "An error occurred while extracting the package files." );
				case InstallFailCodes.RegisterInstallerFail: return ( "Failed to register the new installer package." );
				case InstallFailCodes.NoMasterConfigSpecified: return ( "No master configuration file was specified." );
				case InstallFailCodes.CannotFindMasterConfig: return ( "Cannot find the master configuration file." );
				case InstallFailCodes.FailToCopyMasterConfig: return ( "Failed to copy the master configuration file." );
				case InstallFailCodes.NoUserConfigTemplateSpecified: return ( "No user configuration template file was specified." );
				case InstallFailCodes.CannotFindUserConfigTemplate: return ( "Cannot find the user configuration template file." );
				case InstallFailCodes.CannotFindUserConfig: return ( "Cannot find the previous user configuration file." );
				case InstallFailCodes.ErrorCopyingUserConfig: return ( "Failed to copy the user configuration file." );
				case InstallFailCodes.ErrorCopyingBackups: return ( "Error while copying backups folder." );
				case InstallFailCodes.ErrorWritingHKLM: return ( "Error writing to HKLM registry." );
				case InstallFailCodes.ErrorFlushingHKLM: return ( "Error flushing the HKLM registry." );
				case InstallFailCodes.UpgradeTimeout: return ( "Timeout while running upgrade.exe." );
				case InstallFailCodes.XMLError: return ( "Error parsing XML document." );
				case InstallFailCodes.CannotDowngradeHelp: return ( "The help package in the control unit is newer than the package you are trying to apply.  Help cannot be downgraded." );
				case InstallFailCodes.RequiresPriorHelpUpgrade: return ( "The help package can only be applied to a later version of help in the control unit. Ensure that all prior upgrades have been applied" );
				case InstallFailCodes.UpgradeFail: return ( "Failed to run upgrade.exe." );
			}

			return ( "Unknown reason" );
		}

		private static void Main( string[] args ) {

			// Settings location must be fixed before any other step, because rootPath and every
			// later settings read or write depend on it.
			SYSTEM_SETTINGS_PATH = System.IO.Directory.Exists( "\\SDCard" ) ? "\\SDCard\\Firmware\\System.cfg.xml" : "\\FFSDisk\\Firmware\\System.cfg.xml";

			string rootPath = "";

			// Creating the firmware folder first lets SystemSettings open a path whose parent
			// exists; if opening fails, rootPath stays empty and the install is treated as a new
			// install.
			string firmwareRoot = System.IO.Path.GetDirectoryName( SYSTEM_SETTINGS_PATH );
			if ( !System.IO.Directory.Exists( firmwareRoot ) ) {
				System.IO.Directory.CreateDirectory( firmwareRoot );
			}
			if ( System.IO.Directory.Exists( firmwareRoot ) ) {
				SystemSettings systemSettings = new SystemSettings( SYSTEM_SETTINGS_PATH );
				if ( systemSettings.Open() ) {
					rootPath = systemSettings.GetValue( "rootpath", "" );
				}
			}

			// Silent reboot needs exactly "-b"; silent state needs "-s" with one or two arguments;
			// auto-install needs exactly two arguments whose first contains "-a", so both "-a" and
			// "-ao" qualify.
			int numParams = args.GetLength( 0 );
			bool bIsSilentReboot = ( numParams == 1 && "-b" == (string) args.GetValue( 0 ) );
			bool bIsSilentState = ( numParams > 0 && numParams <= 2 && "-s" == (string) args.GetValue( 0 ) );
			bool bIsAutoInstall = ( numParams == 2 && ((string) args.GetValue( 0 )).Contains( "-a" ) );
			// Auto-install claims the state map with its own state and pauses two seconds;
			// RunAutoInstall later moves it through the normal install states itself.
			if ( bIsAutoInstall ) {
				if ( !StateMap.SetState( APP_NAME, rootPath, StateMapStates.LaunchingInstallAutoPackage ) ) {
					SetFailCode( InstallFailCodes.AccessDenied );
					return;
				}
				System.Threading.Thread.Sleep( 2000 );
			}
			else if ( !bIsSilentReboot && !bIsSilentState && !StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionStarting ) ) {
				SetFailCode( InstallFailCodes.AccessDenied );
				StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionFailed );
				return;
			}

			// Cleared only after the state map has been claimed, so a refused start keeps its
			// AccessDenied result.
			ResetFailCode();

			bool bSuccess = false;
			// Missing trailing arguments stay empty strings, and each case checks the ones it
			// needs before calling; a missing required argument leaves bSuccess false.
			if ( numParams > 0 ) {
				string param = (string) args.GetValue( 0 );
				string param1 = "";
				string param2 = "";
				string param3 = "";
				if ( numParams > 1 )
					param1 = (string) args.GetValue( 1 );
				if ( numParams > 2 )
					param2 = (string) args.GetValue( 2 );
				if ( numParams > 3 )
					param3 = (string) args.GetValue( 3 );
				switch ( param ) {
					case "-b": {
							Reboot();
						}

						break;
					case "-v": {
							if ( param1 != "" )
								bSuccess = Downgrade( rootPath, param1 );
						}
						break;
					case "-i": {
							if ( param1 != "" )
								bSuccess = ValidateAndInstallInstaller( rootPath, param1 );
						}
						break;
					case "-c": {
							if ( param1 != "" && param2 != "" )
								bSuccess = UpdateConfiguration( rootPath, param1, param2 );
						}
						break;
					case "-r": {
							if ( param1 != "" )
								bSuccess = ValidateAndInstallRealtime( rootPath, param1, false, param2, param3 );
						}
						break;
					case "-ro": {
							if ( param1 != "" )
								bSuccess = ValidateAndInstallRealtime( rootPath, param1, true, param2, param3 );
						}
						break;
					case "-a": {
							if ( param1 != "" )
								bSuccess = RunAutoInstall( rootPath, param1, false );
						}
						break;
					case "-ao": {
							if ( param1 != "" )
								bSuccess = RunAutoInstall( rootPath, param1, true );
						}
						break;
					// State queries return here, so they never change the final state and never
					// write the installer log.
					case "-s": {
							GetOrSetState( rootPath, param1 );
							return;
						}
					default: {
							bSuccess = false;
						}
						break;
				}
			}
			else {
				ShowUsage();
				bSuccess = false;
			}
			// After an auto-install only failure is handled, by clearing the shared auto-package
			// value; the state was already set inside RunAutoInstall.
			if ( bIsAutoInstall ) {
				if ( !bSuccess ) {
					MV2SharedData.InstallerAutoPkg = 0;
				}
			}
			else if ( !bIsSilentReboot ) {
				StateMap.SetState( APP_NAME, rootPath, ( bSuccess ? StateMapStates.InstallActionSucceeded : StateMapStates.InstallActionFailed ) );

				if ( !Directory.Exists( "\\Temp" ) ) {
					Directory.CreateDirectory( "\\Temp" );
				}

				using ( StreamWriter sw = new StreamWriter( "\\Temp\\MV2Installer.log" ) ) {
					ushort state = (ushort) StateMap.GetState();
					sw.WriteLine( state.ToString() );
					string errorDesc = "";
					string extraInfo = "";
					ushort resultCode = MV2SharedData.GetInstallerResult( out errorDesc, out extraInfo );
					sw.WriteLine( resultCode.ToString() );
					sw.WriteLine( errorDesc );
					sw.WriteLine( extraInfo );

					sw.Close();
				}
			}
		}
		/// <summary>
		/// Prints usage to the console; Main calls it when no arguments are given, and the run then
		/// counts as a failure.
		/// </summary>
		private static void ShowUsage() {
			Console.WriteLine( "Install application for MicroVision2 family" );
			Console.WriteLine( "(c) Northwind Devices, 2009\r\n" );
			Console.WriteLine( "Use the application in one of the following ways" );
			Console.WriteLine( "  install -b[p]" );
			Console.WriteLine( "  install -c <masterConfigPath> [<userCfgTemplatePath>]" );
			Console.WriteLine( "  install -i <mv2_path>" );
			Console.WriteLine( "  install -r[o] <mv2_Path> <masterConfigPath> <userCfgTemplatePath>" );
			Console.WriteLine( "  install -a[o] <mv2_Path>" );
			Console.WriteLine( "  install -v <existing_package_version>" );
			Console.WriteLine( "-b reboots unit, optionally persisting HKLM first" );
			Console.WriteLine( "-c reconfigures the control unit" );
			Console.WriteLine( "-i installs new install package" );
			Console.WriteLine( "-r installs new realtime package. o switch overwrites" );
			Console.WriteLine( "-a auto-installs package. o switch overwrites" );
			Console.WriteLine( "-v revert to a previously installed realtime" );
		}

		/// <summary>
		/// Only flags a reboot in shared data; the RegisterRebootSuccess code is stored as the
		/// result so readers of the log see the request was registered.
		/// </summary>
		private static void Reboot() {
			MV2SharedData.ForceReboot = true;
			SetFailCode( InstallFailCodes.RegisterRebootSuccess );
		}

		/// <summary>
		/// With a non-empty argument, converts it to a number and sets that state directly;
		/// Convert.ToUInt32 throws on non-numeric text. Either way the current state number is
		/// written to its own log file.
		/// </summary>
		private static void GetOrSetState( string rootPath, string param ) {
			if ( param.Length > 0 ) {
				uint userSettableState = Convert.ToUInt32( param );
				StateMap.SetState( APP_NAME, rootPath, (StateMapStates) userSettableState );
			}

			if ( !Directory.Exists( "\\Temp" ) ) {
				Directory.CreateDirectory( "\\Temp" );
			}

			using ( StreamWriter sw = new StreamWriter( "\\Temp\\MV2State.log" ) ) {
				ushort state = (ushort) StateMap.GetState();
				sw.WriteLine( state.ToString() );

				sw.Close();
			}
		}

		/// <summary>
		/// Rolls back to a package folder already present under the firmware folder. Both its
		/// Program Files and webroot subfolders must exist; otherwise DowngradeFail is returned.
		/// </summary>
		private static bool Downgrade( string rootPath, string packageName ) {
			string packagePath = System.IO.Directory.Exists( "\\SDCard" ) ? ( "\\SDCard\\Firmware\\" + packageName ) : ( "\\FFSDisk\\Firmware\\" + packageName );
			if ( System.IO.Directory.Exists( packagePath ) ) {
				string programFilesPath = packagePath + "\\Program Files";
				string webrootPath = packagePath + "\\webroot";
				if ( System.IO.Directory.Exists( programFilesPath ) && System.IO.Directory.Exists( webrootPath ) ) {
					string currentWebroot = rootPath + "\\webroot";
					// Redistributables and help are moved from the current webroot into the older
					// package before switching; their results are ignored, so the switch proceeds
					// even if nothing was moved.
					MoveRedistributables( currentWebroot, "", packagePath );
					MoveHelp( currentWebroot, packagePath );

					return SetNewPackage( packageName, false );
				}
			}

			return SetFailCode( InstallFailCodes.DowngradeFail );
		}

		/// <summary>
		/// Points the unit at a package: settings are saved first, so a failed save returns before
		/// any registry value changes.
		/// </summary>
		private static bool SetNewPackage( string packageName, bool bIsCurrentRepair ) {
			SystemSettings systemSettings = new SystemSettings( SYSTEM_SETTINGS_PATH );

			if ( systemSettings.Open() ) {
				// Set registry based on select option
				RegistryKey wwwPubKey = Registry.LocalMachine.CreateSubKey( "Comm\\HTTPD\\VROOTS\\/" );
				if ( wwwPubKey != null ) {
					string packagePath = System.IO.Directory.Exists( "\\SDCard" ) ? ( "\\SDCard\\Firmware\\" + packageName ) : ( "\\FFSDisk\\Firmware\\" + packageName );

					// Save the new package name and path to settings
					systemSettings.SetValue( "rootpath", packagePath );
					systemSettings.SetValue( "packageversion", packageName );
					if ( !systemSettings.Save() ) {
						return SetFailCode( InstallFailCodes.SetPackageFail );
					}

					// A repair serves pages from the fixed Windows folder rather than from the
					// package webroot being replaced.
					if ( bIsCurrentRepair ) {
						wwwPubKey.SetValue( "", @"\Windows\www\wwwpub", RegistryValueKind.String );
					}
					else {
						wwwPubKey.SetValue( "", packagePath + "\\webroot", RegistryValueKind.String );
					}
					wwwPubKey.SetValue( "a", 0, RegistryValueKind.DWord );
					wwwPubKey.Close();

					// These two keys are written only when they already exist; a missing key is
					// skipped without failing the call.
					RegistryKey initKey = Registry.LocalMachine.OpenSubKey( "init\\BootVars", true );
					if ( initKey != null ) {
						initKey.SetValue( "RegistryFlags", 2, RegistryValueKind.DWord );
						initKey.Close();
					}
					RegistryKey tcpKey = Registry.LocalMachine.OpenSubKey( "Comm\\EMACB1\\Parms\\TcpIp", true );
					if ( tcpKey != null ) {
						tcpKey.SetValue( "DhcpRetryDialogue", 5, RegistryValueKind.DWord );
						tcpKey.Close();
					}
					return true;
				}
			}

			return SetFailCode( InstallFailCodes.SetPackageFail );
		}

		/// <summary>
		/// Writes three fixed DWORD values under the built-in DigitalIO driver key; only a null key
		/// from CreateSubKey counts as failure.
		/// </summary>
		private static bool SetDigitalIO() {
			RegistryKey digitalIOKey = Registry.LocalMachine.CreateSubKey( "Drivers\\Builtin\\DigitalIO" );
			if ( digitalIOKey == null ) {
				return SetFailCode( InstallFailCodes.SetDigitalIOFail );
			}
			digitalIOKey.SetValue( "UseAsIOB", 0x101, RegistryValueKind.DWord );
			digitalIOKey.SetValue( "DataDirB", 0x101, RegistryValueKind.DWord );
			digitalIOKey.SetValue( "DataInitB", 0x100, RegistryValueKind.DWord );
			digitalIOKey.Close();

			return true;
		}

		/// <summary>
		/// Installs a package whose type is learned from its package.inf rather than given on the
		/// command line. Validation as GENERIC fills type and version, then the matching installer
		/// runs; any failure sets the failed state before returning.
		/// </summary>
		private static bool RunAutoInstall( string rootPath, string packagePath, bool bOverwrite ) {
			StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionStarting );
			System.Threading.Thread.Sleep( 2000 );
			StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionVerifyingPackage );

			PackageValidator.Types type = PackageValidator.Types.UNKNOWN;
			string version = "";

			if ( !ValidatePackageInfo( packagePath, PackageValidator.Types.GENERIC, ref type, ref version ) ) {
				StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionFailed );
				return false;
			}

			if ( type == PackageValidator.Types.INSTALLER ) {
				if ( !InstallInstaller( rootPath, packagePath, version ) ) {
					StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionFailed );
					return false;
				}
			}
			else if ( type == PackageValidator.Types.HELP ) {
				if ( !InstallHelp( rootPath, packagePath, version ) ) {
					StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionFailed );
					return false;
				}
			}
			else if ( type == PackageValidator.Types.REALTIME ) {
				if ( !InstallRealtime( rootPath, packagePath, version, bOverwrite ) ) {
					StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionFailed );
					return false;
				}
			}
			else {
				StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionFailed );
				return SetFailCode( InstallFailCodes.InvalidPackageType );
			}

			// Non-help packages run SaveRegistry.exe and must finish within five seconds,
			// otherwise ErrorFlushingHKLM is returned.
			StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionPause );
			if ( type != PackageValidator.Types.HELP ) {
				using ( Process p = Process.Start( "\\FFSDISK\\Program Files\\SaveRegistry.exe", "" ) ) {
					if ( !p.WaitForExit( 5000 ) ) {
						StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionFailed );
						return SetFailCode( InstallFailCodes.ErrorFlushingHKLM );
					}
				}
			}
			StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionReset );
			// Only a realtime package requests a reboot and returns true; installer and help
			// packages reach the reset state and return false, so Main then clears the shared
			// auto-package value.
			if ( type == PackageValidator.Types.REALTIME ) {
				Reboot();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Validates the archive strictly as an installer package and, on success, installs it with
		/// the version string built by validation.
		/// </summary>
		private static bool ValidateAndInstallInstaller( string rootPath, string packagePath ) {
			PackageValidator.Types type = PackageValidator.Types.UNKNOWN;
			string newVersion = "";

			if ( !ValidatePackageInfo( packagePath, PackageValidator.Types.INSTALLER, ref type, ref newVersion ) ) {
				return false;
			}

			return InstallInstaller( rootPath, packagePath, newVersion );
		}

		/// <summary>
		/// Deletes the startup program before extracting; a failed delete, such as when the file is
		/// in use, is reported as StartupIsRunning with the exception text.
		/// </summary>
		private static bool InstallInstaller( string rootPath, string packagePath, string newVersion ) {
			// Check startup is not using old installer
			string startupPath = "\\FFSDISK\\Startup\\Startup.exe";
			try {
				if ( System.IO.File.Exists( startupPath ) ) {
					System.IO.File.Delete( startupPath );
				}
			}
			catch ( Exception e ) {
				return SetFailCode( InstallFailCodes.StartupIsRunning, e.Message );
			}

			// Uncompress the entire archive
			StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionUnzipping );
			try {
				using ( ZipFile zip = new ZipFile( packagePath ) ) {
					zip.ExtractProgress += new EventHandler<ExtractProgressEventArgs>( zip_ExtractProgress );
					// The whole archive is extracted over the flash disk root, silently replacing
					// existing files.
					zip.ExtractAll( "\\FFSDISK", ExtractExistingFileAction.OverwriteSilently );
				}
			}
			catch ( Exception e ) {
				return SetFailCode( InstallFailCodes.UnzipFail, e.Message );
			}

			// Upgrade the installer
			string upgradePath = "\\FFSDISK\\Program Files\\Upgrade.exe";
			// Upgrade.exe is started without waiting; only a failure to launch it is reported.
			if ( System.IO.File.Exists( upgradePath ) ) {
				try {
					Process.Start( upgradePath, "" );
				}
				catch ( System.Exception e ) {
					return SetFailCode( InstallFailCodes.UpgradeFail, e.Message );
				}
			}

			// Record the new installer version to settings
			SystemSettings systemSettings = new SystemSettings( SYSTEM_SETTINGS_PATH );
			if ( systemSettings.Open() ) {
				systemSettings.SetValue( "installerversion", newVersion );
				// Save returning false falls through to SetFailCode, which records
				// RegisterInstallerFail and yields false.
				return systemSettings.Save() || SetFailCode( InstallFailCodes.RegisterInstallerFail );
			}
			return SetFailCode( InstallFailCodes.RegisterInstallerFail );
		}

		/// <summary>
		/// Reapplies configuration to the current package only; an empty packageversion returns
		/// false without setting a fail code.
		/// </summary>
		private static bool UpdateConfiguration( string rootPath, string masterConfigPath, string userConfigFilename ) {
			SystemSettings systemSettings = new SystemSettings( SYSTEM_SETTINGS_PATH );
			if ( systemSettings.Open() ) {
				string currentPackageVersion = systemSettings.GetValue( "packageversion", "" );
				if ( currentPackageVersion == "" ) {
					return false;
				}

				// Passing an empty current webroot makes both helpers take their template branch:
				// the given master config is copied into rootPath, and the named user config
				// template inside rootPath becomes Config.xml.
				return ( UpgradeMasterConfig( "", masterConfigPath, rootPath ) && UpgradeUserConfig( "", userConfigFilename, rootPath, false ) );
			}
			return SetFailCode( InstallFailCodes.ErrorWritingHKLM );
		}

		/// <summary>
		/// Validates strictly as a realtime package, then installs with the master config and user
		/// template from the command line.
		/// </summary>
		private static bool ValidateAndInstallRealtime( string rootPath, string packagePath, bool bOverwrite, string masterConfigPath, string userConfigFilename ) {
			PackageValidator.Types type = PackageValidator.Types.UNKNOWN;
			string newVersion = "";

			if ( !ValidatePackageInfo( packagePath, PackageValidator.Types.REALTIME, ref type, ref newVersion ) ) {
				return false;
			}

			return InstallRealtime( rootPath, packagePath, newVersion, bOverwrite, masterConfigPath, userConfigFilename );
		}

		/// <summary>
		/// Used by auto-install, which has no config arguments; with an empty rootPath the full
		/// overload then fails with NoMasterConfigSpecified.
		/// </summary>
		private static bool InstallRealtime( string rootPath, string packagePath, string newVersion, bool bOverwrite ) {
			return InstallRealtime( rootPath, packagePath, newVersion, bOverwrite, "", "" );
		}

		/// <summary>
		/// Installs a realtime package into its own versioned folder under the firmware folder. An
		/// empty rootPath means a new install, which needs a master config file that exists and a
		/// user template name; otherwise data is carried over from the current webroot.
		/// </summary>
		private static bool InstallRealtime( string rootPath, string packagePath, string newVersion, bool bOverwrite, string masterConfigPath, string userConfigFilename ) {
			bool bIsNewInstall = ( rootPath == "" );
			if ( bIsNewInstall ) {
				if ( masterConfigPath.Length == 0 ) {
					return SetFailCode( InstallFailCodes.NoMasterConfigSpecified );
				}
				if ( !System.IO.File.Exists( masterConfigPath ) ) {
					return SetFailCode( InstallFailCodes.CannotFindMasterConfig );
				}
				if ( userConfigFilename.Length == 0 ) {
					return SetFailCode( InstallFailCodes.NoUserConfigTemplateSpecified );
				}
			}

			// Get current webroot path
			string currentWebroot = "";
			if ( !bIsNewInstall ) {
				currentWebroot = rootPath + "\\webroot";
			}

			// Uncompress the archive into the relevant location
			string targetRoot = string.Format( System.IO.Directory.Exists( "\\SDCard" ) ? "\\SDCard\\Firmware\\{0}" : "\\FFSDisk\\Firmware\\{0}", newVersion );
			// Repair means the version being installed is the one the unit currently runs from,
			// compared case-insensitively.
			bool bIsRepair = ( rootPath.ToLower().CompareTo( targetRoot.ToLower() ) == 0 );

			// A complete existing copy is refused unless overwriting. For a repair the archive
			// goes to a "__delayed_install" sibling instead of the live folder; otherwise the old
			// copy is renamed to "__deleted". An incomplete copy, lacking either subfolder, is
			// deleted.
			if ( System.IO.Directory.Exists( targetRoot ) ) {
				if ( System.IO.Directory.Exists( targetRoot + "\\Program Files" ) &&
					System.IO.Directory.Exists( targetRoot + "\\webroot" ) ) {
					if ( !bOverwrite ) {
						return SetFailCode( InstallFailCodes.FirmwareVersionAlreadyExists );
					}
					else {
						string targetRootRenamed = targetRoot;
						if ( bIsRepair ) {
							targetRootRenamed += "__delayed_install";
							if ( System.IO.Directory.Exists( targetRootRenamed ) ) {
								System.IO.Directory.Delete( targetRootRenamed, true );
							}
							targetRoot = targetRootRenamed;
						}
						else {
							targetRootRenamed += "__deleted";
							if ( System.IO.Directory.Exists( targetRootRenamed ) ) {
								System.IO.Directory.Delete( targetRootRenamed, true );
							}
							System.IO.Directory.Move( targetRoot, targetRootRenamed );
						}
					}
				}
				else {
					System.IO.Directory.Delete( targetRoot, true );
				}
			}
			try {
				StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionUnzipping );
				GC.Collect();
				using ( ZipFile zip = new ZipFile( packagePath ) ) {
					zip.ExtractProgress += new EventHandler<ExtractProgressEventArgs>( zip_ExtractProgress );
					zip.ExtractAll( targetRoot );
				}
			}
			catch ( Exception e ) {
				return SetFailCode( InstallFailCodes.UnzipFail, e.Message );
			}
			GC.Collect();

			StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionFinishing );
			string currentPackageVersion = "";
			SystemSettings systemSettings = new SystemSettings( SYSTEM_SETTINGS_PATH );
			if ( systemSettings.Open() ) {
				currentPackageVersion = systemSettings.GetValue( "packageversion", "" );
			}

			// A downgrade is decided by the number GetVersionNumber reads from each version
			// string; an empty current version gives 0.
			bool bIsDowngrade = ( GetVersionNumber( newVersion ) < GetVersionNumber( currentPackageVersion ) );
			// On a downgrade the user config is rebuilt from a template whose name is read from
			// the value attribute of the first usercfg element in the current master config,
			// replacing any name passed in; an XML failure aborts with XMLError.
			if ( bIsDowngrade ) {
				// Need to determine the user config filename used by the current version.  This is recorded within the
				// master config.
				//
				userConfigFilename = "";
				XmlDocument doc = new XmlDocument();
				try {
					doc.Load( currentWebroot + "\\Config\\masterConfig.xml" );
					XmlNode elem = doc.SelectSingleNode( "//usercfg" );
					if ( elem != null ) {
						XmlAttribute attr = elem.Attributes[ "value" ];
						if ( attr != null ) {
							userConfigFilename = attr.Value;
						}
					}
				}
				catch ( Exception e ) {
					return SetFailCode( InstallFailCodes.XMLError, e.Message );
				}
			}


			// Each later step runs only while bRet is true, so the first failure stops the chain
			// and leaves settings pointing at the old package.
			bool bRet = UpgradeMasterConfig( currentWebroot, masterConfigPath, targetRoot ) &&
						UpgradeUserConfig( currentWebroot, userConfigFilename, targetRoot, bIsDowngrade );

			// Copy the IONetExtend backups folder from the current version so that the upgraded unit gets the
			// backups registry etc.
			//
			if ( bRet ) {
				bRet = CopyBackupsFolder( currentWebroot, targetRoot );
			}

			// If there is already process eye calibration data for the unit then carry it over to the
			// new version
			//
			if ( bRet ) {
				// Calibration data is copied on a best-effort basis; its failure does not change
				// bRet.
				CopyProcessEyeCalData( currentWebroot, targetRoot );
			}

			// Upgrade the client .NET data
			//
			if ( bRet ) {
				string updatePath = targetRoot + "\\Program Files\\Upgrade.exe";
				if ( System.IO.File.Exists( updatePath ) ) {
					try {
						using ( Process p = Process.Start( updatePath, "" ) ) {
							// The package's Upgrade.exe gets up to thirty seconds; a timeout or
							// launch failure ends the chain.
							if ( !p.WaitForExit( 30000 ) ) {
								bRet = SetFailCode( InstallFailCodes.UpgradeTimeout );
							}
						}
					}
					catch ( System.Exception e ) {
						bRet = SetFailCode( InstallFailCodes.UpgradeFail, e.Message );
					}

				}

			}

			if ( bRet ) {
				// Redistributable and help moves do not affect bRet; only digital IO and
				// SetNewPackage can still fail after this point.
				MoveRedistributables( currentWebroot, packagePath, targetRoot );
			}
			if ( bRet ) {
				MoveHelp( currentWebroot, targetRoot );
			}
			if ( bRet ) {
				bRet = SetDigitalIO();
			}
			if ( bRet ) {
				// The repair flag makes SetNewPackage point the web root at the Windows folder;
				// settings use the plain version folder name, not the "__delayed_install" one.
				return SetNewPackage( newVersion, bIsRepair );
			}
			return false;
		}

		/// <summary>
		/// Extracts a help archive straight into the current webroot's help folder, overwriting
		/// files. An empty version, given by validation for emergency-fix packages, skips recording
		/// helpversion.
		/// </summary>
		private static bool InstallHelp( string rootPath, string packagePath, string newVersion ) {
			StateMap.SetState( APP_NAME, rootPath, StateMapStates.InstallActionUnzipping );
			try {
				using ( ZipFile zip = new ZipFile( packagePath ) ) {
					zip.ExtractAll( rootPath + "\\webroot\\pages\\help", ExtractExistingFileAction.OverwriteSilently );
				}
			}
			catch ( Exception e ) {
				return SetFailCode( InstallFailCodes.UnzipFail, e.Message );
			}

			if ( newVersion == "" ) {
				return true;
			}

			SystemSettings systemSettings = new SystemSettings( SYSTEM_SETTINGS_PATH );
			if ( systemSettings.Open() ) {
				systemSettings.SetValue( "helpversion", newVersion );
				return systemSettings.Save() || SetFailCode( InstallFailCodes.RegisterInstallerFail );
			}

			return SetFailCode( InstallFailCodes.RegisterInstallerFail );
		}

		/// <summary>
		/// Progress handler for extraction: reacts only to the event fired before each entry and
		/// skips entries with no file name, such as directories. EntriesExtracted is zero-based, so
		/// with 2 done out of 10 the text reads "File 3 of 10 : name".
		/// </summary>
		private static void zip_ExtractProgress( object sender, ExtractProgressEventArgs e ) {
			if ( e.EventType != Ionic.Zip.ZipProgressEventType.Extracting_BeforeExtractEntry )
				return;

			String fileName = Path.GetFileName(  e.CurrentEntry.FileName );
			if ( fileName == string.Empty )
				return;

			string text = string.Format(  "\n\n\rFile {1} of {2} : {0}", fileName, e.EntriesExtracted + 1, e.EntriesTotal );

			MV2SharedData.SetState( StateMapStates.InstallActionUnzipping, text );
		}

		/// <summary>
		/// Copies only the top-level files of the current backups folder into the new package,
		/// overwriting same-named files. A missing source folder counts as success; any exception
		/// returns ErrorCopyingBackups with its message.
		/// </summary>
		private static bool CopyBackupsFolder( string currentWebRoot, string targetRoot ) {
			string sourceBackupsFolder = string.Format( "{0}\\config\\backups", currentWebRoot );
			string destBackupsFolder = string.Format( "{0}\\webroot\\config\\backups\\", targetRoot );
			if ( !System.IO.Directory.Exists( sourceBackupsFolder ) ) {
				return true;
			}
			try {
				string[] files = System.IO.Directory.GetFiles( sourceBackupsFolder );
				for ( int i = 0; i < files.Length; i++ ) {
					System.IO.File.Copy( files[ i ], destBackupsFolder + System.IO.Path.GetFileName( files[ i ] ), true );
				}
				return true;
			}
			catch ( Exception e ) {
				return SetFailCode( InstallFailCodes.ErrorCopyingBackups, e.Message );
			}
		}

		/// <summary>
		/// Reads package.inf from the archive into the temp folder, checks it against the requested
		/// type, deletes the temp copy on both outcomes, and builds the version string used for the
		/// install folder and settings. ActualType is only assigned after the file validates.
		/// </summary>
		private static bool ValidatePackageInfo( string packagePath, PackageValidator.Types ValidateAsType, ref PackageValidator.Types ActualType, ref string Version ) {
			if ( !System.IO.File.Exists( packagePath ) ) {
				return SetFailCode( InstallFailCodes.CannotFindPackage );
			}

			// Uncompress the package.inf file into a temporary location
			try {
				GC.Collect();
				using ( ZipFile zip = new ZipFile( packagePath ) ) {
					zip[ "package.inf" ].Extract( ( ( System.IO.Directory.Exists( "\\SDCard" ) ? "\\SDCard\\Temp" : "\\FFSDisk\\Temp" ) ), ExtractExistingFileAction.OverwriteSilently );
				}
			}
			catch ( Exception e ) {
				return SetFailCode( InstallFailCodes.UnzipPackageInfFail, e.Message );
			}
			GC.Collect();

			string tempFile = System.IO.Directory.Exists( "\\SDCard" ) ? "\\SDCard\\Temp\\package.inf" : "\\FFSDisk\\Temp\\package.inf";

			// Validate the package.inf file
			PackageValidator.Types pkgType;
			string pkgDescription;
			int newVersion;
			int minVersion;
			bool isEmergencyFixOnly;
			DateTime buildDate;
			string errText;
			// A validator error text is passed on as extra information; without one the failure is
			// reported as a wrong package type.
			if ( !PackageValidator.Validate( tempFile, ValidateAsType, out pkgType, out pkgDescription, out newVersion, out minVersion, out isEmergencyFixOnly, out buildDate, out errText ) ) {
				if ( System.IO.File.Exists( tempFile ) ) {
					System.IO.File.Delete( tempFile );
				}
				if ( errText != "" ) {
					return SetFailCode( InstallFailCodes.ErrorValidatingPackage, errText );
				}
				return SetFailCode( InstallFailCodes.InvalidPackageType );
			}
			if ( System.IO.File.Exists( tempFile ) ) {
				System.IO.File.Delete( tempFile );
			}
			ActualType = pkgType;

			string currentInstallerVersion = "";
			string currentHelpVersion = "";
			SystemSettings systemSettings = new SystemSettings( SYSTEM_SETTINGS_PATH );
			if ( systemSettings.Open() ) {
				currentInstallerVersion = systemSettings.GetValue( "installerversion", "" );
				currentHelpVersion = systemSettings.GetValue( "helpversion", "" );
			}
			// Installer packages need a build date and non-zero version and may not be older than
			// the installed installer. Version 12 with month 3 and day 4 formats as "v12_" plus
			// the year and "_03_04".
			if ( pkgType == PackageValidator.Types.INSTALLER ) {
				if ( buildDate == DateTime.MinValue || newVersion == 0 ) {
					return SetFailCode( InstallFailCodes.InvalidPackageInfo );
				}
				if ( newVersion < GetVersionNumber( currentInstallerVersion ) ) {
					return SetFailCode( InstallFailCodes.CannotDowngradeInstaller );
				}
				Version = string.Format( "v{0}_{1}_{2:D2}_{3:D2}", newVersion, buildDate.Year, buildDate.Month, buildDate.Day );
			}
			else if ( pkgType == PackageValidator.Types.HELP ) {
				if ( buildDate == DateTime.MinValue || newVersion == 0 ) {
					return SetFailCode( InstallFailCodes.InvalidPackageInfo );
				}
				uint currentHelpVersionNum = GetVersionNumber( currentHelpVersion );
				if ( newVersion < currentHelpVersionNum ) {
					return SetFailCode( InstallFailCodes.CannotDowngradeHelp );
				}
				// The minimum-version rule is skipped when either the package minimum or the
				// installed help number is 0, so a unit without recorded help accepts any help
				// package that is not older.
				if ( minVersion > currentHelpVersionNum && minVersion != 0 && currentHelpVersionNum != 0 ) {
					return SetFailCode( InstallFailCodes.RequiresPriorHelpUpgrade );
				}
				if ( isEmergencyFixOnly ) {
					Version = "";
				}
				else {
					Version = string.Format( "v{0}_{1}_{2:D2}_{3:D2}", newVersion, buildDate.Year, buildDate.Month, buildDate.Day );
				}
			}
			else if ( pkgType == PackageValidator.Types.REALTIME ) {
				// Realtime packages also need a description and a minimum installer version, which
				// must not exceed the installed installer number; the description is placed before
				// the version number in the string.
				if ( buildDate == DateTime.MinValue || newVersion == 0 || pkgDescription == "" || minVersion == 0 ) {
					return SetFailCode( InstallFailCodes.InvalidPackageInfo );
				}
				if ( minVersion > GetVersionNumber( currentInstallerVersion ) ) {
					return SetFailCode( InstallFailCodes.RequiresNewerInstaller );
				}
				Version = string.Format( "{0}{1}_{2}_{3:D2}_{4:D2}", pkgDescription, newVersion, buildDate.Year, buildDate.Month, buildDate.Day );
			}
			else {
				return SetFailCode( InstallFailCodes.InvalidPackageType );
			}

			return true;
		}

		/// <summary>
		/// Reads the number between the first character and the first underscore: "v12_…" gives
		/// Substring(1, 2), which is "12". A string without an underscore, including an empty one,
		/// gives 0; non-digit text there makes Convert.ToUInt32 throw.
		/// </summary>
		static private uint GetVersionNumber( string strVersion ) {
			int firstSeparator = strVersion.IndexOf( '_' );
			if ( firstSeparator < 0 ) {
				return 0;
			}
			return Convert.ToUInt32( strVersion.Substring( 1, firstSeparator - 1 ) );
		}

		/// <summary>
		/// With no current webroot the given master config is copied into the target; otherwise the
		/// current one is carried forward. Both copies overwrite, and any exception becomes
		/// FailToCopyMasterConfig without its message.
		/// </summary>
		private static bool UpgradeMasterConfig( string currentWebRoot, string masterConfigPath, string targetRoot ) {
			string newMasterConfigPath = string.Format( "{0}\\webroot\\Config\\masterConfig.xml", targetRoot );
			try {
				if ( currentWebRoot == "" ) {
					if ( masterConfigPath == "" ) {
						return SetFailCode( InstallFailCodes.NoMasterConfigSpecified );
					}
					if ( !System.IO.File.Exists( masterConfigPath ) ) {
						return SetFailCode( InstallFailCodes.CannotFindMasterConfig );
					}
					System.IO.File.Copy( masterConfigPath, newMasterConfigPath, true );
					return true;
				}
				string currentMasterConfigPath = currentWebRoot + "\\Config\\masterConfig.xml";
				if ( !System.IO.File.Exists( currentMasterConfigPath ) ) {
					return SetFailCode( InstallFailCodes.CannotFindMasterConfig );
				}
				System.IO.File.Copy( currentMasterConfigPath, newMasterConfigPath, true );
				return true;
			}
			catch ( Exception ) {
				return SetFailCode( InstallFailCodes.FailToCopyMasterConfig );
			}
		}

		private static bool UpgradeUserConfig( string currentWebRoot, string userConfigFilename, string targetRoot, bool bIsDowngrade ) {
			string newUserConfigPath = string.Format( "{0}\\webroot\\Config\\Config.xml", targetRoot );
			try {
				// New installs and downgrades build Config.xml from the named template inside the
				// target package; upgrades carry the current Config.xml forward.
				if ( currentWebRoot == "" || bIsDowngrade ) {
					if ( userConfigFilename == "" ) {
						return SetFailCode( InstallFailCodes.NoUserConfigTemplateSpecified );
					}
					string defaultUserConfigPath = string.Format( "{0}\\webroot\\Config\\{1}", targetRoot, userConfigFilename );
					if ( !System.IO.File.Exists( defaultUserConfigPath ) ) {
						return SetFailCode( InstallFailCodes.CannotFindUserConfigTemplate );
					}
					System.IO.File.Copy( defaultUserConfigPath, newUserConfigPath, true );
					return true;
				}
				string currentUserConfigPath = currentWebRoot + "\\Config\\Config.xml";
				if ( !System.IO.File.Exists( currentUserConfigPath ) ) {
					return SetFailCode( InstallFailCodes.CannotFindUserConfig );
				}
				System.IO.File.Copy( currentUserConfigPath, newUserConfigPath, true );
				return true;
			}
			catch ( Exception ) {
				return SetFailCode( InstallFailCodes.ErrorCopyingUserConfig );
			}
		}

		/// <summary>
		/// Source is the package archive's folder for a new install, otherwise the current Redist
		/// folder. The target folder is created first, and both patterns must move; &amp;&amp;
		/// skips the second when the first fails.
		/// </summary>
		static bool MoveRedistributables( string currentWebRoot, string packagePath, string targetRoot ) {
			string srcFolder = "";
			if ( currentWebRoot == "" ) {
				srcFolder = System.IO.Path.GetDirectoryName( packagePath );
			}
			else {
				srcFolder = currentWebRoot + "\\pages\\ClientBin\\Redist";
			}
			string targetFolder = targetRoot + "\\webroot\\pages\\ClientBin\\Redist";
			if ( !System.IO.Directory.Exists( targetFolder ) ) {
				System.IO.Directory.CreateDirectory( targetFolder );
			}
			return ( MoveOneRedistributable( "silverlight.*.exe", packagePath, srcFolder, targetFolder ) &&
					 MoveOneRedistributable( "jre-*.exe", packagePath, srcFolder, targetFolder ) );
		}

		/// <summary>
		/// A target path starting with "\FFSDisk" returns false without moving anything. Otherwise
		/// the first match is taken from, in order: the source folder, the package archive's
		/// folder, the SD card root, and the SD card temp folder.
		/// </summary>
		private static bool MoveOneRedistributable( string searchString, string packagePath, string srcFolder, string targetFolder ) {
			if ( targetFolder.StartsWith( "\\FFSDisk" ) ) {
				return false;
			}
			string srcPath = "";
			if ( System.IO.Directory.Exists( srcFolder ) ) {
				string[] existingFiles = System.IO.Directory.GetFiles( srcFolder, searchString );
				if ( existingFiles.Length > 0 ) {
					srcPath = existingFiles[ 0 ];
				}
			}
			if ( srcPath == "" && packagePath != "" ) {
				string[] newFiles = System.IO.Directory.GetFiles( System.IO.Path.GetDirectoryName( packagePath ), searchString );
				if ( newFiles.Length > 0 ) {
					srcPath = newFiles[ 0 ];
				}
			}
			if ( srcPath == "" ) {
				string[] existingFiles = System.IO.Directory.GetFiles( "\\SDCard\\", searchString );
				if ( existingFiles.Length > 0 ) {
					srcPath = existingFiles[ 0 ];
				}
			}
			if ( srcPath == "" && System.IO.Directory.Exists( "\\SDCard\\Temp\\" ) ) {
				string[] sdcardFiles = System.IO.Directory.GetFiles( "\\SDCard\\Temp\\", searchString );
				if ( sdcardFiles.Length > 0 ) {
					srcPath = sdcardFiles[ 0 ];
				}
			}
			if ( srcPath != "" ) {
				string destPath = targetFolder + "\\" + System.IO.Path.GetFileName( srcPath );
				try {
					System.IO.File.Move( srcPath, destPath );
					return true;
				}
				catch ( System.IO.IOException ) {
					return true;
				}
				catch ( Exception ) {
				}
			}
			return false;
		}

		/// <summary>
		/// Carries calibration data forward when it exists; copy errors are ignored.
		/// </summary>
		private static void CopyProcessEyeCalData( string currentWebRoot, string targetRoot ) {
			string sourcePath = string.Format( "{0}\\config\\PECalData.dat", currentWebRoot );
			string destPath = string.Format( "{0}\\webroot\\config\\PECalData.dat", targetRoot );
			if ( !System.IO.File.Exists( sourcePath ) ) {
				return;
			}
			try {
				System.IO.File.Copy( sourcePath, destPath, true );
			}
			catch ( System.Exception ) {
			}
		}

		/// <summary>
		/// Looks for a help package in the storage root, then in its temp folder, and applies the
		/// first match into the target's help folder.
		/// </summary>
		private static bool MoveHelp( string currentWebRoot, string targetRoot ) {
			string searchFolder = System.IO.Directory.Exists( "\\SDCard" ) ? "\\SDCard" : "\\FFSDisk";
			string searchString = "*.help.mv2";
			try {
				string[] helpPackages = System.IO.Directory.GetFiles( searchFolder, searchString );
				if ( helpPackages.Length == 0 ) {
					searchFolder = System.IO.Directory.Exists( "\\SDCard" ) ? "\\SDCard\\Temp" : "\\FFSDisk\\Temp";
					helpPackages = System.IO.Directory.GetFiles( searchFolder, searchString );
				}
				if ( helpPackages.Length > 0 ) {
					string helpFolder = targetRoot + "\\webroot\\pages\\help";
					string infPath = helpFolder + "\\package.inf";
					string oldInfPath = helpFolder + "\\package_old.inf";
					// Renaming the old package.inf first means a package.inf present after
					// extraction must come from the new archive; if none arrives, the old one is
					// renamed back.
					if ( System.IO.File.Exists( infPath ) ) {
						System.IO.File.Move( infPath, oldInfPath );
					}
					using ( ZipFile zip = new ZipFile( helpPackages[ 0 ] ) ) {
						zip.ExtractAll( helpFolder, ExtractExistingFileAction.OverwriteSilently );
					}
					// The help archive is deleted after extraction, so it is applied only once.
					System.IO.File.Delete( helpPackages[ 0 ] );

					if ( System.IO.File.Exists( infPath ) ) {
						if ( System.IO.File.Exists( oldInfPath ) ) {
							System.IO.File.Delete( oldInfPath );
						}

						// Record the version of the help that has just been unpacked
						PackageValidator.Types pkgType;
						string pkgDescription;
						int helpVersionNum;
						int minVersion;
						bool isEmergencyFixOnly;
						DateTime buildDate;
						string errText;
						// helpversion is updated only for a valid, dated, non-emergency help
						// package with a positive version; failures here do not change the true
						// result.
						if ( PackageValidator.Validate( infPath, PackageValidator.Types.HELP, out pkgType, out pkgDescription, out helpVersionNum, out minVersion, out isEmergencyFixOnly, out buildDate, out errText ) &&
							 helpVersionNum > 0 && buildDate != DateTime.MinValue && !isEmergencyFixOnly ) {
							SystemSettings systemSettings = new SystemSettings( SYSTEM_SETTINGS_PATH );
							if ( systemSettings.Open() ) {
								string helpVersion = string.Format( "v{0}_{1}_{2:D2}_{3:D2}", helpVersionNum, buildDate.Year, buildDate.Month, buildDate.Day );
								systemSettings.SetValue( "helpversion", helpVersion );
								systemSettings.Save();
							}
						}
					}
					else if ( System.IO.File.Exists( oldInfPath ) ) {
						System.IO.File.Move( oldInfPath, infPath );
					}
					return true;
				}
			}
			catch ( Exception ) {
			}

			// No help package to apply, so keep the existing help if there is any
			string targetHelpContents = targetRoot + "\\webroot\\pages\\help\\HelpContents.htm";
			if ( System.IO.File.Exists( targetHelpContents ) ) {
				return true;
			}
			string currentHelpContents = currentWebRoot + "\\pages\\help\\HelpContents.htm";
			if ( System.IO.File.Exists( currentHelpContents ) ) {
				string currentHelpFolder = currentWebRoot + "\\pages\\help";
				string targetHelpFolder = targetRoot + "\\webroot\\pages\\help";
				try {
					// Existing help is moved rather than copied, so the current package's help
					// folder is removed in the process.
					System.IO.Directory.Move( currentHelpFolder, targetHelpFolder );
					return true;
				}
				catch ( Exception ) {
				}
			}
			return false;
		}

		private static bool SetFailCode( InstallFailCodes code ) {
			return SetFailCode( code, "" );
		}

		/// <summary>
		/// Records the code, its text and extra information in shared data and prints the text.
		/// Exceptions are swallowed, and false is always returned so callers can write "return
		/// SetFailCode(…)" or "Save() || SetFailCode(…)".
		/// </summary>
		private static bool SetFailCode( InstallFailCodes code, string extraInfo ) {
			try {
				string description = GetFailCodeText( code );
				MV2SharedData.SetInstallerResult( (ushort) code, description, extraInfo );
				Console.WriteLine( description );
			}
			catch ( Exception ) {
			}

			return false;
		}

		/// <summary>
		/// Code 0 with empty texts marks a run with no recorded failure.
		/// </summary>
		private static void ResetFailCode() {
			MV2SharedData.SetInstallerResult( 0, "", "" );
		}
	}
}
