/*
 * Connects the scan page's two Image elements to the shared ScanQRCodeViewModel, which is fetched
 * from the service locator on each navigation. On arrival the preview image goes to the reader
 * wrapper and the generated image goes to the writer wrapper. On leaving, both are handed back
 * before the base handler runs.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Messaging;
using SmartAccessKey.ViewModel;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SmartAccessKey.Views
{
    public sealed partial class ScanQRCodeView : Page
    {
        public ScanQRCodeView()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            var viewModel = ServiceLocator.Current.GetInstance<ScanQRCodeViewModel>();
            viewModel.BarcodeReaderWrapper.AddElement(PreviewImage);
            viewModel.BarcodeWriterWrapper.AddElement(GeneratedImage);

            // The view model clears the last generated image on this message.
            Messenger.Default.Send(e);
        }

        /// <summary>
        /// Removes exactly the elements that OnNavigatedTo added, so each visit adds them once and
        /// takes them away once.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            var viewModel = ServiceLocator.Current.GetInstance<ScanQRCodeViewModel>();
            viewModel.BarcodeReaderWrapper.RemoveElement(PreviewImage);
            viewModel.BarcodeWriterWrapper.RemoveElement(GeneratedImage);

            base.OnNavigatedFrom(e);
        }
    }
}
