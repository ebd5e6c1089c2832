/*
 * Builds the app's object graph when constructed. It points the common service locator at
 * SimpleIoc's default container and maps the three page keys to their view types on one navigation
 * service. It then registers that service, the app-info and credential services, and the three
 * view models. Its properties resolve view models from the container on every read, and SimpleIoc
 * hands back one cached instance per type by default. This constructor must run before anything
 * calls ServiceLocator.Current, including RootFrame's back handler.
 */
using System;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using CommonServiceLocator;
using SmartAccessKey.Core;
using SmartAccessKey.Models;
using SmartAccessKey.Views;

namespace SmartAccessKey.ViewModel
{
    public class ViewModelLocator
    {
        #region Constructors

        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            var navigationService = new NavigationService();
            navigationService.Configure(Constants.NavigationSource.MainViewKey, typeof(MainView));
            navigationService.Configure(Constants.NavigationSource.ScanQRCodeViewKey, typeof(ScanQRCodeView));
            navigationService.Configure(Constants.NavigationSource.ProgressViewKey, typeof(ProgressView));
            // The factory returns the single configured instance, so every consumer gets the same
            // page map.
            SimpleIoc.Default.Register<INavigationService>(() => navigationService);

            SimpleIoc.Default.Register<AppInfoProvider>();
            SimpleIoc.Default.Register<CredentialService>();

            SimpleIoc.Default.Register<MainViewModel>();
            // SimpleIoc fills the constructor's navigation and credential arguments from the
            // registrations above.
            SimpleIoc.Default.Register<ScanQRCodeViewModel>();
            // Passing true builds the instance at registration time, so all of its dependencies
            // must already be registered by this point.
            SimpleIoc.Default.Register<ProgressViewModel>(true);
        }

        #endregion

        #region Properties

        public MainViewModel MainViewModel => ServiceLocator.Current.GetInstance<MainViewModel>() ?? throw new InvalidOperationException("[NullGuard] Return value of property 'SmartAccessKey.ViewModel.MainViewModel SmartAccessKey.ViewModel.ViewModelLocator::MainViewModel()' is null.");

        public ScanQRCodeViewModel ScanQRCodeViewModel => ServiceLocator.Current.GetInstance<ScanQRCodeViewModel>() ?? throw new InvalidOperationException("[NullGuard] Return value of property 'SmartAccessKey.ViewModel.ScanQRCodeViewModel SmartAccessKey.ViewModel.ViewModelLocator::ScanQRCodeViewModel()' is null.");

        public ProgressViewModel ProgressViewModel => ServiceLocator.Current.GetInstance<ProgressViewModel>() ?? throw new InvalidOperationException("[NullGuard] Return value of property 'SmartAccessKey.ViewModel.ProgressViewModel SmartAccessKey.ViewModel.ViewModelLocator::ProgressViewModel()' is null.");

        #endregion
    }
}
