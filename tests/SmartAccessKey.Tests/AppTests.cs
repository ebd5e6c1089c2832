using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Views;
using QRCoder;
using SmartAccessKey.Core;
using SmartAccessKey.Resources;
using SmartAccessKey.ViewModel;
using SmartAccessKey.Views;
using SmartAccessKey.Views.UserControls;
using StandIn;
using Windows.Security.Credentials;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using Xunit;

namespace SmartAccessKey.Tests
{
    /// <summary>Starts the app once, by launch, on the stand-in phone, and keeps what it prints.</summary>
    public sealed class PhoneFixture
    {
        private readonly StringWriter output = new StringWriter();

        public PhoneFixture()
        {
            // Redirects every Console write, including the Frame's page lines, into this writer
            // before the app starts, so the launch output is captured too.
            Console.SetOut(output);
            Phone.Start(new string[0], () => new App());
        }

        public string Output => output.ToString();
    }

    /// <summary>
    /// xUnit shares one PhoneFixture across every class in this collection and runs their tests one
    /// at a time, so only one app and one UI thread exist.
    /// </summary>
    [CollectionDefinition("Phone")]
    public class PhoneCollection : ICollectionFixture<PhoneFixture> { }

    [Collection("Phone")]
    public class AppTests
    {
        private readonly PhoneFixture phone;
        /// <summary>
        /// Length of the output when this test began; Printed cuts off everything before it.
        /// </summary>
        private readonly int start;

        public AppTests(PhoneFixture phone)
        {
            this.phone = phone;
            start = phone.Output.Length;
            OnUI(() => ServiceLocator.Current.GetInstance<INavigationService>().NavigateTo("MainView"));
        }

        private string Printed => phone.Output.Substring(start);

        /// <summary>
        /// Blocks the caller until the dispatcher has run the work and returns its result, so views
        /// and view models are read on the UI thread.
        /// </summary>
        private static T OnUI<T>(Func<T> work) => Window.Current.Dispatcher.RunAsync(work).GetAwaiter().GetResult();

        private static void OnUI(Action work) => Window.Current.Dispatcher.RunAsync(work).GetAwaiter().GetResult();

