/*
 * Hosts the app's pages in a frame that takes over the phone's hardware back button and prepares
 * the view once, at construction. The constructor subscribes to the static back-pressed event,
 * then starts an async setup that fixes the allowed rotations, listens for visible-bounds changes
 * and hides the status bar. Each back press is routed to the navigation service from the service
 * locator, so that service must be registered before the first press.
 */
using System;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.ViewManagement;
using GalaSoft.MvvmLight.Views;
using CommonServiceLocator;

namespace SmartAccessKey.Controls
{
    /// <summary>
    /// A <see cref="Frame"/>-derived class that propagates
    /// back-button hardware presses to the currently open app.
    /// </summary>
    public sealed class RootFrame : Frame
    {
        #region Constructors


        /// <summary>
        /// Initializes a new instance of the <see cref="RootFrame"/> class.
        /// </summary>
        public RootFrame()
        {
            this.DefaultStyleKey = typeof(RootFrame);

            HardwareButtons.BackPressed += OnHardwareButtonsBackPressed;

            InitializeAppView();
        }

        #endregion

        #region Methods

        private async void InitializeAppView()
        {
            ApplicationView view;

            // Portrait and both landscape directions are allowed; flipped portrait is left out, so
            // an upside-down device does not rotate the page.
            DisplayInformation.AutoRotationPreferences = DisplayOrientations.Portrait | DisplayOrientations.LandscapeFlipped | DisplayOrientations.Landscape;
            view = ApplicationView.GetForCurrentView();
            view.VisibleBoundsChanged += OnVisibleBoundsChanged;
            OnVisibleBoundsChanged(view, null);

            await StatusBar.GetForCurrentView().HideAsync();
        }

        private void OnVisibleBoundsChanged(ApplicationView sender, object args)
        {
        }

        private static void OnHardwareButtonsBackPressed(object sender, BackPressedEventArgs e)
        {
            // Marking the press handled stops the system from applying its own back behaviour, so
            // every press goes through the navigation service.
            e.Handled = true;

            var navigationService = ServiceLocator.Current.GetInstance<INavigationService>();

            navigationService.GoBack();
        }

        #endregion
    }
}
