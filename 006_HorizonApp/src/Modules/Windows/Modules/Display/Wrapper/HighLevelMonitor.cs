using Horizon.App.Modules.Windows.Modules.Display.Interop;

namespace Horizon.App.Modules.Windows.Modules.Display.Wrapper;

/// <summary>
/// The physical monitors behind one display monitor (GetPhysicalMonitorsFromHMONITOR); a
/// duplicated display can hold several.
/// </summary>
public class HighLevelMonitor
{
	public List<PhysicalMonitor> PhysicalMonitors { get; } = new();

	public HighLevelMonitor(IntPtr hMonitor, string name, string deviceName)
	{
		if (!Win32.Dxva2.GetNumberOfPhysicalMonitorsFromHMONITOR(hMonitor, out uint count) || count == 0)
			return;
		var physicalMonitors = new Win32.PHYSICAL_MONITOR[count];
		if (!Win32.Dxva2.GetPhysicalMonitorsFromHMONITOR(hMonitor, count, physicalMonitors))
			return;
		foreach (var physicalMonitor in physicalMonitors)
		{
			PhysicalMonitors.Add(new PhysicalMonitor(physicalMonitor.hPhysicalMonitor, name));
		}
	}
}
