namespace Horizon.App.Models.Display;

/// <summary>
/// What SplashScreen read from one physical monitor; SettingsWindow loads its sliders from it and
/// restores these values on close.
/// </summary>
public class DisplayMainModelConfiguration
{
	public BrightnessConfiguration BrightnessConfiguration { get; set; } = new();
	public ContrastConfiguration ContrastConfiguration { get; set; } = new();
	public ModelInfoConfiguration ModelInfoConfiguration { get; set; } = new();
	public ResolutionConfiguration ResolutionConfiguration { get; set; } = new();
	public RgbConfiguration RgbConfiguration { get; set; } = new();
}

public class BrightnessConfiguration
{
	public uint CurrentBrightness { get; set; }
	public uint MaximumBrightness { get; set; }
	public uint MinimumBrightness { get; set; }
}

public class ContrastConfiguration
{
	public uint CurrentContrast { get; set; }
	public uint MaximumContrast { get; set; }
	public uint MinimumContrast { get; set; }
}

/// <summary>
/// ModelName is shown in the display picker; Monitor is the display's device name, the key that
/// matches PhysicalMonitor.MonitorName.
/// </summary>
public class ModelInfoConfiguration
{
	public string ModelName { get; set; } = "";
	public string Monitor { get; set; } = "";
}

public class ResolutionConfiguration
{
	public int X { get; set; }
	public int Y { get; set; }
}

/// <summary>
/// The red, green and blue gains of a monitor, each with its range.
/// </summary>
public class RgbConfiguration
{
	public RedFactor Red { get; set; } = new();
	public GreenFactor Green { get; set; } = new();
	public BlueFactor Blue { get; set; } = new();

	public class RedFactor : ColorFactor { }
	public class GreenFactor : ColorFactor { }
	public class BlueFactor : ColorFactor { }

	public abstract class ColorFactor
	{
		public uint CurrentValue { get; set; }
		public uint MaxValue { get; set; }
		public uint MinValue { get; set; }
	}
}
