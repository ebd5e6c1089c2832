/*
 * Drives the QR scan page. When the barcode reader reports a decoded string, the string is kept
 * and drawn back as a QR image by the writer, with the busy count raised around the work and a
 * success flag set afterwards. OK goes back and stores the kept text as a credential under
 * UserNameAppConstant. Cancel returns to this page when a generated image is ready, and otherwise
 * returns to the main page. Every NavigationEventArgs message clears the writer on the UI thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.UI.Xaml.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Views;
using SmartAccessKey.Core;
using SmartAccessKey.Models;
using SmartAccessKey.Resources;

namespace SmartAccessKey.ViewModel
{
    public class ScanQRCodeViewModel : ViewModel
    {
        #region Data members

        private readonly CredentialService credentialService;
        private readonly INavigationService navigationService;
        private ICommand cancelCommand;
        private ICommand okCommand;
        private BarcodeReaderWrapper barcodeReaderWrapper;
        private BarcodeWriterWrapper barcodeWriterWrapper;
        /// <summary>
        /// Holds the last decoded string. It stays null until the reader first reports a value, and
        /// while it is null OK saves nothing.
        /// </summary>
        private string decodedText;

        #endregion

        #region Constructors

        public ScanQRCodeViewModel(INavigationService navigationService, CredentialService credentialService)
        {
            if (navigationService == null)
            {
                throw new ArgumentNullException(@"navigationService", @"[NullGuard] navigationService is null.");
            }

            if (credentialService == null)
            {
                throw new ArgumentNullException(@"credentialService", @"[NullGuard] credentialService is null.");
            }

            this.navigationService = navigationService;
            this.credentialService = credentialService;

            // The lambda ignores the message contents, so any NavigationEventArgs sent on the
            // default messenger, by any sender, triggers the clean-up.
            Messenger.Default.Register<NavigationEventArgs>(this, eventArgs => InitAfterNavigatedTo());

            BarcodeReaderWrapper = new BarcodeReaderWrapper();
            BarcodeReaderWrapper.ValueChanged += OnBarcodeReaderWrapperValueChanged;

            BarcodeWriterWrapper = new BarcodeWriterWrapper();
        }

        #endregion

        #region Properties

        public BarcodeReaderWrapper BarcodeReaderWrapper
        {
            get => barcodeReaderWrapper ?? throw new InvalidOperationException(@"[NullGuard] Return value of property 'SmartAccessKey.Core.BarcodeReaderWrapper SmartAccessKey.ViewModel.ScanQRCodeViewModel::BarcodeReaderWrapper()' is null.");
            set => barcodeReaderWrapper = value ?? throw new ArgumentNullException(@"value", @"[NullGuard] Cannot set the value of property 'SmartAccessKey.Core.BarcodeReaderWrapper SmartAccessKey.ViewModel.ScanQRCodeViewModel::BarcodeReaderWrapper()' to null.");
        }

        public BarcodeWriterWrapper BarcodeWriterWrapper
        {
            get => barcodeWriterWrapper ?? throw new InvalidOperationException(@"[NullGuard] Return value of property 'SmartAccessKey.Core.BarcodeWriterWrapper SmartAccessKey.ViewModel.ScanQRCodeViewModel::BarcodeWriterWrapper()' is null.");
            set => barcodeWriterWrapper = value ?? throw new ArgumentNullException(@"value", @"[NullGuard] Cannot set the value of property 'SmartAccessKey.Core.BarcodeWriterWrapper SmartAccessKey.ViewModel.ScanQRCodeViewModel::BarcodeWriterWrapper()' to null.");
        }

        /// <summary>
        /// Both commands are created lazily on first read and then reused, so bindings always get
        /// the same instance.
        /// </summary>
        public ICommand CancelCommand => cancelCommand ?? (cancelCommand = new RelayCommand(CancelCommandExecute));

        public ICommand OkCommand => okCommand ?? (okCommand = new RelayCommand(OkCommandExecute));

        public bool IsBarcodeScannedSuccess { get; private set; }

        #endregion

        #region Command implementations

        public void CancelCommandExecute()
        {
            // If the writer has a generated image ready, the target is ScanQRCodeViewKey, which is
            // this page's own key. Otherwise the target is MainViewKey.
            var targetPageKey = BarcodeWriterWrapper.ArtificiallyGeneratedQRImageReady ? Constants.NavigationSource.ScanQRCodeViewKey : Constants.NavigationSource.MainViewKey;

            navigationService.NavigateTo(targetPageKey);
        }

        public async void OkCommandExecute()
        {
            // Navigation happens first and the save follows. Because the method is async void, the
            // command returns before the save finishes.
            navigationService.GoBack();

            if (decodedText != null)
                await this.credentialService.SaveCredential(Constants.NavigationSource.UserNameAppConstant, decodedText);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The busy count is raised and lowered through the UI dispatcher, so IsBusy changes are
        /// raised on the UI thread. Generation starts on the UI thread and is awaited, so the busy
        /// count drops and success is flagged only once the image is shown.
        /// </summary>
        private async void OnBarcodeReaderWrapperValueChanged(object sender, ValueChangedEventArgs<string> e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(IncreaseBusyCount);
            // The task is captured from inside the dispatcher lambda. RunAsync completes once the
            // lambda has run, so generation has a value by the time the next await reads it.
            Task generation = null;
            await
                DispatcherHelper.RunAsync(
                    () => { generation = BarcodeWriterWrapper.GenerateQRCodeImageAsync(decodedText = e.Value); });
            // The lambda only starts the task, and this await is what waits for the image to
            // finish.
            await generation;
            DispatcherHelper.CheckBeginInvokeOnUI(DecreaseBusyCount);

            // The flag is set and its change raised together on the UI thread. This class only
            // ever sets it to true.
            DispatcherHelper.CheckBeginInvokeOnUI(() => { IsBarcodeScannedSuccess = true; RaisePropertyChanged(() => IsBarcodeScannedSuccess); });
        }

        private async void InitAfterNavigatedTo()
        {
            // The clearing is queued to the UI thread and awaited here. Since the method is async
            // void, whoever sent the message does not wait for it.
            await DispatcherHelper.RunAsync(() => { BarcodeWriterWrapper.CleanUp(); });
        }

        #endregion
    }
}
