using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using SmartAccessKey.Controls;
using SmartAccessKey.ViewModel;
using SmartAccessKey.Views;
using Windows.ApplicationModel.Activation;
using Windows.UI.Xaml;

namespace SmartAccessKey
{
    /// <summary>
    /// Starts the app: by launch it shows the main view; by protocol activation, as a reader's tag
    /// does, it starts NFC and shows the progress view.
    /// </summary>
    public sealed partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // Sets up the IoC container; bindings reach the view models through this resource.
            Resources.Add("Locator", new ViewModelLocator());
        }

        protected override void OnLaunched(LaunchActivatedEventArgs e)
        {
            var rootFrame = CreateRootFrame();

            if (rootFrame.Content == null)
                rootFrame.Navigate(typeof(MainView));

            Window.Current.Activate();
        }

        protected override void OnActivated(IActivatedEventArgs args)
        {
            var rootFrame = CreateRootFrame();

            if (args is ProtocolActivatedEventArgs protocolArgs)
            {
                // ProgressViewModel starts NFC on this message.
                Messenger.Default.Send(protocolArgs);
                rootFrame.Navigate(typeof(ProgressView));
            }

            Window.Current.Activate();
        }

        private static RootFrame CreateRootFrame()
        {
            DispatcherHelper.Initialize();

            if (!(Window.Current.Content is RootFrame rootFrame))
                Window.Current.Content = rootFrame = new RootFrame();

            return rootFrame;
        }
    }
}
