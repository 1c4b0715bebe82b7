/*
 * Keeps the values that processes on the unit share in one binary file with a fixed layout, each
 * value at a constant offset. Every accessor opens the file through OpenBlock, seeks, reads or
 * writes one span, and closes it again, so nothing is cached and each read sees the last write by
 * any process. Numbers are stored with BitConverter in machine byte order, and strings as UTF-16
 * in fixed 512-byte slots. Values that belong together are packed into one buffer and written with
 * a single call.
 */
using System;
using System.IO;
using System.Text;

namespace CYMENEX.mv2State {
	// The unit's shared memory block, one for every process on the unit: a file of fixed layout on the \Temp volume.
	// Each value is written where it changes and read where it is read.
	static class MV2SharedData {
		private const string BLOCK_PATH = "\\Temp\\MV2SharedData.bin";
		/// <summary>
		/// Size of each text slot in bytes; UTF-16 makes that 256 characters, and longer text is
		/// cut off at the slot's end.
		/// </summary>
		private const int TEXT_SIZE = 512;

		// Offsets of the values in the block
		private const int STATE = 0;
		/// <summary>
		/// Each offset is the previous one plus that value's size: STATE 0, STATE_DETAIL 4,
		/// FORCE_REBOOT 516, INSTALLER_RESULT 522, INSTALLER_DESCRIPTION 524, WATCHDOG_TICK 1548,
		/// ANALOG_INPUTS 1564, EXTERNAL_HARDWARE 1668, BLOCK_SIZE 1672. Changing a size shifts
		/// every later offset, so every process using the file must agree on the layout.
		/// </summary>
		private const int STATE_DETAIL = STATE + 4;
		private const int FORCE_REBOOT = STATE_DETAIL + TEXT_SIZE;
		private const int FORCE_KEEPALIVE = FORCE_REBOOT + 1;
		private const int INSTALLER_AUTOPKG = FORCE_KEEPALIVE + 1;
		private const int INSTALLER_RESULT = INSTALLER_AUTOPKG + 4;
		private const int INSTALLER_DESCRIPTION = INSTALLER_RESULT + 2;
		private const int INSTALLER_EXTRA_INFO = INSTALLER_DESCRIPTION + TEXT_SIZE;
		private const int WATCHDOG_TICK = INSTALLER_EXTRA_INFO + TEXT_SIZE;
		private const int WATCHDOG_TIMEOUT = WATCHDOG_TICK + 4;
		private const int DIGITAL_IO = WATCHDOG_TIMEOUT + 4;
		private const int ANALOG_INPUTS = DIGITAL_IO + 2 * 4;
		private const int ANALOG_OUTPUTS = ANALOG_INPUTS + 24 * 4;
		private const int EXTERNAL_HARDWARE = ANALOG_OUTPUTS + 2 * 4;
		private const int BLOCK_SIZE = EXTERNAL_HARDWARE + 4;

		public static bool ForceReboot {
			// Any nonzero byte reads as true; the setter only ever writes 0 or 1.
			get { return Read( FORCE_REBOOT, 1 )[ 0 ] != 0; }
			set { Write( FORCE_REBOOT, new byte[] { (byte) ( value ? 1 : 0 ) } ); }
		}

		public static bool ForceKeepAlive {
			get { return Read( FORCE_KEEPALIVE, 1 )[ 0 ] != 0; }
		}

		public static uint InstallerAutoPkg {
			get { return BitConverter.ToUInt32( Read( INSTALLER_AUTOPKG, 4 ), 0 ); }
			set { Write( INSTALLER_AUTOPKG, BitConverter.GetBytes( value ) ); }
		}

		// The result, its description and its extra info stand together in the block: one write, one read
		public static void SetInstallerResult( ushort code, string description, string extraInfo ) {
			// One buffer spans result code, description and extra info: 1036 + 512 - 522 = 1026
			// bytes, the code at 0, the description at 2 and the extra info at 514, relative to
			// INSTALLER_RESULT.
			byte[] data = new byte[ INSTALLER_EXTRA_INFO + TEXT_SIZE - INSTALLER_RESULT ];
			BitConverter.GetBytes( code ).CopyTo( data, 0 );
			PutText( data, INSTALLER_DESCRIPTION - INSTALLER_RESULT, description );
			PutText( data, INSTALLER_EXTRA_INFO - INSTALLER_RESULT, extraInfo );
			Write( INSTALLER_RESULT, data );
		}

		public static ushort GetInstallerResult( out string description, out string extraInfo ) {
			byte[] data = Read( INSTALLER_RESULT, INSTALLER_EXTRA_INFO + TEXT_SIZE - INSTALLER_RESULT );
			description = GetText( data, INSTALLER_DESCRIPTION - INSTALLER_RESULT );
			extraInfo = GetText( data, INSTALLER_EXTRA_INFO - INSTALLER_RESULT );
			return BitConverter.ToUInt16( data, 0 );
		}

