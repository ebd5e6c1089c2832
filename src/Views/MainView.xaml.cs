/*
 * Code-behind for the main page, which only loads its XAML layout.
 */
using Windows.UI.Xaml.Controls;

namespace SmartAccessKey.Views
{
    public sealed partial class MainView : Page
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
