using System.Runtime.InteropServices;
using Horizon.App.Modules.Windows.Modules.Display.Interop;

namespace Horizon.App.Modules.Windows.Modules.Display.Wrapper;

/// <summary>
/// The display monitors Windows reports (EnumDisplayMonitors), read once when it is made.
/// </summary>
public class MultiMonController
{
	public List<DisplayMonitor> Monitors { get; }

	public MultiMonController()
	{
		var monitors = new List<DisplayMonitor>();
		Win32.User32.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero,
			(IntPtr hMonitor, IntPtr hdc, ref Win32.RECT rect, IntPtr data) =>
			{
				monitors.Add(new DisplayMonitor(hMonitor));
				return true;
			}, IntPtr.Zero);
		Monitors = monitors;
	}
}

/// <summary>
/// One display monitor (HMONITOR): Name is its display device ("\\.\DISPLAY1"), DeviceName and
/// FriendlyName the monitor attached to it, as EnumDisplayDevices names it.
/// </summary>
public class DisplayMonitor
{
	public IntPtr HMonitor { get; }
	public string Name { get; } = "";
	public string DeviceName { get; } = "";
	public string FriendlyName { get; } = "";
	public Win32.RECT FullArea { get; }

	public DisplayMonitor(IntPtr hMonitor)
	{
		HMonitor = hMonitor;
		var info = new Win32.MONITORINFOEX { cbSize = Marshal.SizeOf<Win32.MONITORINFOEX>() };
		if (Win32.User32.GetMonitorInfo(hMonitor, ref info))
		{
			Name = info.szDevice;
			FullArea = info.rcMonitor;
		}
		var device = new Win32.DISPLAY_DEVICE { cb = Marshal.SizeOf<Win32.DISPLAY_DEVICE>() };
		if (Win32.User32.EnumDisplayDevices(Name, 0, ref device, 0))
		{
			DeviceName = device.DeviceName;
			FriendlyName = device.DeviceString;
		}
		if (string.IsNullOrEmpty(FriendlyName))
			FriendlyName = Name;
	}
}
