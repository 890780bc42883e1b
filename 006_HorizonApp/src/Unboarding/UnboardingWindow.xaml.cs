/*
 * Shows four onboarding pages in a single content area. Radio buttons rb0 to rb3 choose the page
 * by their names, and setting currentPageIndex swaps the content and rewires the Next button.
 * NextPage does not change the index itself; it only checks the next radio button. On the last
 * page the button is rewired to Done, which closes the window, as Skip does.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Horizon.App.Unboarding
{
    /// <summary>
    /// Interaction logic for UnboardingWindow.xaml
    /// </summary>
    public partial class UnboardingWindow : Window
    {
        List<UserControl> pages;
        private int _currentPageIndex = 0;

        public int currentPageIndex { 
            get
            {
                return _currentPageIndex;
            }
            set
            {
                _currentPageIndex = value;
                UpdatePage();
            }
        }
        public UnboardingWindow()
        {
            InitializeComponent();
            // The order of this list sets which page each rbN index shows, and an index outside 0
            // to 3 makes UpdatePage throw.
            pages = new List<UserControl>() { new Unboarding0(), new Unboarding1(), new Unboarding2(), new Unboarding3() };
            rb0.IsChecked = true;
        }
        private void UpdatePage()
        {
            UnboardingContentControl.Content = pages[currentPageIndex];
            if(currentPageIndex == pages.Count - 1)
            {
                // Removing a handler before adding it keeps at most one copy attached however
                // often UpdatePage runs; removing a handler that is not attached does nothing.
                NextPageBtn.Click -= Done;
                NextPageBtn.Click += Done;
                NextPageBtn.Click -= NextPage;
                NextPageBtn.Content = "Done";
                SkipBtn.Visibility = Visibility.Hidden;
            }
            else
            {
                NextPageBtn.Click -= Done;
                NextPageBtn.Click -= NextPage;
                NextPageBtn.Click += NextPage;
                NextPageBtn.Content = "Next";
                SkipBtn.Visibility = Visibility.Visible;
            }
                
        }

        private void NextPage(object sender, RoutedEventArgs e)
        {
            // There is no radio button past rb3, so the default case ignores it; on the last page
            // this handler has already been detached.
            switch (currentPageIndex + 1)
            {
                case 0:
                    rb0.IsChecked = true;
                    break;
                case 1:
                    rb1.IsChecked = true;
                    break;
                case 2:
                    rb2.IsChecked = true;
                    break;
                case 3:
                    rb3.IsChecked = true;
                    break;
                default:
                    // do nothing
                    break;
            }
        }

        private void Done(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ChangePage(object sender, RoutedEventArgs e)
        {
            try
            {
                // Example: "rb2" becomes 2. A name that does not parse throws FormatException, and
                // the rethrow passes it on to the caller.
                int pageIndex = int.Parse((sender as RadioButton).Name.Replace("rb", ""));
                currentPageIndex = pageIndex;
            }catch(Exception)
            {
                throw;
            }
        }

        private void NextPageBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void SkipBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
