/*
 * Shows a QR code generated from decoded text in a hosted Image and keeps a live-line visibility
 * property opposite to it. The Image is captured and collapsed when the base class reports it
 * added, and the empty state is restored when it is removed. GenerateQRCodeImageAsync builds the
 * bitmap off the UI thread, then assigns it on the dispatcher; CleanUp reverses each of those
 * changes. Both use the stored Image, so an element must have been added first.
 */
using GalaSoft.MvvmLight.Threading;
using SmartAccessKey.Core.ElementWrapper;
using SmartAccessKey.Helpers;
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;

namespace SmartAccessKey.Core
{
   public class BarcodeWriterWrapper : ControlWrapperBase<Image>, System.ComponentModel.INotifyPropertyChanged
   {
        private Image generatedQRCodeImage;
        private Visibility liveLineVisibility;

        /// <summary>
        /// Set only inside dispatcher callbacks; once true, later generation calls leave the shown
        /// image alone until CleanUp resets it.
        /// </summary>
        public bool ArtificiallyGeneratedQRImageReady
        {
            get;
            private set;
        }

        public Visibility LiveLineVisibility
        {
            get => liveLineVisibility;
            set { liveLineVisibility = value; RaisePropertyChanged(nameof(LiveLineVisibility)); }
        }

        protected override void OnElementAdded(Image element)
        {
            base.OnElementAdded(element);
            generatedQRCodeImage = element;
            generatedQRCodeImage.Visibility = Visibility.Collapsed;
        }

        protected override void OnElementRemoved(Image element)
        {
            base.OnElementRemoved(element);
            CleanUp();
        }

        public async Task GenerateQRCodeImageAsync(string decodedText)
        {
            if (decodedText == null)
            {
                throw new ArgumentNullException(nameof(decodedText), "[NullGuard] decodedText is null.");
            }
  
            BitmapImage bitmapImage = await QRGenerator.CreateQRCodeByContentAsync(decodedText);
            await DispatcherHelper.RunAsync(() =>
            {
                // A null bitmap from the generator changes nothing, so the live line stays
                // visible.
                if (bitmapImage != null && !ArtificiallyGeneratedQRImageReady)
                {
                    generatedQRCodeImage.Source = bitmapImage;
                    generatedQRCodeImage.Visibility = Visibility.Visible;
                    ArtificiallyGeneratedQRImageReady = true;
                    LiveLineVisibility = Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// Being async void, callers cannot await it; the reset happens later on the dispatcher,
        /// after this method returns.
        /// </summary>
        public async void CleanUp()
        {
            await DispatcherHelper.RunAsync(() =>
            {
                generatedQRCodeImage.Source = null;
                generatedQRCodeImage.Visibility = Visibility.Collapsed;
                ArtificiallyGeneratedQRImageReady = false;
                LiveLineVisibility = Visibility.Visible;
            });
        }
   }
}