		public static StateMapStates State {
			// Reads the detail along with the state and discards it.
			get { string detail; return GetState( out detail ); }
			// PutText copies nothing for an empty string, so the detail slot is written back as
			// zeros and any earlier detail is cleared.
			set { SetState( value, "" ); }
		}

		// The state and its detail stand together in the block: one write, one read
		public static void SetState( StateMapStates state, string detail ) {
			// 516 bytes: a 4-byte state followed by the 512-byte detail slot; the state is stored
			// as its int value.
			byte[] data = new byte[ STATE_DETAIL + TEXT_SIZE - STATE ];
			BitConverter.GetBytes( (int) state ).CopyTo( data, 0 );
			PutText( data, STATE_DETAIL - STATE, detail );
			Write( STATE, data );
		}

		public static StateMapStates GetState( out string detail ) {
			byte[] data = Read( STATE, STATE_DETAIL + TEXT_SIZE - STATE );
			detail = GetText( data, STATE_DETAIL - STATE );
			// The int is cast without a check, so a value outside StateMapStates comes back as
			// that number.
			return (StateMapStates) BitConverter.ToInt32( data, 0 );
		}

		// Written by the unit's realtime program
		public static uint WatchdogTick {
			get { return BitConverter.ToUInt32( Read( WATCHDOG_TICK, 4 ), 0 ); }
		}

		public static uint WatchdogTimeout {
			get { return BitConverter.ToUInt32( Read( WATCHDOG_TIMEOUT, 4 ), 0 ); }
		}

		public static uint[] DigitalIO {
			get {
				byte[] data = Read( DIGITAL_IO, 2 * 4 );
				// Two consecutive 32-bit words, in the order they lie in the block.
				return new uint[] { BitConverter.ToUInt32( data, 0 ), BitConverter.ToUInt32( data, 4 ) };
			}
		}

		public static float[] AnalogInputs {
			get { return ReadFloats( ANALOG_INPUTS, 24 ); }
		}

		public static float[] AnalogOutputs {
			get { return ReadFloats( ANALOG_OUTPUTS, 2 ); }
		}

		public static uint ExternalHardware {
			get { return BitConverter.ToUInt32( Read( EXTERNAL_HARDWARE, 4 ), 0 ); }
		}

		/// <summary>
		/// Decodes count consecutive 4-byte floats starting at offset, for example 24 floats read
		/// from 96 bytes at ANALOG_INPUTS.
		/// </summary>
		private static float[] ReadFloats( int offset, int count ) {
			byte[] data = Read( offset, count * 4 );
			float[] values = new float[ count ];
			for ( int i = 0; i < count; i++ ) {
				values[ i ] = BitConverter.ToSingle( data, i * 4 );
			}
			return values;
		}

		private static string GetText( byte[] data, int index ) {
			// Decodes the whole slot and trims trailing NUL characters, so a slot that was never
			// written reads as an empty string.
			return Encoding.Unicode.GetString( data, index, TEXT_SIZE ).TrimEnd( '\0' );
		}

		private static void PutText( byte[] data, int index, string text ) {
			byte[] chars = Encoding.Unicode.GetBytes( text );
			// The buffer starts zero-filled, so the rest of the slot after shorter text stays
			// zero, and GetText trims those zeros.
			Array.Copy( chars, 0, data, index, Math.Min( chars.Length, TEXT_SIZE ) );
		}

		private static FileStream OpenBlock() {
			// Creates the folder that holds the block when it is absent, so the first access on a
			// fresh volume does not fail.
			Directory.CreateDirectory( Path.GetDirectoryName( BLOCK_PATH ) );
			// Shared read and write access lets several processes keep the file open at once.
			FileStream block = new FileStream( BLOCK_PATH, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite );
			// A new or short file is extended to the full layout; the added bytes are zero, so
			// values never written read as 0, false or empty.
			if ( block.Length < BLOCK_SIZE ) {
				block.SetLength( BLOCK_SIZE );
			}
			return block;
		}

		private static byte[] Read( int offset, int count ) {
			byte[] data = new byte[ count ];
			// The file is at least BLOCK_SIZE after OpenBlock, so every offset and length used
			// here lies within it.
			using ( FileStream block = OpenBlock() ) {
				block.Seek( offset, SeekOrigin.Begin );
				block.Read( data, 0, count );
			}
			return data;
		}

		private static void Write( int offset, byte[] data ) {
			using ( FileStream block = OpenBlock() ) {
				block.Seek( offset, SeekOrigin.Begin );
				block.Write( data, 0, data.Length );
			}
		}
	}
}
