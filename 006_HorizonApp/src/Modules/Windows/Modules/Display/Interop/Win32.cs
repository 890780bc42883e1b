/*
 * Declares the native calls and structures the display code uses. EnumDisplayMonitors' callback
 * yields each HMONITOR, GetMonitorInfo and EnumDisplayDevices give its names, and the dxva2 calls
 * turn it into physical monitor handles; every configuration function then takes one of those
 * handles. Each structure must match its native layout field for field, and its size field must be
 * set before each call.
 */
using System.Runtime.InteropServices;

namespace Horizon.App.Modules.Windows.Modules.Display.Interop;

/// <summary>
/// P/Invoke declarations of the Windows APIs the display wrapper and SettingsWindow call: user32's
/// monitor enumeration, dxva2's monitor configuration over DDC/CI and uxtheme's dark mode flag.
/// </summary>
public static class Win32
{
	/// <summary>
	/// True when Windows is set to dark mode for apps (uxtheme export #138, Windows 10 1809 and
	/// later).
	/// </summary>
	[DllImport("uxtheme.dll", EntryPoint = "#138", SetLastError = true)]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern bool ShouldSystemUseDarkMode();

	public static class User32
	{
		/// <summary>
		/// Passed as iModeNum so that EnumDisplaySettings reads the mode in use rather than one
		/// from the driver's mode list.
		/// </summary>
		public const int ENUM_CURRENT_SETTINGS = -1;

		/// <summary>
		/// Called once for each display monitor; returning false stops the enumeration early.
		/// </summary>
		public delegate bool MonitorEnumProc(IntPtr hMonitor, IntPtr hdcMonitor, ref RECT lprcMonitor, IntPtr dwData);

		/// <summary>
		/// A zero hdc and a zero clip rectangle enumerate every monitor on the virtual desktop.
		/// </summary>
		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, MonitorEnumProc lpfnEnum, IntPtr dwData);

		/// <summary>
		/// cbSize must hold the size of MONITORINFOEX, or szDevice is not filled.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFOEX lpmi);

		/// <summary>
		/// iDevNum 0 with an adapter name returns the first monitor attached to that adapter; false
		/// means there is no monitor at that index.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

