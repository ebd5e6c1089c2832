namespace SmartAccessKey.Models
{
    /// <summary>
    /// Constants for this application.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Constants related to navigation within the app.
        /// </summary>
        public class NavigationSource
        {
            /// <summary>
            /// URI for MainView page
            /// </summary>
            public const string MainViewKey = "MainView";
            /// <summary>
            /// URI for ScanQRCodeView page
            /// </summary>
            public const string ScanQRCodeViewKey = "ScanQRCodeView";
            /// <summary>
            /// URI for ProgressView page
            /// </summary>
            public const string ProgressViewKey = "ProgressView";
            /// <summary>
            /// Key under which the scanned credential is stored; changing it makes earlier saved
            /// credentials unreachable by this key.
            /// </summary>
            public const string UserNameAppConstant = "Dorbedex";
        }
    }
}
