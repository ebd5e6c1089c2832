// The stand-in phone: starts the app by launch, or by protocol activation when a URI is given, then runs
// one command a line from standard input until "quit" or the end of input. Tests drive the same calls.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Lumia.Imaging;
using NdefLibrary.Ndef;
using Windows.ApplicationModel.Activation;
using Windows.Networking.Proximity;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml;

namespace StandIn
{
    public static class Phone
    {
        public static void Main(string[] args, Func<Application> createApp)
        {
            Start(args, createApp);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                Execute(line);
            // Lets work in flight, such as an NFC exchange, finish before the app closes.
            Thread.Sleep(1000);
        }

        public static void Start(string[] args, Func<Application> createApp)
            => OnUI(() => createApp().Activate(Activation(args.FirstOrDefault())));

        /// <summary>Runs one command; one line says why when it can't be done.</summary>
        public static void Execute(string line)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var argument = words.Length > 1 ? words[1].Trim() : null;
            try
            {
                switch (words.FirstOrDefault())
                {
                    case null: return;
                    case "activate": OnUI(() => Application.Current.Activate(Activation(argument))); break;
                    case "tap": OnUI(() => ((ICommand) Resolve(argument)).Execute(null)); break;
                    case "show": Console.WriteLine(OnUI(() => Resolve(argument))); break;
                    case "back": OnUI(HardwareButtons.PressBack); break;
                    case "camera": CameraPreviewImageSource.Scene = Bitmap.Read(File.ReadAllBytes(argument)); break;
                    case "nfc": ProximityDevice.GetDefault().Receive("NDEF", new NdefMessage { new NdefUriRecord { Uri = argument } }.ToByteArray()); break;
                    default: Console.WriteLine($"unknown command: {line}"); break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine($"cannot {line}: {e.GetBaseException().Message}");
            }
        }

        private static IActivatedEventArgs Activation(string uri)
            => uri == null ? new LaunchActivatedEventArgs() : new ProtocolActivatedEventArgs(new Uri(uri));

        /// <summary>An Application resource, then a property path from it: KEY.PATH.</summary>
        private static object Resolve(string path)
        {
            var names = path.Split('.');
            var value = Application.Current.Resources[names[0]];
            foreach (var name in names.Skip(1))
                value = (value.GetType().GetProperty(name) ?? throw new MissingMemberException(value.GetType().Name, name)).GetValue(value);
            return value;
        }

        private static object OnUI(Func<object> work) => Window.Current.Dispatcher.RunAsync(work).GetAwaiter().GetResult();

        private static void OnUI(Action work) => Window.Current.Dispatcher.RunAsync(work).GetAwaiter().GetResult();
    }
}