		/// <summary>
		/// dmSize must hold the size of this DEVMODE declaration before the call.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EnumDisplaySettings(string lpszDeviceName, int iModeNum, ref DEVMODE lpDevMode);
	}

	public static class Dxva2
	{
		public const int PHYSICAL_MONITOR_DESCRIPTION_SIZE = 128;

		[DllImport("dxva2.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetNumberOfPhysicalMonitorsFromHMONITOR(IntPtr hMonitor, out uint pdwNumberOfPhysicalMonitors);

		/// <summary>
		/// dwPhysicalMonitorArraySize must equal the array length that
		/// GetNumberOfPhysicalMonitorsFromHMONITOR gave; [Out] copies the filled entries back.
		/// </summary>
		[DllImport("dxva2.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetPhysicalMonitorsFromHMONITOR(IntPtr hMonitor, uint dwPhysicalMonitorArraySize, [Out] PHYSICAL_MONITOR[] pPhysicalMonitorArray);

		/// <summary>
		/// The high-level monitor configuration API; each call takes a physical monitor handle.
		/// </summary>
		public static class HighlevelMonitorConfigurationApi
		{
			/// <summary>
			/// The members are 0, 1 and 2 in the native order, so reordering them would address the
			/// wrong channel.
			/// </summary>
			public enum MC_GAIN_TYPE
			{
				MC_RED_GAIN,
				MC_GREEN_GAIN,
				MC_BLUE_GAIN
			}

			public enum MC_DRIVE_TYPE
			{
				MC_RED_DRIVE,
				MC_GREEN_DRIVE,
				MC_BLUE_DRIVE
			}

			/// <summary>
			/// Minimum, current and maximum come back in one call; when it returns false, the out
			/// values carry nothing meaningful.
			/// </summary>
			[DllImport("dxva2.dll", SetLastError = true)]
			[return: MarshalAs(UnmanagedType.Bool)]
			public static extern bool GetMonitorBrightness(IntPtr hMonitor, out uint pdwMinimumBrightness, out uint pdwCurrentBrightness, out uint pdwMaximumBrightness);

			/// <summary>
			/// The value is expected to lie within the range that GetMonitorBrightness reports.
			/// </summary>
			[DllImport("dxva2.dll", SetLastError = true)]
			[return: MarshalAs(UnmanagedType.Bool)]
			public static extern bool SetMonitorBrightness(IntPtr hMonitor, uint dwNewBrightness);

			[DllImport("dxva2.dll", SetLastError = true)]
			[return: MarshalAs(UnmanagedType.Bool)]
			public static extern bool GetMonitorContrast(IntPtr hMonitor, out uint pdwMinimumContrast, out uint pdwCurrentContrast, out uint pdwMaximumContrast);

			[DllImport("dxva2.dll", SetLastError = true)]
			[return: MarshalAs(UnmanagedType.Bool)]
			public static extern bool SetMonitorContrast(IntPtr hMonitor, uint dwNewContrast);

			[DllImport("dxva2.dll", SetLastError = true)]
			[return: MarshalAs(UnmanagedType.Bool)]
			public static extern bool GetMonitorRedGreenOrBlueGain(IntPtr hMonitor, MC_GAIN_TYPE gtGainType, out uint pdwMinimumGain, out uint pdwCurrentGain, out uint pdwMaximumGain);

			[DllImport("dxva2.dll", SetLastError = true)]
			[return: MarshalAs(UnmanagedType.Bool)]
			public static extern bool SetMonitorRedGreenOrBlueGain(IntPtr hMonitor, MC_GAIN_TYPE gtGainType, uint dwNewGain);

			[DllImport("dxva2.dll", SetLastError = true)]
			[return: MarshalAs(UnmanagedType.Bool)]
			public static extern bool GetMonitorRedGreenOrBlueDrive(IntPtr hMonitor, MC_DRIVE_TYPE dtDriveType, out uint pdwMinimumDrive, out uint pdwCurrentDrive, out uint pdwMaximumDrive);

			[DllImport("dxva2.dll", SetLastError = true)]
			[return: MarshalAs(UnmanagedType.Bool)]
			public static extern bool SetMonitorRedGreenOrBlueDrive(IntPtr hMonitor, MC_DRIVE_TYPE dtDriveType, uint dwNewDrive);

			[DllImport("dxva2.dll", SetLastError = true)]
			[return: MarshalAs(UnmanagedType.Bool)]
			public static extern bool SaveCurrentMonitorSettings(IntPtr hMonitor);
		}
	}

	/// <summary>
	/// Width and Height are properties, so they add nothing to the marshalled layout.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;

		public int Width => Right - Left;
		public int Height => Bottom - Top;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct MONITORINFOEX
	{
		/// <summary>
		/// Set this to Marshal.SizeOf of this struct, as DisplayMonitor does.
		/// </summary>
		public int cbSize;
		public RECT rcMonitor;
		public RECT rcWork;
		public uint dwFlags;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string szDevice;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct DISPLAY_DEVICE
	{
		public int cb;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string DeviceName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string DeviceString;
		public uint StateFlags;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string DeviceID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string DeviceKey;
	}

	/// <summary>
	/// DEVMODEW with the display fields of its unions.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct DEVMODE
	{
		/// <summary>
		/// Each fixed 32-character buffer keeps the following fields at their native offsets; a
		/// wrong SizeConst shifts everything after it.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string dmDeviceName;
		public ushort dmSpecVersion;
		public ushort dmDriverVersion;
		public ushort dmSize;
		public ushort dmDriverExtra;
		public uint dmFields;
		/// <summary>
		/// These four fields take up the 16 bytes of the union whose printer variant holds paper
		/// settings, which keeps dmColor and the fields after it in place.
		/// </summary>
		public int dmPositionX;
		public int dmPositionY;
		public uint dmDisplayOrientation;
		public uint dmDisplayFixedOutput;
		public short dmColor;
		public short dmDuplex;
		public short dmYResolution;
		public short dmTTOption;
		public short dmCollate;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string dmFormName;
		public ushort dmLogPixels;
		public uint dmBitsPerPel;
		public uint dmPelsWidth;
		public uint dmPelsHeight;
		public uint dmDisplayFlags;
		/// <summary>
		/// Refresh rate in hertz, the value PhysicalMonitor.GetMonitorInfo returns.
		/// </summary>
		public uint dmDisplayFrequency;
		public uint dmICMMethod;
		public uint dmICMIntent;
		public uint dmMediaType;
		public uint dmDitherType;
		public uint dmReserved1;
		public uint dmReserved2;
		public uint dmPanningWidth;
		public uint dmPanningHeight;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct PHYSICAL_MONITOR
	{
		/// <summary>
		/// This differs from the HMONITOR it came from; it is the handle the configuration
		/// functions take.
		/// </summary>
		public IntPtr hPhysicalMonitor;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = Dxva2.PHYSICAL_MONITOR_DESCRIPTION_SIZE)]
		public string szPhysicalMonitorDescription;
	}
}
