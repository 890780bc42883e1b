/*
 * Drives one monitor's brightness, contrast and red, green and blue gain live from sliders, and
 * manages named profiles of those five values through a profile service. The constructor loads the
 * profiles and takes the first display pair. It then builds the controls, fills the sliders and
 * text boxes from the model configuration, applies the system theme, and wires the paste filters
 * and five 300 ms debounce timers. Each slider change restarts its timer, and the timer's tick
 * writes the value to the current physical monitor. Text boxes clamp what is typed and feed their
 * slider, so the slider values are what gets written. Apply saves to the monitor and copies the
 * saved values into the model configuration, which becomes the baseline written back when the
 * window closes.
 */
using LogHandler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Horizon.App.Models.Display;
using Horizon.App.Modules.Windows.Modules.Display.Interop;
using Horizon.App.Modules.Windows.Modules.Display.Wrapper;
using System.Windows.Threading;
using HorizonApplication;
using Horizon.App.Services;
using Horizon.App.Unboarding;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.IO;
using Horizon.App.ContactUs;
using Horizon.App.AboutUs;
using Horizon.App.Registration;
using System.Diagnostics;
using Horizon.App.WallpapersPack.Views;

namespace Horizon.App
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        /// <summary>
        /// The model configuration for the display chosen in the picker. Its Current values are the
        /// last applied baseline: Apply refreshes them, and CloseBtn_MouseUp writes them back to
        /// the monitor.
        /// </summary>
        private DisplayMainModelConfiguration _currentModelConfiguration;
        /// <summary>
        /// The physical monitor that receives every live slider write, Apply, re-sync and
        /// close-time restore. It is paired with _currentModelConfiguration through the picker's
        /// Monitor string.
        /// </summary>
        private PhysicalMonitor _currentMonitorConfiguration;
        /// <summary>
        /// Becomes true only after Apply succeeds. Any live write or display switch clears it, and
        /// closing asks for confirmation while it is false.
        /// </summary>
        private bool isSettingsApplied = false;
        /// <summary>
        /// Stops repeated error boxes for write failures that happen before the first SetSettings
        /// finishes. It becomes true only while firstSetSettingsCompleted is still false, and
        /// SetSettings resets it to false at its end.
        /// </summary>
        private bool isChangeFailErrorShownOnInitial = false;
        /// <summary>
        /// Becomes true at the end of the first SetSettings and stays true. Hue writes pass its
        /// negation to the monitor wrapper, and the error paths use it to decide whether to latch
        /// the suppression flag.
        /// </summary>
        private bool firstSetSettingsCompleted = false;
        /// <summary>
        /// Id of the profile the current values came from, or -1 once any value is edited by hand.
        /// Apply passes it to the profile service unchanged.
        /// </summary>
        private int selectedModeId = -1;
        /// <summary>
        /// Model configurations and physical monitors for the same displays. The picker lists the
        /// former and the latter is matched by MonitorName, so both lists must carry the same
        /// monitor strings or a display switch throws.
        /// </summary>
        private readonly List<DisplayMainModelConfiguration> _mainModelConfigurations;
        private readonly List<PhysicalMonitor> _monitorConfigurations;
        private ProfilesServices _profileService;
        /// <summary>
        /// GetAndSetProfiles replaces this list instead of changing it, so callers assign
        /// DataContext again afterwards for the list box to see the new list.
        /// </summary>
        public List<Profiles> Profiles = new List<Profiles>();
        /// <summary>
        /// Records which theme is applied, so both toggle handlers know which way to switch.
        /// DarkenMode and LightenMode set it even when their resource loading fails.
        /// </summary>
        bool IsDarkMode = true;
        /// <summary>
        /// When true, Window_ContentRendered opens the onboarding window over this one.
        /// </summary>
        bool FirstTimeRun = true;
        /// <summary>
        /// The order of steps matters. Profiles and the first display pair are loaded before
        /// InitializeComponent, and InitializeSettings throws InvalidOperationException if either
        /// list is empty, so the window is never built without a display. SetSettings(true) needs
        /// the named controls and so runs after InitializeComponent. The timer Tick handlers are
        /// attached last.
        /// </summary>
        public SettingsWindow(List<DisplayMainModelConfiguration> mainModelMonitorConfigurations,
            List<PhysicalMonitor> monitorConfigurations,
            ProfilesServices profilesServices,
            bool firstTimeRun)
        {
            FirstTimeRun = firstTimeRun;
            // Centring is deferred to the Loaded event, after the window has been laid out.
            Loaded += (s, a) => { this.CenterWindowOnScreen(); };
            _profileService = profilesServices;
            GetAndSetProfiles();
            // The list box binds to the profile list itself through DataContext.
            DataContext = Profiles;
            _mainModelConfigurations = mainModelMonitorConfigurations;
            _monitorConfigurations = monitorConfigurations;
            this.InitializeSettings();
            this.InitializeComponent();
            this.SetSettings(true);
            // The starting theme follows the system dark mode setting; the toggle button can
            // change it later.
            if (Win32.ShouldSystemUseDarkMode())
            {
                DarkenMode();
            }
            else
            {
                LightenMode();
            }
            // These handlers reject pasted text that is not an integer. Typed characters are
            // filtered separately by the CheckNumeric handlers wired to each box.
            DataObject.AddPastingHandler(BrightnessTextBox, new DataObjectPastingEventHandler(BrightnessPasteHandler));
            DataObject.AddPastingHandler(ContrastTextBox, new DataObjectPastingEventHandler(ContrastPasteHandler));
            DataObject.AddPastingHandler(RedTextBox, new DataObjectPastingEventHandler(RedHuePasteHandler));
            DataObject.AddPastingHandler(GreenTextBox, new DataObjectPastingEventHandler(GreenHuePasteHandler));
            DataObject.AddPastingHandler(BlueTextBox, new DataObjectPastingEventHandler(BlueHuePasteHandler));

            // Each timer debounces one slider. ValueChanged stops and restarts it, so the tick
            // fires only after 300 ms with no further change and writes the value once. For
            // example, dragging brightness from 40 to 60 within 200 ms sends only 60 to the
            // monitor.
            BrightnessTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            BrightnessTimer.Tick += BrightnessTimer_Tick;

            ContrastTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            ContrastTimer.Tick += ContrastTimer_Tick;

            RedHueTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            RedHueTimer.Tick += RedHueTimer_Tick;

            GreenHueTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            GreenHueTimer.Tick += GreenHueTimer_Tick;

            BlueHueTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            BlueHueTimer.Tick += BlueHueTimer_Tick;
        }

        #region Darken_light mode

        /// <summary>
        /// One-shot debounce timers, one per adjustable value. Each tick handler writes its value
        /// and then stops its own timer, so a timer runs again only when its slider changes.
        /// </summary>
        DispatcherTimer BrightnessTimer = new DispatcherTimer();
        DispatcherTimer ContrastTimer = new DispatcherTimer();
        DispatcherTimer RedHueTimer = new DispatcherTimer();
        DispatcherTimer GreenHueTimer = new DispatcherTimer();
        DispatcherTimer BlueHueTimer = new DispatcherTimer();

        private void BrightnessTimer_Tick(object sender, EventArgs e)
        {
            ApplyBrightness_Runtime();
            BrightnessTimer.Stop();
        }
        private void ContrastTimer_Tick(object sender, EventArgs e)
        {
            ApplyContrast_Runtime();
            ContrastTimer.Stop();
        }
        private void RedHueTimer_Tick(object sender, EventArgs e)
        {
            ApplyRedHue_Runtime();
            RedHueTimer.Stop();
        }
        private void GreenHueTimer_Tick(object sender, EventArgs e)
        {
            ApplyGreenHue_Runtime();
            GreenHueTimer.Stop();
        }
        private void BlueHueTimer_Tick(object sender, EventArgs e)
        {
            ApplyBlueHue_Runtime();
            BlueHueTimer.Stop();
        }
        /// <summary>
        /// Switches to the dark theme. It loads the dark background and the light icon variants,
        /// then overwrites the shared brush and colour-code entries in the application resources so
        /// that elements which look those keys up dynamically repaint. If anything throws, the
        /// error is logged and the remaining steps are skipped, but IsDarkMode still becomes true.
        /// </summary>
        private void DarkenMode()
        {
            try
            {
                MainBorder.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/DarkModeBackgroundWithBlur.png")));
                RedImage.Source = new BitmapImage(new Uri("pack://application:,,,/light-red.png"));
                GreenImage.Source = new BitmapImage(new Uri("pack://application:,,,/light-green.png"));
                BlueImage.Source = new BitmapImage(new Uri("pack://application:,,,/light-blue.png"));
                BrightnessImage.Source = new BitmapImage(new Uri("pack://application:,,,/light-brightness.png"));
                ContrastImage.Source = new BitmapImage(new Uri("pack://application:,,,/light-contrast.png"));

                // These keys live in Application.Current.Resources, so the change reaches every
                // window that resolves them dynamically, not only this one.
                Application.Current.Resources["PrimaryColor"] = ThemeColors.DarkTheme_Primary;
                Application.Current.Resources["SecondaryColor"] = ThemeColors.DarkTheme_Secondary;
                Application.Current.Resources["DarkBlue"] = ThemeColors.DarkTheme_DarkBlue;
                Application.Current.Resources["TextColor"] = ThemeColors.DarkTheme_Text;
                Application.Current.Resources["EmptySliderTrackColor"] = ThemeColors.DarkTheme_EmptySliderTrack;
                Application.Current.Resources["MainButtonBackgroundColor"] = ThemeColors.DarkTheme_MainButtonBackground;
                Application.Current.Resources["MainButtonTextColor"] = ThemeColors.DarkTheme_MainButtonText;

                Application.Current.Resources["PrimaryColorCode"] = ThemeColors.DarkTheme_PrimaryCode;
                Application.Current.Resources["SecondaryColorCode"] = ThemeColors.DarkTheme_SecondaryCode;
                Application.Current.Resources["DarkBlueCode"] = ThemeColors.DarkTheme_DarkBlueCode;
                Application.Current.Resources["TextColorCode"] = ThemeColors.DarkTheme_TextCode;

                // The warning and ports images are also application-wide resources, so other
                // windows that use these keys pick up the matching variant.
                Application.Current.Resources["WarningImage"] = new BitmapImage(new Uri("pack://application:,,,/light-warning.png"));
                Application.Current.Resources["PortsImage"] = new BitmapImage(new Uri("pack://application:,,,/Unboarding/light-ports.png"));

                // In dark mode the toggle takes the sun style; LightenMode gives it the moon
                // style.
                ToggleThemeBtn.Style = Application.Current.Resources["SunButtonStyle"] as Style;

                // Borders are set directly because the GotFocus and LostFocus handlers assign
                // BorderBrush as a local value. That local value would otherwise keep the previous
                // theme's colour.
                BrightnessTextBoxBorder.BorderBrush = ThemeColors.DarkTheme_Text;
                ContrastTextBoxBorder.BorderBrush = ThemeColors.DarkTheme_Text;
                RedTextBoxBorder.BorderBrush = ThemeColors.DarkTheme_Text;
                GreenTextBoxBorder.BorderBrush = ThemeColors.DarkTheme_Text;
                BlueTextBoxBorder.BorderBrush = ThemeColors.DarkTheme_Text;
            }
            catch (Exception ex)
            {
                var err1 = new StatusModel
                {
                    ErrorCode = -1,
                    Error = ex.Message
                };
                ErrorLogger.LogError("DarkenMode", new List<StatusModel> { err1 });
            }
            IsDarkMode = true;
        }
        /// <summary>
        /// Mirrors DarkenMode with the light background, the dark icon variants and the light theme
        /// entries. It ends with IsDarkMode false whether or not loading succeeded.
        /// </summary>
        private void LightenMode()
        {
            try
            {
                MainBorder.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/LightModeBackgroundWithBlur.png")));
                RedImage.Source = new BitmapImage(new Uri("pack://application:,,,/dark-red.png"));
                GreenImage.Source = new BitmapImage(new Uri("pack://application:,,,/dark-green.png"));
                BlueImage.Source = new BitmapImage(new Uri("pack://application:,,,/dark-blue.png"));
                BrightnessImage.Source = new BitmapImage(new Uri("pack://application:,,,/dark-brightness.png"));
                ContrastImage.Source = new BitmapImage(new Uri("pack://application:,,,/dark-contrast.png"));

                Application.Current.Resources["PrimaryColor"] = ThemeColors.LightTheme_Primary;
                Application.Current.Resources["SecondaryColor"] = ThemeColors.LightTheme_Secondary;
                Application.Current.Resources["DarkBlue"] = ThemeColors.LightTheme_DarkBlue;
                Application.Current.Resources["TextColor"] = ThemeColors.LightTheme_Text;
                Application.Current.Resources["MainButtonBackgroundColor"] = ThemeColors.LightTheme_MainButtonBackground;
                Application.Current.Resources["MainButtonTextColor"] = ThemeColors.LightTheme_MainButtonText;
                Application.Current.Resources["EmptySliderTrackColor"] = ThemeColors.LightTheme_EmptySliderTrack;

                Application.Current.Resources["PrimaryColorCode"] = ThemeColors.LightTheme_PrimaryCode;
                Application.Current.Resources["SecondaryColorCode"] = ThemeColors.LightTheme_SecondaryCode;
                Application.Current.Resources["DarkBlueCode"] = ThemeColors.LightTheme_DarkBlueCode;
                Application.Current.Resources["TextColorCode"] = ThemeColors.LightTheme_TextCode;

                Application.Current.Resources["WarningImage"] = new BitmapImage(new Uri("pack://application:,,,/dark-warning.png"));
                Application.Current.Resources["PortsImage"] = new BitmapImage(new Uri("pack://application:,,,/Unboarding/dark-ports.png"));

                ToggleThemeBtn.Style = Application.Current.Resources["MoonButtonStyle"] as Style;

                BrightnessTextBoxBorder.BorderBrush = ThemeColors.LightTheme_Text;
                ContrastTextBoxBorder.BorderBrush = ThemeColors.LightTheme_Text;
                RedTextBoxBorder.BorderBrush = ThemeColors.LightTheme_Text;
                GreenTextBoxBorder.BorderBrush = ThemeColors.LightTheme_Text;
                BlueTextBoxBorder.BorderBrush = ThemeColors.LightTheme_Text;
            }
            catch (Exception ex)
            {
                var err1 = new StatusModel
                {
                    ErrorCode = -1,
                    Error = ex.Message
                };
                ErrorLogger.LogError("DarkenMode", new List<StatusModel> { err1 });
            }
            IsDarkMode = false;
        }

        #endregion

        /// <summary>
        /// DragMove runs only for the left button because it throws InvalidOperationException when
        /// the left mouse button is not pressed.
        /// </summary>
        private void Topbar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        /// <summary>
        /// Fills every control from _currentModelConfiguration, in this order: picker source,
        /// display info, contrast, brightness and RGB sliders, then the profile selection. Only the
        /// first call forces the picker to index 0; later calls from a display switch keep the
        /// user's choice. The latch is cleared and firstSetSettingsCompleted is set at the end, so
        /// every write failure after this point shows a message.
        /// </summary>
        private void SetSettings(bool firstCall = false)
        {
            InitializeDisplays();
            if (firstCall)
                DisplayPicker.SelectedIndex = 0;
            SetupDisplayInformation();
            SetupCurrentContrastSettings();
            SetupCurrentBrightnessSettings();
            SetupCurrentRgbSettings();
            // Runs after the slider setup, so selecting the stored profile in the list box happens
            // on top of the configuration values just loaded.
            SetIfIsOnMode();
            isChangeFailErrorShownOnInitial = false;
            firstSetSettingsCompleted = true;
        }
        /// <summary>
        /// Selects the service's stored profile in the list box by matching its Id. If the call
        /// succeeds but the Id is not in Profiles, nothing is selected. Error code -10 is the one
        /// failure that shows no message; any other failure opens an error box owned by this
        /// window.
        /// </summary>
        private void SetIfIsOnMode()
        {
            var profilesResult = _profileService.GetSelectedProfile();
            if (profilesResult.ErrorCode == 0)
            {
                // The lookup is by Id because Profiles holds new objects built by
                // GetAndSetProfiles, and the list box has to be given an item from that list.
                var profile = Profiles.FirstOrDefault(p => p.Id == profilesResult.Profile.Id);
                if (profile != null)
                    ProfilesListBox.SelectedIndex = ProfilesListBox.Items.IndexOf(profile);
            }
            else
            {
                if (profilesResult.ErrorCode != -10)
                {
                    var messageBox = new HorizonMessageBox(profilesResult.Error, profilesResult.ErrorCode,
                        isError: true, shouldLog: true)
                    { Owner = this };
                    messageBox.ShowDialog();
                }
            }
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
        }
        protected override void OnClosed(EventArgs e)
        {
        }

        /// <summary>
        /// Starts on the first entry of each list. FirstOrDefault returns null on an empty list,
        /// and the ?? turns that into an InvalidOperationException that aborts construction.
        /// </summary>
        private void InitializeSettings()
        {
            this._currentModelConfiguration = this._mainModelConfigurations.FirstOrDefault() ?? throw new InvalidOperationException();
            this._currentMonitorConfiguration = this._monitorConfigurations.FirstOrDefault() ?? throw new InvalidOperationException();
        }
        /// <summary>
        /// ItemsSource is set only once, so later SetSettings calls do not reset the picker's items
        /// or selection. Items show ModelName, and their SelectedValue is the Monitor string used
        /// to match configurations.
        /// </summary>
        private void InitializeDisplays()
        {
            if (DisplayPicker.ItemsSource == null)
            {
                DisplayPicker.ItemsSource = _mainModelConfigurations.Select(c => c.ModelInfoConfiguration).ToList();
                DisplayPicker.DisplayMemberPath = "ModelName";
                DisplayPicker.SelectedValuePath = "Monitor";
            }
        }
        private void SetupDisplayInformation()
        {
            // Shows the resolution as width x height; for example, X 1920 and Y 1080 give
            // 1920x1080. The refresh rate is GetMonitorInfo's result for a null argument followed
            // by a Hz suffix.
            this.DisplayResulotionLabel.Content = $"{this._currentModelConfiguration.ResolutionConfiguration.X}x{this._currentModelConfiguration.ResolutionConfiguration.Y}";
            string? monitorIp = null;
            this.DisplayFrequencyLabel.Content = this._currentMonitorConfiguration.GetMonitorInfo(monitorIp) + " Hz";
        }
        /// <summary>
        /// Sets each gain slider's maximum, then its minimum, then its value, and afterwards copies
        /// the configuration's current values into the three text boxes.
        /// </summary>
        private void SetupCurrentRgbSettings()
        {
            this.GreenHueSlider.Maximum = this._currentModelConfiguration.RgbConfiguration.Green.MaxValue;
            this.GreenHueSlider.Minimum = this._currentModelConfiguration.RgbConfiguration.Green.MinValue;
            this.GreenHueSlider.Value = this._currentModelConfiguration.RgbConfiguration.Green.CurrentValue;

            this.BlueHueSlider.Maximum = this._currentModelConfiguration.RgbConfiguration.Blue.MaxValue;
            this.BlueHueSlider.Minimum = this._currentModelConfiguration.RgbConfiguration.Blue.MinValue;
            this.BlueHueSlider.Value = this._currentModelConfiguration.RgbConfiguration.Blue.CurrentValue;

            this.RedHueSlider.Maximum = this._currentModelConfiguration.RgbConfiguration.Red.MaxValue;
            this.RedHueSlider.Minimum = this._currentModelConfiguration.RgbConfiguration.Red.MinValue;
            this.RedHueSlider.Value = this._currentModelConfiguration.RgbConfiguration.Red.CurrentValue;

            GreenTextBox.Text = _currentModelConfiguration.RgbConfiguration.Green.CurrentValue.ToString();
            RedTextBox.Text = _currentModelConfiguration.RgbConfiguration.Red.CurrentValue.ToString();
            BlueTextBox.Text = _currentModelConfiguration.RgbConfiguration.Blue.CurrentValue.ToString();
        }
        /// <summary>
        /// Value is assigned before the range here. A WPF slider keeps the requested value and
        /// coerces it again whenever Minimum or Maximum change, so it still ends up inside the new
        /// range.
        /// </summary>
        private void SetupCurrentBrightnessSettings()
        {
            BrightnessSlider.Value = _currentModelConfiguration.BrightnessConfiguration.CurrentBrightness;
            BrightnessSlider.Minimum = _currentModelConfiguration.BrightnessConfiguration.MinimumBrightness;
            BrightnessSlider.Maximum = _currentModelConfiguration.BrightnessConfiguration.MaximumBrightness;
            BrightnessTextBox.Text = _currentModelConfiguration.BrightnessConfiguration.CurrentBrightness.ToString();
        }
        /// <summary>
        /// Contrast sets its range before the value. The text box shows the configuration's value
        /// as it is, not the slider's coerced one.
        /// </summary>
        private void SetupCurrentContrastSettings()
        {
            ContrastSlider.Minimum = _currentModelConfiguration.ContrastConfiguration.MinimumContrast;
            ContrastSlider.Maximum = _currentModelConfiguration.ContrastConfiguration.MaximumContrast;
            ContrastSlider.Value = _currentModelConfiguration.ContrastConfiguration.CurrentContrast;
            ContrastTextBox.Text = _currentModelConfiguration.ContrastConfiguration.CurrentContrast.ToString();
        }
        /// <summary>
        /// A display switch looks up both the model configuration and the physical monitor by the
        /// selected Monitor string; if either list has no match, an InvalidOperationException is
        /// thrown. SetSettings then reloads every control from the new configuration, and
        /// isSettingsApplied is cleared afterwards, so closing will ask for confirmation.
        /// </summary>
        private void DisplayPicker_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is the item's Monitor property, set through SelectedValuePath in
            // InitializeDisplays. The as-cast gives null if it is not a string.
            var selectedItem = DisplayPicker.SelectedValue as string;
            this._currentModelConfiguration = this._mainModelConfigurations.FirstOrDefault(
                    c => c.ModelInfoConfiguration.Monitor.Equals(selectedItem)) ??
                throw new InvalidOperationException();

            this._currentMonitorConfiguration = this._monitorConfigurations.FirstOrDefault(
                c => c.MonitorName.Equals(selectedItem)) ?? throw new InvalidOperationException();


            string? monitorIp = null;
            this.DisplayFrequencyLabel.Content = this._currentMonitorConfiguration.GetMonitorInfo(monitorIp) + " Hz";

            this.SetSettings();

            this.isSettingsApplied = false;
        }
        /// <summary>
        /// This runs from the brightness timer. Slider changes clear selectedModeId in their
        /// ValueChanged handlers, so a later Apply records no profile unless a profile is chosen again.
        /// </summary>
        private void ApplyBrightness_Runtime()
        {
            // The text box is refreshed from the slider first. Both this display and the write
            // truncate, so a slider at 57.8 shows 57 and sends 57 after the uint cast.
            this.BrightnessTextBox.Text = ((int)this.BrightnessSlider.Value).ToString();
            var brightnessErrorResult = this._currentMonitorConfiguration.SetMonitorBrightness((uint)this.BrightnessSlider.Value);
            if (brightnessErrorResult.ErrorCode != 0)
            {
                // A failure shows a non-error message box unless the latch is set.
                if (!isChangeFailErrorShownOnInitial)
                {
                    var messageBox = new HorizonMessageBox(brightnessErrorResult.Error, brightnessErrorResult.ErrorCode,
                        shouldLog: true, isError: false);
                    messageBox.ShowDialog();
                    // The latch is set only when this failure happens before the first SetSettings
                    // completes. After that, each failure gets its own box.
                    isChangeFailErrorShownOnInitial = (firstSetSettingsCompleted ? false : true);
                }
            }
            this.isSettingsApplied = false;
        }
        private void ApplyContrast_Runtime()
        {
            this.ContrastTextBox.Text = ((int)this.ContrastSlider.Value).ToString();
            var contrastErrorResult = this._currentMonitorConfiguration.SetMonitorContrast((uint)this.ContrastSlider.Value);
            if (contrastErrorResult.ErrorCode != 0)
            {
                if (!isChangeFailErrorShownOnInitial)
                {
                    var messageBox = new HorizonMessageBox(contrastErrorResult.Error, contrastErrorResult.ErrorCode,
                        shouldLog: true, isError: false);
                    messageBox.ShowDialog();
                    isChangeFailErrorShownOnInitial = (firstSetSettingsCompleted ? false : true);

                }
            }
            this.isSettingsApplied = false;
        }
        /// <summary>
        /// Writes the red gain after adjusting the floors of the other two channels. If the average
        /// of two channels is below 5, the third channel's minimum is raised to 5; otherwise it
        /// goes back to the configured minimum. The slider then coerces a lower value up to the new
        /// minimum, which fires its ValueChanged and schedules its own write. For example, red 2
        /// and green 6 average 4, so blue's minimum becomes 5 and a blue value of 0 becomes 5.
        /// </summary>
        private void ApplyRedHue_Runtime()
        {
            this.RedTextBox.Text = ((int)this.RedHueSlider.Value).ToString();

            if (((RedHueSlider.Value + GreenHueSlider.Value) / 2) < 5)
            {
                BlueHueSlider.Minimum = 5;
            }
            else
            {
                BlueHueSlider.Minimum = _currentModelConfiguration.RgbConfiguration.Blue.MinValue;
            }
            // This check reads BlueHueSlider.Value after the step above, so a blue value just
            // raised to 5 is already counted.
            if (((RedHueSlider.Value + BlueHueSlider.Value) / 2) < 5)
            {
                GreenHueSlider.Minimum = 5;
            }
            else
            {
                GreenHueSlider.Minimum = _currentModelConfiguration.RgbConfiguration.Green.MinValue;
            }

            // The second argument is true only while the first SetSettings has not completed.
            var hueRedErrorResult = this._currentMonitorConfiguration.SetMonitorRedHue((uint)this.RedHueSlider.Value, !firstSetSettingsCompleted);
            if (hueRedErrorResult.ErrorCode != 0)
            {
                if (!isChangeFailErrorShownOnInitial)
                {
                    var messageBox = new HorizonMessageBox(hueRedErrorResult.Error, hueRedErrorResult.ErrorCode,
                        shouldLog: true, isError: false);
                    messageBox.ShowDialog();
                    isChangeFailErrorShownOnInitial = (firstSetSettingsCompleted ? false : true);
                }
            }
            this.isSettingsApplied = false;
        }
        /// <summary>
        /// Same rule as ApplyRedHue_Runtime, with green as the changed channel. Green and red
        /// decide blue's floor, and green and blue decide red's floor.
        /// </summary>
        private void ApplyGreenHue_Runtime()
        {
            this.GreenTextBox.Text = ((int)this.GreenHueSlider.Value).ToString();

            if (((GreenHueSlider.Value + RedHueSlider.Value) / 2) < 5)
            {
                BlueHueSlider.Minimum = 5;
            }
            else
            {
                BlueHueSlider.Minimum = _currentModelConfiguration.RgbConfiguration.Blue.MinValue;
            }
            if (((GreenHueSlider.Value + BlueHueSlider.Value) / 2) < 5)
            {
                RedHueSlider.Minimum = 5;
            }
            else
            {
                RedHueSlider.Minimum = _currentModelConfiguration.RgbConfiguration.Red.MinValue;
            }

            var hueGreenErrorResult = this._currentMonitorConfiguration.SetMonitorGreenHue((uint)this.GreenHueSlider.Value, !firstSetSettingsCompleted);
            if (hueGreenErrorResult.ErrorCode != 0)
            {
                if (!isChangeFailErrorShownOnInitial)
                {
                    var messageBox = new HorizonMessageBox(hueGreenErrorResult.Error, hueGreenErrorResult.ErrorCode,
                        shouldLog: true, isError: false);
                    messageBox.ShowDialog();
                    isChangeFailErrorShownOnInitial = (firstSetSettingsCompleted ? false : true);

                }
            }
            this.isSettingsApplied = false;
        }
        /// <summary>
        /// Same rule with blue as the changed channel. Blue and red decide green's floor, and blue
        /// and green decide red's floor.
        /// </summary>
        private void ApplyBlueHue_Runtime()
        {
            this.BlueTextBox.Text = ((int)this.BlueHueSlider.Value).ToString();

            if (((BlueHueSlider.Value + RedHueSlider.Value) / 2) < 5)
            {
                GreenHueSlider.Minimum = 5;
            }
            else
            {
                GreenHueSlider.Minimum = _currentModelConfiguration.RgbConfiguration.Green.MinValue;
            }
            if (((BlueHueSlider.Value + GreenHueSlider.Value) / 2) < 5)
            {
                RedHueSlider.Minimum = 5;
            }
            else
            {
                RedHueSlider.Minimum = _currentModelConfiguration.RgbConfiguration.Red.MinValue;
            }

            var hueBlueErrorResult = this._currentMonitorConfiguration.SetMonitorBlueHue((uint)this.BlueHueSlider.Value, !firstSetSettingsCompleted);
            if (hueBlueErrorResult.ErrorCode != 0)
            {
                if (!isChangeFailErrorShownOnInitial)
                {
                    var messageBox = new HorizonMessageBox(hueBlueErrorResult.Error, hueBlueErrorResult.ErrorCode,
                        shouldLog: true, isError: false);
                    messageBox.ShowDialog();
                    isChangeFailErrorShownOnInitial = (firstSetSettingsCompleted ? false : true);

                }
            }
            this.isSettingsApplied = false;
        }

        /// <summary>
        /// Clears the profile Id, because a hand-made change no longer matches a stored profile. It
        /// then copies the value into the text box and restarts the debounce timer, so the monitor
        /// is written 300 ms after the last change.
        /// </summary>
        private void BrightnessSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.selectedModeId = -1;
            BrightnessTextBox.Text = ((int)e.NewValue).ToString();
            BrightnessTimer.Stop();
            BrightnessTimer.Start();

        }

        private void ContrastSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.selectedModeId = -1;
            ContrastTextBox.Text = ((int)e.NewValue).ToString();
            ContrastTimer.Stop();
            ContrastTimer.Start();
        }

        /// <summary>
        /// The gain sliders follow the brightness pattern. The hue floors are applied only when the
        /// timer fires, not here.
        /// </summary>
        private void RedHueSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.selectedModeId = -1;
            RedTextBox.Text = ((int)e.NewValue).ToString();
            RedHueTimer.Stop();
            RedHueTimer.Start();
        }

        private void GreenHueSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.selectedModeId = -1;
            GreenTextBox.Text = ((int)e.NewValue).ToString();
            GreenHueTimer.Stop();
            GreenHueTimer.Start();
        }

        private void BlueHueSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.selectedModeId = -1;
            BlueTextBox.Text = ((int)e.NewValue).ToString();
            BlueHueTimer.Stop();
            BlueHueTimer.Start();
        }
        /// <summary>
        /// Saves the current gains to the monitor, then copies the wrapper's brightness, contrast
        /// and gain values into the model configuration, making them the baseline restored on
        /// close. Brightness and contrast are not passed to the save call; they are read back from
        /// the wrapper's Val fields, which ApplyProfile also writes.
        /// </summary>
        private void ApplyButton_OnClick(object sender, RoutedEventArgs e)
        {
            StatusModel monitorErrorResult = new StatusModel();
            monitorErrorResult = this._currentMonitorConfiguration.SaveMonitorSettings(
                (uint)this.RedHueSlider.Value,
                (uint)this.GreenHueSlider.Value,
                (uint)this.BlueHueSlider.Value
                );

            // These copies and SetSelectedProfile run even when the save fails. Only
            // isSettingsApplied is left false, through the early return below.
            _currentModelConfiguration.BrightnessConfiguration.CurrentBrightness = _currentMonitorConfiguration.Brightness.Val;
            _currentModelConfiguration.ContrastConfiguration.CurrentContrast = _currentMonitorConfiguration.Contrast.Val;

            _currentModelConfiguration.RgbConfiguration.Red.CurrentValue = _currentMonitorConfiguration.Gain.Red.Val;
            _currentModelConfiguration.RgbConfiguration.Green.CurrentValue = _currentMonitorConfiguration.Gain.Green.Val;
            _currentModelConfiguration.RgbConfiguration.Blue.CurrentValue = _currentMonitorConfiguration.Gain.Blue.Val;
            // selectedModeId is -1 if any value was changed by hand after the last profile
            // selection, and the service receives that -1 unchanged.
            _profileService.SetSelectedProfile(this.selectedModeId);
            // While the latch is set, the error box is skipped and execution goes on to set
            // isSettingsApplied.
            if (monitorErrorResult.ErrorCode != 0 && !isChangeFailErrorShownOnInitial)
            {
                var messageBox = new HorizonMessageBox(monitorErrorResult.Error, monitorErrorResult.ErrorCode, isError: true,
                    shouldLog: true)
                { Owner = this ?? Application.Current.MainWindow };
                messageBox.ShowDialog();
                isChangeFailErrorShownOnInitial = (firstSetSettingsCompleted ? false : true);
                return;
            }
            this.isSettingsApplied = true;
        }
        /// <summary>
        /// Overwrites the selected profile with the current slider values and sends it to
        /// EditProfile. The profile object is the instance held in Profiles, so the list in memory
        /// changes even if the service call fails. Exceptions are only logged, with no message box.
        /// </summary>
        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (ProfilesListBox.SelectedItem == null)
            {
                var messageBox = new HorizonMessageBox("No profile is selected to be edited !", 0,
                        isError: true, shouldLog: true)
                { Owner = this };
                messageBox.ShowDialog();
                return;
            }
            StatusModel result = new StatusModel();
            try
            {
                ProfilesModel monitorErrorResult = new ProfilesModel();
                monitorErrorResult.Profile = (Profiles)ProfilesListBox.SelectedItem;
                monitorErrorResult.Profile.Brightness = (uint)this.BrightnessSlider.Value;
                monitorErrorResult.Profile.Contrast = (uint)this.ContrastSlider.Value;
                monitorErrorResult.Profile.Red = (uint)this.RedHueSlider.Value;
                monitorErrorResult.Profile.Green = (uint)this.GreenHueSlider.Value;
                monitorErrorResult.Profile.Blue = (uint)this.BlueHueSlider.Value;
                result = this._profileService.EditProfile(monitorErrorResult);
                if (result.ErrorCode != 0)
                {
                    var messageBox = new HorizonMessageBox(result.Error, result.ErrorCode, isError: true,
                        shouldLog: true)
                    { Owner = this };
                    messageBox.ShowDialog();
                }
            }
            catch (Exception err)
            {
                result.ErrorCode = -1;
                result.Error = err.Message;
                ErrorLogger.LogError("EditProfileButtonClick", new List<StatusModel>() { result });
            }
        }
        /// <summary>
        /// Moves the sliders back to the selected profile's stored values. Each value that differs
        /// fires its slider's ValueChanged, which clears selectedModeId and restarts that channel's
        /// timer. The monitor is therefore updated about 300 ms later, and Apply will not record
        /// the profile unless it is selected again.
        /// </summary>
        private void RestoreDefaultsButton_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ProfilesListBox.SelectedItem == null)
                {
                    var messageBox = new HorizonMessageBox("No profile is edited !", 0,
                        isError: true, shouldLog: true)
                    { Owner = this };
                    messageBox.ShowDialog();
                    return;
                }
                var profile = (Profiles)ProfilesListBox.SelectedItem;

                this.BrightnessSlider.Value = profile.Brightness;
                this.ContrastSlider.Value = profile.Contrast;
                this.RedHueSlider.Value = profile.Red;
                this.GreenHueSlider.Value = profile.Green;
                this.BlueHueSlider.Value = profile.Blue;
            }
            catch (Exception err)
            {
                StatusModel result = new StatusModel() { ErrorCode = -1, Error = err.Message };
                List<StatusModel> resultList = new List<StatusModel>() { result };
                ErrorLogger.LogError("RestoreDefaults", resultList);
            }

        }
        /// <summary>
        /// SelectedItem is null when nothing is selected, and nothing is applied then. Otherwise
        /// the Id is recorded before ApplyProfile so the profile is known even if applying is
        /// interrupted.
        /// </summary>
        private void ProfilesListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var selectedProfile = (Profiles)ProfilesListBox.SelectedItem;
            if (selectedProfile != null)
            {
                selectedModeId = selectedProfile.Id;
                ApplyProfile(selectedProfile);
            }

        }

        /// <summary>
        /// Writes the profile into the wrapper's Val fields first, so Apply reads the profile's
        /// brightness and contrast. It then moves the sliders, whose debounce timers send each
        /// changed value to the monitor.
        /// </summary>
        private void ApplyProfile(Profiles profile)
        {
            _currentMonitorConfiguration.Brightness.Val = profile.Brightness;
            _currentMonitorConfiguration.Contrast.Val = profile.Contrast;
            _currentMonitorConfiguration.Gain.Red.Val = profile.Red;
            _currentMonitorConfiguration.Gain.Green.Val = profile.Green;
            _currentMonitorConfiguration.Gain.Blue.Val = profile.Blue;

            RedHueSlider.Value = profile.Red;
            GreenHueSlider.Value = profile.Green;
            BlueHueSlider.Value = profile.Blue;
            BrightnessSlider.Value = profile.Brightness;
            ContrastSlider.Value = profile.Contrast;

            CurrentProfileLabel.Content = profile.Name;

            // The slider changes above reset this Id to -1, so it is set again after them.
            selectedModeId = profile.Id;
        }
        /// <summary>
        /// Rebuilds Profiles as a new list of copies of the service's profiles. On failure the old
        /// list is kept, and a plain MessageBox shows the error with the code as its caption.
        /// </summary>
        private void GetAndSetProfiles()
        {
            ProfilesListModel result = new ProfilesListModel();
            result = _profileService.GetProfiles();
            if (result.ErrorCode == 0)
            {
                this.Profiles = result.Profiles.Select(p => new Profiles
                {
                    Id = p.Profile.Id,
                    Name = p.Profile.Name,
                    Brightness = p.Profile.Brightness,
                    Contrast = p.Profile.Contrast,
                    Red = p.Profile.Red,
                    Green = p.Profile.Green,
                    Blue = p.Profile.Blue,
                    IsSystemProfile = p.Profile.IsSystemProfile
                }).ToList();
            }
            else
            {
                MessageBox.Show(result.Error, result.ErrorCode.ToString());
            }
        }

        #region Import Export profile

        private void ImportBtn_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Opens the new-profile dialog for the current monitor. Only a true DialogResult reloads
        /// and rebinds the list and then selects its last entry, which relies on the service
        /// listing the new profile last.
        /// </summary>
        private void NewProfileBtn_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveNewProfileDialog(_currentMonitorConfiguration, _profileService)
            { Owner = this };
            dialog.ShowDialog();
            if (dialog.DialogResult.HasValue)
            {
                if (dialog.DialogResult.Value == true)
                {
                    GetAndSetProfiles();
                    DataContext = Profiles;
                    ProfilesListBox.SelectedItem = Profiles.Last();
                }
            }
        }
        /// <summary>
        /// Asks for confirmation, then deletes the selected profile by Id. If no profile is
        /// selected, it only shows a message; a service failure shows its error and returns.
        /// </summary>
        private void DeleteProfileBtn_Click(object sender, RoutedEventArgs e)
        {
            if (ProfilesListBox.SelectedItem != null)
            {
                HorizonMessageBoxWithYesNo messageBox = new HorizonMessageBoxWithYesNo("Do you really want to delete profile " + ((Profiles)ProfilesListBox.SelectedItem).Name + " ?", "Yes", "No", 0, 0, true)
                { Owner = this };
                messageBox.ShowDialog();
                if (messageBox.confirmed)
                {
                    StatusModel result = _profileService.DeleteProfile(((Profiles)ProfilesListBox.SelectedItem).Id);
                    if (result.ErrorCode == 0)
                    {
                        GetAndSetProfiles();
                        DataContext = Profiles;
                        // Selects the profile whose name lowercases to default, so Default or
                        // DEFAULT also match. First throws InvalidOperationException if no such
                        // profile remains.
                        ProfilesListBox.SelectedItem = Profiles.Where(p => p.Name.ToLower() == "default").First();
                    }
                    else
                    {
                        var resultMessageBox = new HorizonMessageBox(result.Error, result.ErrorCode,
                                                shouldLog: true, isError: true)
                        { Owner = this };
                        resultMessageBox.ShowDialog();
                        return;
                    }
                }
            }
            else
            {
                var messageBox = new HorizonMessageBox("No profiles selected to be deleted !", 0,
                        isError: true, shouldLog: true)
                { Owner = this };
                messageBox.ShowDialog();
            }
        }
        /// <summary>
        /// Requires a selection, then runs ExportProfile and shows an error box only for a nonzero
        /// code. Cancelling the save dialog leaves the result as newly constructed.
        /// </summary>
        private void ExportProfileBtn_Click(object sender, RoutedEventArgs e)
        {
            if (ProfilesListBox.SelectedItem == null)
            {
                var messageBox = new HorizonMessageBox("No profile is selected to be exported !", 0,
                        isError: true, shouldLog: true)
                { Owner = this };
                messageBox.ShowDialog();
                return;
            }
            var result = new StatusModel();
            result = ExportProfile();
            if (result.ErrorCode != 0)
            {
                var resultMessageBox = new HorizonMessageBox(result.Error, result.ErrorCode,
                                              shouldLog: true, isError: true)
                { Owner = this };
                resultMessageBox.ShowDialog();
            }
        }
        /// <summary>
        /// Runs ImportProfile. On success the profiles are reloaded once more; on failure the error
        /// is shown.
        /// </summary>
        private void ImportProfileBtn_Click(object sender, RoutedEventArgs e)
        {
            var result = new StatusModel();
            result = ImportProfile();
            if (result.ErrorCode != 0)
            {
                var resultMessageBox = new HorizonMessageBox(result.Error, result.ErrorCode,
                                              shouldLog: true, isError: true)
                { Owner = this };
                resultMessageBox.ShowDialog();
            }
            else
            {
                GetAndSetProfiles();
            }
        }
        /// <summary>
        /// Writes the selected profile as JSON to the chosen file, with each property of the
        /// profile object serialized. Exceptions return whatever ErrorLogger.LogError gives for the
        /// logged error.
        /// </summary>
        private StatusModel ExportProfile()
        {
            StatusModel result = new StatusModel();
            try
            {
                var selectedProfile = (Profiles)ProfilesListBox.SelectedItem;

                // With DefaultExt set, a name typed without an extension is saved with .txt added.
                SaveFileDialog dialog = new SaveFileDialog
                {
                    DefaultExt = "txt",
                    FileName = selectedProfile.Name
                };
                bool? dialogResult = dialog.ShowDialog();
                if (dialogResult == true)
                {
                    // The object in Profiles itself is renamed to the file name without its
                    // extension and marked non-system before serializing. For example, saving as
                    // Night.txt renames it to Night, and the service is not told of this change.
                    selectedProfile.Name = Path.GetFileNameWithoutExtension(dialog.FileName);
                    selectedProfile.IsSystemProfile = false;
                    string json = JsonConvert.SerializeObject(selectedProfile);
                    File.WriteAllText(dialog.FileName, json);
                    Logger.LogMessage("ExportProfile", "Successfuly exported profile \"" + selectedProfile.Name + "\"");
                }
            }
            catch (Exception err)
            {
                result.ErrorCode = -1;
                result.Error = err.Message;
                return (ErrorLogger.LogError("ExportProfile", new List<StatusModel>() { result }));
            }

            return result;
        }
        /// <summary>
        /// Reads a JSON profile, names it after the file and clears IsSystemProfile, then creates
        /// it through the service. On success it reloads the profiles and selects the last one.
        /// Every outcome goes through ErrorLogger.LogError, which gets an empty list when the
        /// dialog is cancelled, and its result is returned.
        /// </summary>
        private StatusModel ImportProfile()
        {
            StatusModel result = new StatusModel();
            List<StatusModel> results = new List<StatusModel>();
            try
            {
                OpenFileDialog dialog = new OpenFileDialog
                {
                    DefaultExt = "txt"
                };
                bool? dialogResult = dialog.ShowDialog();
                if (dialogResult == true)
                {
                    // A file containing only null deserializes to null, and the next line then
                    // throws. That error and any read or JSON error end up in the catch.
                    var selectedProfile = JsonConvert.DeserializeObject<Profiles>(File.ReadAllText(dialog.FileName));
                    selectedProfile.Name = Path.GetFileNameWithoutExtension(dialog.FileName);
                    selectedProfile.IsSystemProfile = false;
                    ProfilesModel profile = new ProfilesModel { Profile = selectedProfile };
                    result = _profileService.CreateProfile(profile);
                    if (result.ErrorCode == 0)
                    {
                        Logger.LogMessage("ExportProfile", "Successfuly imported profile \"" + selectedProfile.Name + "\"");
                        GetAndSetProfiles();
                        DataContext = Profiles;
                        ProfilesListBox.SelectedItem = Profiles.Last();
                    }
                    results.Add(result);
                }
            }
            catch (Exception err)
            {
                result.ErrorCode = -1;
                result.Error = err.Message;
                results.Add(result);
            }

            result = ErrorLogger.LogError("ImportProfile", results);

            return result;
        }
        #endregion

        #region Brightness Related Codes
        /// <summary>
        /// Marks the event handled, which blocks it, when the typed text contains any character
        /// other than 0 to 9, so a minus sign or a letter never reaches the box. Pasting is
        /// filtered by BrightnessPasteHandler instead.
        /// </summary>
        private void CheckNumeric_Brightness(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            bool reserved = regex.IsMatch(e.Text);
            e.Handled = reserved;
        }
        /// <summary>
        /// Clamps the typed number into the slider's range and writes it back; for example, 150
        /// with a maximum of 100 becomes 100. Empty text, or text that does not parse as an Int32,
        /// is left as it is.
        /// </summary>
        private void BrightnessTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (this.BrightnessTextBox.Text.Length == 0 || !isNumber(this.BrightnessTextBox.Text))
                return;

            var val = Int32.Parse(this.BrightnessTextBox.Text);
            if (val < BrightnessSlider.Minimum)
            {
                BrightnessTextBox.Text = this.BrightnessSlider.Minimum.ToString();
            }
            else if (val > BrightnessSlider.Maximum)
            {
                BrightnessTextBox.Text = this.BrightnessSlider.Maximum.ToString();
            }
            val = int.Parse(this.BrightnessTextBox.Text);
            this.selectedModeId = -1;
            this.BrightnessTextBox.Text = val.ToString();

            this.BrightnessTextBox.Focus();
        }
        /// <summary>
        /// Clamps the text like the KeyUp handler and then moves the slider, which restarts the
        /// brightness debounce timer. Rewriting the text inside this handler raises TextChanged
        /// again, and that second pass sees an in-range value. Any exception here is swallowed.
        /// </summary>
        private void BrightnessTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Because isNumber uses Int32.TryParse, a pasted -5 passes this check and is then
                // raised to the slider minimum.
                if (this.BrightnessTextBox.Text.Length == 0 || !isNumber(this.BrightnessTextBox.Text))
                    return;
                var val = Int32.Parse(this.BrightnessTextBox.Text);
                if (val < BrightnessSlider.Minimum)
                {
                    BrightnessTextBox.Text = this.BrightnessSlider.Minimum.ToString();
                }
                else if (val > BrightnessSlider.Maximum)
                {
                    BrightnessTextBox.Text = this.BrightnessSlider.Maximum.ToString();
                }
                val = int.Parse(this.BrightnessTextBox.Text);
                this.selectedModeId = -1;
                this.BrightnessSlider.Value = val;

                this.BrightnessTextBox.Focus();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Cancels a paste whose string data does not parse as an Int32, for example 12a or 3.5. A
        /// paste with no string data is not cancelled here.
        /// </summary>
        private void BrightnessPasteHandler(object sender, DataObjectPastingEventArgs e)
        {
            bool isText = true;

            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = e.DataObject.GetData(typeof(string)) as string;

                isText = isNumber(text);
            }

            if (!isText)
            {
                e.CancelCommand();
                return;
            }
        }
        /// <summary>
        /// Highlights the border with the current theme's DarkBlue brush and selects all the text,
        /// so the next keystroke replaces the value.
        /// </summary>
        private void BrightnessTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            BrightnessTextBoxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["DarkBlue"];
            this.BrightnessTextBox.SelectionStart = 0;
            this.BrightnessTextBox.SelectionLength = this.BrightnessTextBox.Text.Length;

        }

        /// <summary>
        /// Restores the border to the TextColor brush of the theme active when focus leaves, so a
        /// theme switch made during editing is reflected.
        /// </summary>
        private void BrightnessTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            BrightnessTextBoxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["TextColor"];
        }

        #endregion


        #region Contrast Related Codes

        /// <summary>
        /// The contrast handlers work exactly like the brightness handlers, using ContrastSlider's
        /// range and the contrast timer.
        /// </summary>
        private void CheckNumeric_Contrast(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            bool reserved = regex.IsMatch(e.Text);
            e.Handled = reserved;
        }
        private void ContrastTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (this.ContrastTextBox.Text.Length == 0 || !isNumber(this.ContrastTextBox.Text))
                return;

            var val = Int32.Parse(this.ContrastTextBox.Text);
            if (val < ContrastSlider.Minimum)
            {
                ContrastTextBox.Text = this.ContrastSlider.Minimum.ToString();
            }
            else if (val > ContrastSlider.Maximum)
            {
                ContrastTextBox.Text = this.ContrastSlider.Maximum.ToString();
            }
            val = int.Parse(this.ContrastTextBox.Text);
            this.selectedModeId = -1;
            this.ContrastTextBox.Text = val.ToString();

            this.ContrastTextBox.Focus();
        }
        private void ContrastPasteHandler(object sender, DataObjectPastingEventArgs e)
        {
            bool isText = true;

            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = e.DataObject.GetData(typeof(string)) as string;

                isText = isNumber(text);
            }

            if (!isText)
            {
                e.CancelCommand();
                return;
            }
        }
        private void ContrastTextBox_TextInput(object sender, TextCompositionEventArgs e)
        {
        }
        private void ContrastTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (this.ContrastTextBox.Text.Length == 0 || !isNumber(this.ContrastTextBox.Text))
                    return;

                var val = Int32.Parse(this.ContrastTextBox.Text);
                if (val < ContrastSlider.Minimum)
                {
                    ContrastTextBox.Text = this.ContrastSlider.Minimum.ToString();
                }
                else if (val > ContrastSlider.Maximum)
                {
                    ContrastTextBox.Text = this.ContrastSlider.Maximum.ToString();
                }
                val = int.Parse(this.ContrastTextBox.Text);
                this.selectedModeId = -1;
                this.ContrastSlider.Value = val;

                this.ContrastTextBox.Focus();
            }
            catch (Exception)
            {
            }
        }
        private void ContrastTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ContrastTextBoxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["DarkBlue"];
            this.ContrastTextBox.SelectionStart = 0;
            this.ContrastTextBox.SelectionLength = this.ContrastTextBox.Text.Length;

        }

        private void ContrastTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ContrastTextBoxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["TextColor"];
        }

        #endregion

        #region Red Related Codes
        /// <summary>
        /// The red handlers repeat the brightness pattern against RedHueSlider. Its Minimum may
        /// have been raised to 5 by the hue floor rule, in which case clamping lifts a typed 0 to
        /// 5.
        /// </summary>
        private void CheckNumeric_Red(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            bool reserved = regex.IsMatch(e.Text);
            e.Handled = reserved;
        }
        private void RedHuePasteHandler(object sender, DataObjectPastingEventArgs e)
        {
            bool isText = true;

            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = e.DataObject.GetData(typeof(string)) as string;

                isText = isNumber(text);
            }

            if (!isText)
            {
                e.CancelCommand();
                return;
            }
        }
        private void RedTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (this.RedTextBox.Text.Length == 0 || !isNumber(this.RedTextBox.Text))
                return;

            var val = Int32.Parse(this.RedTextBox.Text);
            if (val < RedHueSlider.Minimum)
            {
                RedTextBox.Text = this.RedHueSlider.Minimum.ToString();
            }
            else if (val > RedHueSlider.Maximum)
            {
                RedTextBox.Text = this.RedHueSlider.Maximum.ToString();
            }
            val = int.Parse(this.RedTextBox.Text);
            this.selectedModeId = -1;
            this.RedTextBox.Text = val.ToString();

            this.RedTextBox.Focus();
        }
        private void RedTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (this.RedTextBox.Text.Length == 0 || !isNumber(this.RedTextBox.Text))
                    return;

                var val = Int32.Parse(this.RedTextBox.Text);
                if (val < RedHueSlider.Minimum)
                {
                    RedTextBox.Text = this.RedHueSlider.Minimum.ToString();
                }
                else if (val > RedHueSlider.Maximum)
                {
                    RedTextBox.Text = this.RedHueSlider.Maximum.ToString();
                }
                val = int.Parse(this.RedTextBox.Text);
                this.selectedModeId = -1;
                this.RedHueSlider.Value = val;

                this.RedTextBox.Focus();
            }
            catch (Exception)
            {
            }
        }
        private void RedTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            RedTextBoxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["DarkBlue"];
            this.RedTextBox.SelectionStart = 0;
            this.RedTextBox.SelectionLength = this.RedTextBox.Text.Length;

        }

        private void RedTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            RedTextBoxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["TextColor"];
        }

        #endregion

        #region Green Related Codes
        /// <summary>
        /// The green handlers repeat the same pattern against GreenHueSlider, including any raised
        /// floor.
        /// </summary>
        private void CheckNumeric_Green(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            bool reserved = regex.IsMatch(e.Text);
            e.Handled = reserved;
        }
        private void GreenHuePasteHandler(object sender, DataObjectPastingEventArgs e)
        {
            bool isText = true;

            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = e.DataObject.GetData(typeof(string)) as string;

                isText = isNumber(text);
            }

            if (!isText)
            {
                e.CancelCommand();
                return;
            }
        }
        private void GreenTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (this.GreenTextBox.Text.Length == 0 || !isNumber(this.GreenTextBox.Text))
                return;

            var val = Int32.Parse(this.GreenTextBox.Text);
            if (val < GreenHueSlider.Minimum)
            {
                GreenTextBox.Text = this.GreenHueSlider.Minimum.ToString();
            }
            else if (val > GreenHueSlider.Maximum)
            {
                GreenTextBox.Text = this.GreenHueSlider.Maximum.ToString();
            }
            val = int.Parse(this.GreenTextBox.Text);
            this.selectedModeId = -1;
            this.GreenTextBox.Text = val.ToString();

            this.GreenTextBox.Focus();
        }
        private void GreenTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (this.GreenTextBox.Text.Length == 0 || !isNumber(this.GreenTextBox.Text))
                    return;
                var val = Int32.Parse(this.GreenTextBox.Text);
                if (val < GreenHueSlider.Minimum)
                {
                    GreenTextBox.Text = this.GreenHueSlider.Minimum.ToString();
                }
                else if (val > GreenHueSlider.Maximum)
                {
                    GreenTextBox.Text = this.GreenHueSlider.Maximum.ToString();
                }
                val = int.Parse(this.GreenTextBox.Text);
                this.selectedModeId = -1;
                this.GreenHueSlider.Value = val;

                this.GreenTextBox.Focus();
            }
            catch (Exception)
            {
            }
        }
        private void GreenTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            GreenTextBoxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["DarkBlue"];
            this.GreenTextBox.SelectionStart = 0;
            this.GreenTextBox.SelectionLength = this.GreenTextBox.Text.Length;

        }

        private void GreenTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            GreenTextBoxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["TextColor"];
        }

        #endregion

        #region Blue Related Codes
        /// <summary>
        /// The blue handlers repeat the same pattern against BlueHueSlider, including any raised
        /// floor.
        /// </summary>
        private void CheckNumeric_Blue(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            bool reserved = regex.IsMatch(e.Text);
            e.Handled = reserved;
        }
        private void BlueHuePasteHandler(object sender, DataObjectPastingEventArgs e)
        {
            bool isText = true;

            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = e.DataObject.GetData(typeof(string)) as string;

                isText = isNumber(text);
            }

            if (!isText)
            {
                e.CancelCommand();
                return;
            }
        }
        private void BlueTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (this.BlueTextBox.Text.Length == 0 || !isNumber(this.BlueTextBox.Text))
                return;

            var val = Int32.Parse(this.BlueTextBox.Text);
            if (val < BlueHueSlider.Minimum)
            {
                BlueTextBox.Text = this.BlueHueSlider.Minimum.ToString();
            }
            else if (val > BlueHueSlider.Maximum)
            {
                BlueTextBox.Text = this.BlueHueSlider.Maximum.ToString();
            }
            val = int.Parse(this.BlueTextBox.Text);
            this.selectedModeId = -1;
            this.BlueTextBox.Text = val.ToString();

            this.BlueTextBox.Focus();
        }
        private void BlueTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (this.BlueTextBox.Text.Length == 0 || !isNumber(this.BlueTextBox.Text))
                    return;

                var val = Int32.Parse(this.BlueTextBox.Text);
                if (val < BlueHueSlider.Minimum)
                {
                    BlueTextBox.Text = this.BlueHueSlider.Minimum.ToString();
                }
                else if (val > BlueHueSlider.Maximum)
                {
                    BlueTextBox.Text = this.BlueHueSlider.Maximum.ToString();
                }
                val = int.Parse(this.BlueTextBox.Text);
                this.selectedModeId = -1;
                this.BlueHueSlider.Value = val;

                this.BlueTextBox.Focus();
            }
            catch (Exception)
            {
            }
        }
        private void BlueTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            BlueTextBoxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["DarkBlue"];
            this.BlueTextBox.SelectionStart = 0;
            this.BlueTextBox.SelectionLength = this.BlueTextBox.Text.Length;

        }

        private void BlueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            BlueTextBoxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["TextColor"];
        }

        #endregion
        /// <summary>
        /// Returns true when the text parses as an Int32 in the current culture. Leading or
        /// trailing whitespace and a sign are allowed; values beyond the Int32 range, such as
        /// 99999999999, return false.
        /// </summary>
        private bool isNumber(string text)
        {
            int val = 0;
            return Int32.TryParse(text, out val);
        }

        private void BrightnessTextBox_TextInput(object sender, TextCompositionEventArgs e)
        {

        }

        private void BrightnessTextBoxBorder_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void RedTextBox_TextInput(object sender, TextCompositionEventArgs e)
        {

        }

        private void GreenTextBoxBox_TextInput(object sender, TextCompositionEventArgs e)
        {

        }

        private void BlueTextBox_TextInput(object sender, TextCompositionEventArgs e)
        {

        }

        private void Border_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Closing writes the model configuration's current values, the last applied baseline, back
        /// to the monitor with false as the second argument, then shuts the application down. If
        /// nothing has been applied since the last change, it asks first; answering No keeps the
        /// window open and leaves the live values on the monitor.
        /// </summary>
        private void CloseBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!this.isSettingsApplied)
            {
                HorizonMessageBoxWithYesNo messageBox = new HorizonMessageBoxWithYesNo("Unsaved changes will be lost, Are you sure about closing the app ?", "Yes", "No", 0, 0, false)
                { Owner = this };
                messageBox.ShowDialog();
                if (messageBox.confirmed)
                {
                    this._currentMonitorConfiguration.SetMonitorBrightness(_currentModelConfiguration.BrightnessConfiguration.CurrentBrightness, false);
                    this._currentMonitorConfiguration.SetMonitorContrast(_currentModelConfiguration.ContrastConfiguration.CurrentContrast, false);
                    this._currentMonitorConfiguration.SetMonitorRedHue(_currentModelConfiguration.RgbConfiguration.Red.CurrentValue, false);
                    this._currentMonitorConfiguration.SetMonitorGreenHue(_currentModelConfiguration.RgbConfiguration.Green.CurrentValue, false);
                    this._currentMonitorConfiguration.SetMonitorBlueHue(_currentModelConfiguration.RgbConfiguration.Blue.CurrentValue, false);
                    Application.Current.Shutdown();
                    this.Close();
                }
            }
            else
            {
                this._currentMonitorConfiguration.SetMonitorBrightness(_currentModelConfiguration.BrightnessConfiguration.CurrentBrightness, false);
                this._currentMonitorConfiguration.SetMonitorContrast(_currentModelConfiguration.ContrastConfiguration.CurrentContrast, false);
                this._currentMonitorConfiguration.SetMonitorRedHue(_currentModelConfiguration.RgbConfiguration.Red.CurrentValue, false);
                this._currentMonitorConfiguration.SetMonitorGreenHue(_currentModelConfiguration.RgbConfiguration.Green.CurrentValue, false);
                this._currentMonitorConfiguration.SetMonitorBlueHue(_currentModelConfiguration.RgbConfiguration.Blue.CurrentValue, false);
                Application.Current.Shutdown();
                this.Close();
            }
        }

        /// <summary>
        /// The MouseUp and Click handlers both switch to the theme opposite to IsDarkMode.
        /// </summary>
        private void ToggleThemeBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (IsDarkMode)
                LightenMode();
            else
                DarkenMode();
        }
        private void ToggleThemeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (IsDarkMode)
                LightenMode();
            else
                DarkenMode();
        }


        /// <summary>
        /// The onboarding window is shown modally after the content first renders, so it appears
        /// over a visible settings window.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (FirstTimeRun)
            {
                var unboardingWindow = new UnboardingWindow() { Owner = this };
                unboardingWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Reads the current brightness, contrast and RGB gains straight from the monitor through
        /// the DXVA2 high-level monitor configuration API and moves the sliders to them. Only the
        /// current values move the sliders. Each changed slider clears selectedModeId and restarts
        /// its timer, so the values read are written back about 300 ms later.
        /// </summary>
        private void SyncWithMonitor()
        {
            uint min;
            uint val = 0;
            uint max;

            uint contrastMin;
            uint contrastValue = 0;
            uint contrastMax;

            uint redMin;
            uint redValue = 0;
            uint redMax;

            uint greenMin;
            uint greenValue = 0;
            uint greenMax;

            uint blueMin;
            uint blueValue = 0;
            uint blueMax;

            Win32.Dxva2.HighlevelMonitorConfigurationApi.GetMonitorBrightness(_currentMonitorConfiguration.HMonitor, out min, out val, out max);
            Win32.Dxva2.HighlevelMonitorConfigurationApi.GetMonitorContrast(_currentMonitorConfiguration.HMonitor, out contrastMin, out contrastValue, out contrastMax);
            Win32.Dxva2.HighlevelMonitorConfigurationApi.GetMonitorRedGreenOrBlueGain(_currentMonitorConfiguration.HMonitor, Win32.Dxva2.HighlevelMonitorConfigurationApi.MC_GAIN_TYPE.MC_RED_GAIN
                , out redMin, out redValue, out redMax);
            Win32.Dxva2.HighlevelMonitorConfigurationApi.GetMonitorRedGreenOrBlueGain(_currentMonitorConfiguration.HMonitor, Win32.Dxva2.HighlevelMonitorConfigurationApi.MC_GAIN_TYPE.MC_GREEN_GAIN
                , out greenMin, out greenValue, out greenMax);
            Win32.Dxva2.HighlevelMonitorConfigurationApi.GetMonitorRedGreenOrBlueGain(_currentMonitorConfiguration.HMonitor, Win32.Dxva2.HighlevelMonitorConfigurationApi.MC_GAIN_TYPE.MC_BLUE_GAIN
                , out blueMin, out blueValue, out blueMax);

            BrightnessSlider.Value = val;
            ContrastSlider.Value = contrastValue;
            RedHueSlider.Value = redValue;
            GreenHueSlider.Value = greenValue;
            BlueHueSlider.Value = blueValue;
        }

        private void ReSyncBtn_Click(object sender, RoutedEventArgs e)
        {
            SyncWithMonitor();
        }

        /// <summary>
        /// Checks for updates once the window has loaded. Code 0 means an update exists: the update
        /// button is enabled and a notice is shown. Any other code leaves the button disabled.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var resultUpdate =  await UpdateServices.CheckUpdate();

            if (resultUpdate.ErrorCode == 0)
            {
                UpdateBtn.IsEnabled = true;
                new HorizonMessageBox("Updates Available, Update The Application For Better Performance And New Features.", resultUpdate.ErrorCode,
                                isError: true, shouldLog: false) { Owner = this }.ShowDialog();
            }
            else
            {
                if (resultUpdate.ErrorCode == -1)
                {
                    new HorizonMessageBox(resultUpdate.Error, resultUpdate.ErrorCode,
                                isError: true, shouldLog: true).Owner = this;
                }
                UpdateBtn.IsEnabled = false;
            }
        }

        /// <summary>
        /// The updater is started from the application's base directory. The app then exits so
        /// the updater can proceed.
        /// </summary>
        private void UpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HorizonUpdater.exe"));
            Application.Current.Shutdown();
        }

        /// <summary>
        /// The contact, about, wallpapers and registration windows all open modally with this
        /// window as owner, which blocks it until they close.
        /// </summary>
        private void ContactUsBtn_Click(object sender, RoutedEventArgs e)
        {
            var ContactUsWindow = new Horizon.App.ContactUs.ContactUs(true)
            { Owner = this };
            ContactUsWindow.ShowDialog();
        }

        private void InfoBtn_Click(object sender, RoutedEventArgs e)
        {
            var AboutUsWindow = new Horizon.App.AboutUs.AboutUs(true)
            { Owner = this };
            AboutUsWindow.ShowDialog();
        }

        private void WallpaperPack_Click(object sender, RoutedEventArgs e)
        {
            var WallpapersWindow = new WallpapersWindow(true)
            { Owner = this };
            WallpapersWindow.ShowDialog();
        }

        private void btnOpenRegistration_Click(object sender, RoutedEventArgs e)
        {
            var Registration = new Horizon.App.Registration.Registration(true) { Owner = this };
            Registration.ShowDialog();
        }
    }
}