        private static void WaitUntil(Func<bool> condition)
        {
            // Evaluates the condition on the UI thread every 100 ms and fails after 100 tries,
            // about ten seconds.
            for (var tries = 0; !OnUI(condition); tries++)
            {
                Assert.True(tries < 100, "timed out");
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// The camera command takes a file path, so the bitmap bytes go through a temporary file.
        /// </summary>
        private static string Camera(byte[] bitmap)
        {
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, bitmap);
            return "camera " + path;
        }

        [Fact]
        public void LaunchShowsMainViewAndNavigationGoesThroughTheRootFrame()
        {
            Assert.StartsWith("page: MainView" + Environment.NewLine, phone.Output);

            Phone.Execute("tap Locator.MainViewModel.NavigateToScanQRCommand");
            Phone.Execute("back");
            Phone.Execute("activate accesscard:open");

            // The first MainView comes from the constructor's navigation. The back command returns
            // from the scan view, and activating with the accesscard URI opens ProgressView.
            Assert.Equal("page: MainView|page: ScanQRCodeView|page: MainView|page: ProgressView|",
                Printed.Replace(Environment.NewLine, "|"));
        }

        [Fact]
        public void ScannedCodeIsRedrawnAndKeptOnOk()
        {
            var viewModel = ServiceLocator.Current.GetInstance<ScanQRCodeViewModel>();
            var code = new QRCodeGenerator().CreateQrCode("1234", QRCodeGenerator.ECCLevel.M);
            Phone.Execute("tap Locator.MainViewModel.NavigateToScanQRCommand");
            Phone.Execute("tap Locator.ScanQRCodeViewModel.CancelCommand");
            Assert.EndsWith("page: MainView" + Environment.NewLine, Printed);

            Phone.Execute("tap Locator.MainViewModel.NavigateToScanQRCommand");
            Phone.Execute(Camera(new BitmapByteQRCode(code).GetGraphic(7)));
            // Scanning and redrawing finish asynchronously, so both flags are polled rather than
            // read once.
            WaitUntil(() => viewModel.IsBarcodeScannedSuccess && viewModel.BarcodeWriterWrapper.ArtificiallyGeneratedQRImageReady);

            var view = OnUI(() => (ScanQRCodeView) ((Frame) Window.Current.Content).Content);
            var preview = (WriteableBitmap) view.PreviewImage.Source;
            // Shown is null until Invalidate first runs on the UI thread; the wait ends once the
            // shown pixels hold any zero byte.
            WaitUntil(() => preview.Shown?.Contains((byte) 0) == true);
            var generated = view.GeneratedImage;
            var image = (BitmapImage) generated.Source;
            Assert.Equal(Visibility.Visible, generated.Visibility);
            // Reading the redrawn image back with ZXing must give the scanned text, so the
            // generated code carries the same content as the camera's.
            Assert.Equal("1234", new ZXing.BarcodeReader().Decode(image.Pixels, image.PixelWidth, image.PixelHeight, ZXing.BitmapFormat.Unknown).Text);
            Assert.Equal(Visibility.Collapsed, viewModel.BarcodeWriterWrapper.LiveLineVisibility);

            Phone.Execute("tap Locator.ScanQRCodeViewModel.OkCommand");
            Assert.EndsWith("page: MainView" + Environment.NewLine, Printed);
            // The credential is saved asynchronously after OK, so the test polls before it checks
            // the vault directly.
            WaitUntil(() => ServiceLocator.Current.GetInstance<CredentialService>().GetCredential("Dorbedex").Result?.Item2 == "1234");
            Assert.Equal("1234", new PasswordVault().Retrieve("SmartAccessKey", "Dorbedex").Password);

            Phone.Execute("tap Locator.MainViewModel.NavigateToScanQRCommand");
            WaitUntil(() => viewModel.BarcodeWriterWrapper.ArtificiallyGeneratedQRImageReady);
            // Dark and light modules are both white, so this picture holds no readable code.
            Phone.Execute(Camera(new BitmapByteQRCode(code).GetGraphic(7, "#ffffff", "#ffffff")));
            // Fixed pauses of 600 ms let the scan attempt and the page change run before the state
            // is read.
            Thread.Sleep(600);
            Phone.Execute("tap Locator.ScanQRCodeViewModel.CancelCommand");
            // Cancel after this unreadable picture leaves ScanQRCodeView as the last page printed.
            // The view read below is the newly shown instance, expected to have no generated
            // image.
            Assert.EndsWith("page: ScanQRCodeView" + Environment.NewLine, Printed);
            Thread.Sleep(600);
            var reloaded = OnUI(() => ((ScanQRCodeView) ((Frame) Window.Current.Content).Content).GeneratedImage);
            Assert.False(viewModel.BarcodeWriterWrapper.ArtificiallyGeneratedQRImageReady);
            Assert.Null(reloaded.Source);
            Assert.Equal(Visibility.Collapsed, reloaded.Visibility);
        }

        [Fact]
        public void OverlayCentresTheSquareAndDarkensTheRest()
        {
            var overlay = OnUI(() =>
            {
                var frame = new ControlFrame();
                frame.Layout(480, 800);
                return frame;
            });

            var square = overlay.HighlightRectangle.Rect;
            // A 300-wide square centred in 480 by 800 gives X = (480 - 300) / 2 = 90 and Y = (800
            // - 300) / 2 = 250.
            Assert.Equal((90d, 250d, 300d, 300d), (square.X, square.Y, square.Width, square.Height));
            Assert.Equal((480d, 800d), (overlay.DarkBackground.Rect.Width, overlay.DarkBackground.Rect.Height));
            // Layout raised Loaded and SizeChanged, which the generated InitializeComponent hooks
            // to OnLoaded and OnSizeChanged. The ring is created active and is expected to be off
            // afterwards.
            Assert.False(overlay.ProgressRing.IsActive);
            Assert.Equal("Animate", overlay.VisualState);
        }

        [Fact]
        public async Task ReaderGetsTheCardNumberAndTheHashOfItsKey()
        {
            var credentials = ServiceLocator.Current.GetInstance<CredentialService>();
            var vault = new PasswordVault();
            // A Dorbedex credential may remain from the scan test in the shared app; removing it
            // means the reader message below meets no saved credential.
            if (await credentials.GetCredential("Dorbedex") != null)
                vault.Remove(vault.Retrieve("SmartAccessKey", "Dorbedex"));
            // Expected value: HMAC-SHA256 keyed with the four bytes that the reader message
            // carries in hex, taken over the UTF-8 text and written as lowercase hex.
            var hash = Convert.ToHexStringLower(HMACSHA256.HashData(new byte[] { 0x0a, 0x1b, 0x2c, 0x3d }, Encoding.UTF8.GetBytes("USER_PASSWORD_PLACEHOLDER")));
            Phone.Execute("activate accesscard:open");

            Phone.Execute("nfc accesscard:hello");
            // Splitting on the error dialog text gives one more piece than there are dialogs, so 2
            // means exactly one error so far, for the hello message.
            WaitUntil(() => Printed.Split("dialog: " + CommonResources.ErrorMessage).Length == 2);
            Phone.Execute("nfc accesscard://reader//0a1b2c3d");
            // Three pieces means a second error: the reader request made without a saved
            // credential.
            WaitUntil(() => Printed.Split("dialog: " + CommonResources.ErrorMessage).Length == 3);

            await credentials.SaveCredential("Dorbedex", "1234");
            Phone.Execute("nfc accesscard://reader//0a1b2c3d");
            WaitUntil(() => ServiceLocator.Current.GetInstance<ProgressViewModel>().InnerEllipseText == CommonResources.ProcessSucceeded);

            // Exactly one NFC write is expected. The card number 1234 is padded to ten digits
            // ahead of the hash.
            var written = Printed.Split("nfc written ");
            Assert.Equal(2, written.Length);
            Assert.StartsWith("NDEF:WriteTag: accesscard://0000001234//" + hash + Environment.NewLine, written[1]);
        }
    }
}
