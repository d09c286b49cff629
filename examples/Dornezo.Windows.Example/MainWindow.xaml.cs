/*
 * Code-behind of the example window: the IconButton's click puts a new page into the
 * PacTransitionControl, which plays its Wave transition from the old page to the new one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dornezo.Windows.Example
{
    /// <summary>
    /// The example's one window.
    /// </summary>
    public partial class MainWindow : Window
    {
        private int page = 1;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void OnNextPage(object sender, RoutedEventArgs e)
        {
            page++;
            Pages.Content = new Border
            {
                Background = page % 2 == 0 ? Brushes.LightGoldenrodYellow : Brushes.LightSteelBlue,
                Child = new TextBlock
                {
                    Text = "Page " + page,
                    FontSize = 24,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                }
            };
        }
    }
}
