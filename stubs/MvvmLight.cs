// MVVM Light's Windows part, missing from its portable package: DispatcherHelper over the UI thread, and
// NavigationService over the window's Frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GalaSoft.MvvmLight.Threading
{
    public static class DispatcherHelper
    {
        public static CoreDispatcher UIDispatcher { get; private set; }

        public static void Initialize() => UIDispatcher ??= Window.Current.Dispatcher;

        public static Task RunAsync(Action action) => UIDispatcher.RunAsync(action);

        /// <summary>Runs the action now on the UI thread, else queues it there.</summary>
        public static void CheckBeginInvokeOnUI(Action action)
        {
            if (UIDispatcher.HasThreadAccess) action();
            else UIDispatcher.RunAsync(action);
        }
    }
}

namespace GalaSoft.MvvmLight.Views
{
    public class NavigationService : INavigationService
    {
        private readonly Dictionary<string, Type> pagesByKey = new Dictionary<string, Type>();

        private static Frame Frame => (Frame) Window.Current.Content;

        /// <summary>
        /// Gives null when no configured page matches the frame's content, where MVVM Light's own
        /// service answers with its unknown-page key.
        /// </summary>
        public string CurrentPageKey => pagesByKey.FirstOrDefault(p => p.Value == Frame.Content?.GetType()).Key;

        public void Configure(string key, Type pageType) => pagesByKey[key] = pageType;

        public void GoBack()
        {
            if (Frame.CanGoBack) Frame.GoBack();
        }

        public void NavigateTo(string pageKey) => NavigateTo(pageKey, null);

        public void NavigateTo(string pageKey, object parameter)
        {
            if (!pagesByKey.TryGetValue(pageKey, out var pageType))
                throw new ArgumentException($"No such page: {pageKey}", nameof(pageKey));
            Frame.Navigate(pageType, parameter);
        }
    }
}
