/*
 * When the window loads, this downloads an update on a background task and then reports the
 * outcome on the UI thread. A nonzero error code is shown in a message box. Success opens a new
 * splash screen and closes this window. An exception shows its text and shuts the application
 * down.
 */
using System;
using LogHandler;
using System.Windows;
using System.Threading.Tasks;

namespace Horizon.App;

public partial class UpdaterWindow : Window
{
	public UpdaterWindow()
	{
		InitializeComponent();
	}

	private void Window_Loaded(object sender, RoutedEventArgs e)
	{
		StatusModel status = new();
		Exception exception = null;

		Task.Run(async () =>
		{
			try
			{
				e.Handled = false;
				status = await UpdateServices.DownloadUpdate();
			}
			catch (Exception ex)
			{
				exception = ex;
				throw ex;
			}
		}).ContinueWith(task =>
		{
			e.Handled = true;
			Dispatcher.Invoke(() =>
			{
				if (status.ErrorCode != 0)
				{
					MessageBox.Show(status.Error, status.ErrorCode.ToString());
					return;
				}

				new SplashScreen().Show();
				Close();
			});
		}, TaskContinuationOptions.OnlyOnRanToCompletion)
		.ContinueWith(
		task =>
		{
			Dispatcher.Invoke(() =>
			{
				MessageBox.Show(exception?.ToString()); Application.Current.Shutdown();
			});
			e.Handled = false;
		}, TaskContinuationOptions.NotOnRanToCompletion);

	}
}
