/*
 * Reads the app package manifest in the background as soon as an instance is built, and exposes
 * its display name and publisher display name through async getters. Both getters await one shared
 * completion source that the load sets only after both fields are assigned.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.ApplicationModel;

namespace SmartAccessKey.Core
{
    public class AppInfoProvider
    {
        public AppInfoProvider()
        {
            LoadData();
        }

        /// <summary>
        /// Completed by LoadData after both fields are written, so awaiting its task orders every
        /// read after those writes.
        /// </summary>
        private readonly TaskCompletionSource<bool> loadTCS = new TaskCompletionSource<bool>();

        private string publisherDisplayName;
        private string displayName;

        public async Task<string> GetPublisherDisplayNameAsync()
        {
            await loadTCS.Task;
            return publisherDisplayName;
        }

        public async Task<string> GetDisplayNameAsync()
        {
            await loadTCS.Task;
            return displayName;
        }

        private async void LoadData()
        {
            // The AppxManifest.xml is in the install location, load it
            var file = await Package.Current.InstalledLocation.GetFileAsync("AppxManifest.xml");
            string xml = await Windows.Storage.FileIO.ReadTextAsync(file);

            // Load it into XDocument and find the display name and publisher name elements
            var doc = XDocument.Parse(xml);
            XNamespace ns = "http://schemas.microsoft.com/appx/2010/manifest";

            // FirstOrDefault gives null when no element with this name exists in the namespace, so
            // a getter can return null.
            displayName = doc.Descendants(ns + "DisplayName").Select(d => d.Value).FirstOrDefault();
            publisherDisplayName = doc.Descendants(ns + "PublisherDisplayName").Select(d => d.Value).FirstOrDefault();

            loadTCS.TrySetResult(true);
        }
    }
}
