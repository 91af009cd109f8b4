using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace JalmeTro.Util {
	/// <summary>
	/// Facts about the machine the program runs on.
	/// </summary>
	public sealed class SystemInfo {
		private SystemInfo() { // static class
		}

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeName, int volumeNameSize, out uint serialNumber, out uint maximumComponentLength, out uint fileSystemFlags, StringBuilder fileSystemName, int fileSystemNameSize);

		/// <summary>
		/// The serial number of the volume the system runs from. Unix volumes have none, so there
		/// the first eight hex digits of the machine id (/etc/machine-id) stand for it.
		/// </summary>
		public static uint BootVolumeSerialNumber {
			get {
				if (Environment.OSVersion.Platform == PlatformID.Unix) {
					string machineID = File.ReadAllText("/etc/machine-id").Trim();
					return uint.Parse(machineID.Substring(0, 8), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
				}
				uint serialNumber, maximumComponentLength, fileSystemFlags;
				if (!GetVolumeInformation(Path.GetPathRoot(Environment.SystemDirectory), null, 0, out serialNumber, out maximumComponentLength, out fileSystemFlags, null, 0)) {
					throw new Win32Exception();
				}
				return serialNumber;
			}
		}
	}
}
