/*
 * Once the splash content has rendered, this animates a progress bar and then enumerates the
 * monitors. If there are none, it shows a message and shuts the application down. Otherwise it
 * flattens each monitor into its physical monitors and builds one configuration model per physical
 * monitor from its brightness, contrast and gain, plus the parent monitor's names and area. If no
 * "Default" profile exists yet, it seeds the profiles. Finally it opens the settings window and
 * hides itself. The constructor decides first-run state by checking whether the profiles resource
 * file exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Horizon.App.Models.Display;
using Horizon.App.Modules.Windows.Modules.Display.Wrapper;
using LogHandler;
using System.Windows;
using Horizon.App.Services;

namespace Horizon.App;

public partial class SplashScreen : Window
{
	private readonly ProfilesServices _profilesServices;
	/// <summary>
	/// Stays true only when the profiles resource file is absent at construction, and is handed to
	/// SettingsWindow.
	/// </summary>
	private bool firstTimeRun = true;
	public SplashScreen()
	{
		if (File.Exists(Paths.ProfilesResourcesPath))
			firstTimeRun = false;

		UpdateServices.SetCurrentAppVersion();
		// Centres the window with zero offsets once layout has loaded.
		Loaded += (s, a) => { this.CenterWindowOnScreen(0, 0); };

		_profilesServices = new ProfilesServices();
		InitializeComponent();

	}
	protected override async void OnContentRendered(EventArgs e)
	{
		base.OnContentRendered(e);

		// One hundredth of the track width per tick, so the thumb fills in about 100 ticks of at
		// least 10 ms each. For example, a width of 300 gives steps of 3.
		var steps = ProgressBarBack.Width / 100;

		while (ProgressbarThumb.Width < ProgressBarBack.Width)
		{
			await Task.Delay(10);

			ProgressbarThumb.Width += steps;
		}

		var mmc = new MultiMonController();
		var monitors = mmc.Monitors;

		// Shutdown does not end this method, so the return is what stops it from going on to build
		// models.
		if (!monitors.Any())
		{
			new HorizonMessageBox(
				"Monitors not found. Check your cable connections and try again", -10, true, true)
			{ Owner = this }.ShowDialog();
			Application.Current.Shutdown();
			return;
		}

		// Each monitor is wrapped from its handle, name and device name, and its PhysicalMonitors
		// are flattened, so one monitor can add several entries.
		List<PhysicalMonitor> physicalMonitors = monitors.Select(c =>
			new HighLevelMonitor(c.HMonitor, c.Name, c.DeviceName)).ToList().SelectMany(
			c =>
			c.PhysicalMonitors).ToList();

		// Models line up one-to-one with physicalMonitors. Names and resolution come from the
		// monitor whose Name equals the physical monitor's MonitorName; with no match,
		// FirstOrDefault leaves default values.
		List<DisplayMainModelConfiguration> displayMainModels = physicalMonitors.Select(c =>
		{
			DisplayMainModelConfiguration s = new()
			{
				BrightnessConfiguration = new BrightnessConfiguration()
				{
					CurrentBrightness = c.Brightness.Val,
					MaximumBrightness = c.Brightness.Max,
					MinimumBrightness = c.Brightness.Min
				},

				ContrastConfiguration = new ContrastConfiguration()
				{
					CurrentContrast = c.Contrast.Val,
					MaximumContrast = c.Contrast.Max,
					MinimumContrast = c.Contrast.Min
				},
				ModelInfoConfiguration = new ModelInfoConfiguration()
				{
					ModelName = monitors.Where(x => x.Name == c.MonitorName).Select(m => m.FriendlyName).FirstOrDefault(),
					Monitor = monitors.Where(x => x.Name == c.MonitorName).Select(m => m.Name).FirstOrDefault()
				},
				ResolutionConfiguration = new ResolutionConfiguration()
				{
					X = monitors.Where(x => x.Name == c.MonitorName).Select(m => m.FullArea).Select(w => w.Width).FirstOrDefault(),
					Y = monitors.Where(x => x.Name == c.MonitorName).Select(m => m.FullArea).Select(w => w.Height).FirstOrDefault()
				},
				RgbConfiguration = new RgbConfiguration()
				{
					Blue = new RgbConfiguration.BlueFactor()
					{
						CurrentValue = c.Gain.Blue.Val,
						MaxValue = c.Gain.Blue.Max,
						MinValue = c.Gain.Blue.Min
					},
					Green = new RgbConfiguration.GreenFactor()
					{
						CurrentValue = c.Gain.Green.Val,
						MaxValue = c.Gain.Green.Max,
						MinValue = c.Gain.Green.Min
					},
					Red = new RgbConfiguration.RedFactor()
					{
						CurrentValue = c.Gain.Red.Val,
						MinValue = c.Gain.Red.Min,
						MaxValue = c.Gain.Red.Max,
					}
				}
			};

			return s;
		}).ToList();

		// Seeding is skipped once a "Default" profile exists. It takes values from the first
		// physical monitor; when that is null, only the built-in profiles are added.
		if (!DefaultProfileIsAdded())
		{
			AddDefaultProfiles(physicalMonitors.FirstOrDefault());
		}

		// Owned by the application's main window, while the splash is hidden rather than closed.
		var settingsPage = new SettingsWindow(displayMainModels, physicalMonitors, _profilesServices, firstTimeRun)
		{ Owner = Application.Current.MainWindow, ShowInTaskbar = true };
		settingsPage.Show();

		Hide();

	}

	private bool DefaultProfileIsAdded()
	{
		// The name match is exact and case-sensitive.
		var profiles = _profilesServices.GetProfiles().Profiles;
		if (profiles.Any(p => p.Profile.Name == "Default"))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Adds a "Default" system profile from the monitor's current brightness, contrast and gain
	/// values, then the built-in profiles, and returns the combined status of the built-in ones.
	/// </summary>
	public StatusModel AddDefaultProfiles(PhysicalMonitor currentMonitor)
	{
		// Collects only the built-in profiles' results, so a failure creating "Default" does not
		// affect the returned status.
		var errors = new List<StatusModel>();

		if (currentMonitor != null)
		{
			_profilesServices.CreateProfile(new ProfilesModel()
			{
				Profile = new Profiles()
				{
					Id = 0,
					Name = "Default",
					Brightness = currentMonitor.Brightness.Val,
					Contrast = currentMonitor.Contrast.Val,
					Red = currentMonitor.Gain.Red.Val,
					Green = currentMonitor.Gain.Green.Val,
					Blue = currentMonitor.Gain.Blue.Val,
					IsSystemProfile = true
				}
			});
		}

		foreach (var profile in DefaultProfiles.Profiles)
		{
			errors.Add(_profilesServices.CreateProfile(profile));
		}

		// The combined status comes back from ErrorLogger.LogError over every collected result.
		return ErrorLogger.LogError(nameof(AddDefaultProfiles), errors);
	}

	private async void Window_Loaded(object sender, RoutedEventArgs e)
	{
	}

	private void ProgressBar_Loaded(object sender, RoutedEventArgs e)
	{
	}
}
