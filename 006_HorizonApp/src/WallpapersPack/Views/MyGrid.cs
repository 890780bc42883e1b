/*
 * Adds two integer properties whose change callbacks rebuild a Grid's rows or columns from a
 * count. For example, changing RowCountC to 3 replaces all row definitions with three Auto-height
 * rows. The values are read and written through static Get/Set methods, and the callbacks act on
 * any Grid. WallpapersWindow sets RowCountC on its MainGrid once the number of wallpapers is
 * known.
 */
using System.Windows;

namespace Horizon.App.WallpapersPack.Views
{
    public class MyGrid : System.Windows.Controls.Grid
    {
        public static int GetRowCountC(DependencyObject obj)
        {
            return (int)obj.GetValue(RowCountCProperty);
        }
        public static void SetRowCountC(DependencyObject obj, int value)
        {
            obj.SetValue(RowCountCProperty, value);
        }
        /// <summary>
        /// Defaults to 0, and the callback runs only when the value changes. Setting 0 on a fresh
        /// grid therefore leaves its existing rows untouched.
        /// </summary>
        public static readonly DependencyProperty RowCountCProperty =
        DependencyProperty.Register("RowCountC", typeof(int), typeof(MyGrid), new FrameworkPropertyMetadata(0,
            FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(
            RowCountChanged)));
        /// <summary>
        /// Negative counts and non-Grid targets are ignored, leaving the current rows as they are.
        /// Otherwise all rows are cleared, including any declared in XAML, and n Auto-height rows
        /// are added.
        /// </summary>
        public static void RowCountChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is System.Windows.Controls.Grid) || (int)e.NewValue < 0)
                return;
            var grid = (System.Windows.Controls.Grid)obj;
            grid.RowDefinitions.Clear();
            for (int i = 0; i < (int)e.NewValue; i++)
            {
                grid.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = GridLength.Auto });
            }
        }
        public static int GetColumnCountC(DependencyObject obj)
        {
            return (int)obj.GetValue(ColumnCountCProperty);
        }
        public static void SetColumnCountC(DependencyObject obj, int value)
        {
            obj.SetValue(ColumnCountCProperty, value);
        }
        public static readonly DependencyProperty ColumnCountCProperty =
        DependencyProperty.Register("ColumnCountC", typeof(int), typeof(MyGrid), new FrameworkPropertyMetadata(0,
            FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(
            ColumnCountChanged)));
        /// <summary>
        /// Same as RowCountChanged but for columns with Auto widths. For example, 3 gives three
        /// columns sized to their content.
        /// </summary>
        private static void ColumnCountChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is System.Windows.Controls.Grid) || (int)e.NewValue < 0)
                return;
            var grid = (System.Windows.Controls.Grid)obj;
            grid.ColumnDefinitions.Clear();
            for (int i = 0; i < (int)e.NewValue; i++)
            {
                grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition() { Width = GridLength.Auto });
            }
        }
    }
}
