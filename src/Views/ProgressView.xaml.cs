/*
 * Code-behind for the progress page, which only loads its XAML layout.
 */
using Windows.UI.Xaml.Controls;

namespace SmartAccessKey.Views
{
    public sealed partial class ProgressView : Page
    {
        public ProgressView()
        {
            InitializeComponent();
        }
    }
}
