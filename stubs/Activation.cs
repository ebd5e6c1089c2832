// Stand-in for Windows.ApplicationModel.Activation: how the phone starts the app.
using System;

namespace Windows.ApplicationModel.Activation
{
    /// <summary>
    /// Holds only two of the platform's activation kinds, at the platform's values.
    /// </summary>
    public enum ActivationKind { Launch = 0, Protocol = 4 }

    public interface IActivatedEventArgs
    {
        ActivationKind Kind { get; }
    }

    public sealed class LaunchActivatedEventArgs : IActivatedEventArgs
    {
        public ActivationKind Kind => ActivationKind.Launch;
    }

    public sealed class ProtocolActivatedEventArgs : IActivatedEventArgs
    {
        public ProtocolActivatedEventArgs(Uri uri) { Uri = uri; }
        public ActivationKind Kind => ActivationKind.Protocol;
        public Uri Uri { get; }
    }
}
