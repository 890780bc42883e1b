/*
 * Copies a physical monitor's current brightness, contrast and red, green and blue gain values
 * into a new profile model, asks the user for a name, and passes the model to the profile service
 * to create it. The one-argument constructor only fills the model. The three-argument constructor
 * chains to it and also stores the service that the save handler calls. On success the dialog
 * closes with a true result; otherwise it shows the service's error and stays open.
 */
using System.Windows;
using System.Windows.Controls;
using Horizon.App.Models.Display;
using Horizon.App.Modules.Windows.Modules.Display.Wrapper;
using Horizon.App.Services;


namespace Horizon.App;

/// <summary>
/// Interaction logic for SaveNewProfileDialog.xaml
/// </summary>
public partial class SaveNewProfileDialog : Window
{
    public ProfilesModel profilesModel { get; set; }
    
    public ProfilesServices ProfileService { get; }

    public SaveNewProfileDialog(PhysicalMonitor currentMonitorConfiguration)
    {
        // Profile is created together with the model so the assignments below have an object to
        // write into.
        profilesModel = new ProfilesModel() {Profile = new()};
        profilesModel.Profile.Brightness = currentMonitorConfiguration.Brightness.Val;
        profilesModel.Profile.Contrast = currentMonitorConfiguration.Contrast.Val;
        profilesModel.Profile.Red = currentMonitorConfiguration.Gain.Red.Val;
        profilesModel.Profile.Green = currentMonitorConfiguration.Gain.Green.Val;
        profilesModel.Profile.Blue = currentMonitorConfiguration.Gain.Blue.Val;
        InitializeComponent();
    }
    
    public SaveNewProfileDialog(PhysicalMonitor currentMonitorConfiguration, ProfilesServices profileService, bool hasOwner = false) : this(currentMonitorConfiguration)
    {
        ProfileService = profileService;

        // Without an owner, the window is centred on the screen once it has loaded and its final
        // size is known.
        if (!hasOwner)
            Loaded += (s, a) =>
                GlobalWindowsMethods.CenterWindowOnScreen(this);
    }

    private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
    {

    }

    private void SaveButton_OnClick(object sender, RoutedEventArgs e)
    {
        // A null or empty name blocks saving, but a name of only spaces passes this check.
        if (string.IsNullOrEmpty(ProfileNameTextbox.Text))
        {
            MessageBox.Show("Please enter a name for your new profile !");
            return;
        }

        profilesModel.Profile.Name = ProfileNameTextbox.Text;

        LogHandler.StatusModel st = new();

        st = ProfileService.CreateProfile(profilesModel);

        // Only error code 0 counts as success; any other value keeps the dialog open with the
        // entered name.
        if (st.ErrorCode == 0)
        {
            DialogResult = true;
            Close();
        }
        else
        {
            MessageBox.Show(st.Error, st.ErrorCode.ToString());
        }
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        // Cancel closes without setting DialogResult, so ShowDialog reports false to the caller.
        Close();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // Focusing the name box lets the user type at once.
        ProfileNameTextbox.Focus();
    }
}
