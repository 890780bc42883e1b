using System.Runtime.InteropServices;
using Horizon.App.Models.Display;
using Horizon.App.Modules.Windows.Modules.Display.Interop;
using LogHandler;
using MonitorApi = Horizon.App.Modules.Windows.Modules.Display.Interop.Win32.Dxva2.HighlevelMonitorConfigurationApi;

namespace Horizon.App.Modules.Windows.Modules.Display.Wrapper;

/// <summary>
/// One physical monitor, driven over DDC/CI with dxva2's high-level monitor configuration API.
/// HMonitor is the physical monitor handle those calls take. Each read of a MinMaxVal asks the
/// monitor again.
/// </summary>
public class PhysicalMonitor
{
	public IntPtr HMonitor { get; }
	/// <summary>
	/// The display device name ("\\.\DISPLAY1") of the display monitor this one belongs to.
	/// </summary>
	public string MonitorName { get; }
	public MinMaxValUint Brightness { get; }
	public MinMaxValUint Contrast { get; }
	public ColorChannels Gain { get; }
	public ColorChannels Drive { get; }

	public PhysicalMonitor(IntPtr hPhysicalMonitor, string monitorName)
	{
		HMonitor = hPhysicalMonitor;
		MonitorName = monitorName;
		Brightness = new MinMaxValUint(() =>
		{
			MonitorApi.GetMonitorBrightness(HMonitor, out uint min, out uint val, out uint max);
			return Tuple.Create(min, val, max);
		}, (min, val, max) => MonitorApi.SetMonitorBrightness(HMonitor, val));
		Contrast = new MinMaxValUint(() =>
		{
			MonitorApi.GetMonitorContrast(HMonitor, out uint min, out uint val, out uint max);
			return Tuple.Create(min, val, max);
		}, (min, val, max) => MonitorApi.SetMonitorContrast(HMonitor, val));
		Gain = new ColorChannels(GainOf(MonitorApi.MC_GAIN_TYPE.MC_RED_GAIN), GainOf(MonitorApi.MC_GAIN_TYPE.MC_GREEN_GAIN), GainOf(MonitorApi.MC_GAIN_TYPE.MC_BLUE_GAIN));
		Drive = new ColorChannels(DriveOf(MonitorApi.MC_DRIVE_TYPE.MC_RED_DRIVE), DriveOf(MonitorApi.MC_DRIVE_TYPE.MC_GREEN_DRIVE), DriveOf(MonitorApi.MC_DRIVE_TYPE.MC_BLUE_DRIVE));
	}

	private MinMaxValUint GainOf(MonitorApi.MC_GAIN_TYPE type) => new(() =>
	{
		MonitorApi.GetMonitorRedGreenOrBlueGain(HMonitor, type, out uint min, out uint val, out uint max);
		return Tuple.Create(min, val, max);
	}, (min, val, max) => MonitorApi.SetMonitorRedGreenOrBlueGain(HMonitor, type, val));

	private MinMaxValUint DriveOf(MonitorApi.MC_DRIVE_TYPE type) => new(() =>
	{
		MonitorApi.GetMonitorRedGreenOrBlueDrive(HMonitor, type, out uint min, out uint val, out uint max);
		return Tuple.Create(min, val, max);
	}, (min, val, max) => MonitorApi.SetMonitorRedGreenOrBlueDrive(HMonitor, type, val));

	/// <summary>
	/// The refresh rate in Hz of this monitor's display device (EnumDisplaySettings); the address
	/// argument is not used, and callers pass null. 0 when Windows doesn't answer.
	/// </summary>
	public uint GetMonitorInfo(string? monitorIp)
	{
		var mode = new Win32.DEVMODE { dmSize = (ushort)Marshal.SizeOf<Win32.DEVMODE>() };
		return Win32.User32.EnumDisplaySettings(MonitorName, Win32.User32.ENUM_CURRENT_SETTINGS, ref mode) ? mode.dmDisplayFrequency : 0;
	}

	// Each setter returns a StatusModel: ErrorCode 0, or DisplayErrorCode.ChangeFailed with the
	// Windows error; shouldLog false leaves the failure out of the log.
	public StatusModel SetMonitorBrightness(uint value, bool shouldLog = true) =>
		Result(MonitorApi.SetMonitorBrightness(HMonitor, value), "brightness", nameof(SetMonitorBrightness), shouldLog);

	public StatusModel SetMonitorContrast(uint value, bool shouldLog = true) =>
		Result(MonitorApi.SetMonitorContrast(HMonitor, value), "contrast", nameof(SetMonitorContrast), shouldLog);

	public StatusModel SetMonitorRedHue(uint value, bool shouldLog = true) =>
		Result(MonitorApi.SetMonitorRedGreenOrBlueGain(HMonitor, MonitorApi.MC_GAIN_TYPE.MC_RED_GAIN, value), "red gain", nameof(SetMonitorRedHue), shouldLog);

	public StatusModel SetMonitorGreenHue(uint value, bool shouldLog = true) =>
		Result(MonitorApi.SetMonitorRedGreenOrBlueGain(HMonitor, MonitorApi.MC_GAIN_TYPE.MC_GREEN_GAIN, value), "green gain", nameof(SetMonitorGreenHue), shouldLog);

	public StatusModel SetMonitorBlueHue(uint value, bool shouldLog = true) =>
		Result(MonitorApi.SetMonitorRedGreenOrBlueGain(HMonitor, MonitorApi.MC_GAIN_TYPE.MC_BLUE_GAIN, value), "blue gain", nameof(SetMonitorBlueHue), shouldLog);

	/// <summary>
	/// Sets the three gains, then has the monitor store its current settings (brightness and
	/// contrast as they stand) in its own memory.
	/// </summary>
	public StatusModel SaveMonitorSettings(uint red, uint green, uint blue)
	{
		var results = new List<StatusModel>
		{
			SetMonitorRedHue(red, false),
			SetMonitorGreenHue(green, false),
			SetMonitorBlueHue(blue, false),
			Result(MonitorApi.SaveCurrentMonitorSettings(HMonitor), "settings", nameof(SaveMonitorSettings), false)
		};
		return ErrorLogger.LogError(nameof(SaveMonitorSettings), results);
	}

	private static StatusModel Result(bool succeeded, string what, string source, bool shouldLog)
	{
		if (succeeded)
			return new StatusModel();
		var status = new StatusModel
		{
			ErrorCode = (int)DisplayErrorCode.ChangeFailed,
			Error = $"Could not change the monitor's {what} (Windows error {Marshal.GetLastPInvokeError()}). Check that DDC/CI is on in the monitor's menu."
		};
		return shouldLog ? ErrorLogger.LogError(source, new List<StatusModel> { status }) : status;
	}
}

/// <summary>
/// A red, green and blue value of a monitor, each with its range.
/// </summary>
public class ColorChannels
{
	public MinMaxValUint Red { get; }
	public MinMaxValUint Green { get; }
	public MinMaxValUint Blue { get; }

	public ColorChannels(MinMaxValUint red, MinMaxValUint green, MinMaxValUint blue)
	{
		Red = red;
		Green = green;
		Blue = blue;
	}
}
