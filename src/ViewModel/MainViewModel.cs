using System.Windows.Input;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using SmartAccessKey.Models;

namespace SmartAccessKey.ViewModel
{
  /// <summary>
  /// Represents a main view model.
  /// </summary>
  public class MainViewModel : ViewModel
  {
    private readonly INavigationService navigationService;
    private ICommand navigateToScanQRCommand;

    /// <summary>
    /// Initializes a new instance of the MainViewModel class.
    /// </summary>
    public MainViewModel(INavigationService navigationService)
    {
      // Navigation is the only thing this view model does, so a missing service is rejected at
      // construction.
      if (navigationService == null)
        throw new System.ArgumentNullException("navigationService", "[NullGuard] navigationService is null.");

      this.navigationService = navigationService;
    }

    /// <summary>
    /// Represents the command for performing actions according to MVVM from view 
    /// </summary>
    public ICommand NavigateToScanQRCommand
    {
      // The command is created on first read and then reused, so every binding sees the same
      // instance.
      get { return navigateToScanQRCommand ?? (navigateToScanQRCommand = new RelayCommand(this.NavigateToScanQRCommandExecute)); }
    }

    /// <summary>
    /// Performs actions according to method name in NavigateToScanQRCommand
    /// </summary>
    private void NavigateToScanQRCommandExecute()
    {
      // The key must match the name the view is registered under in the navigation service, or
      // navigation fails.
      this.navigationService.NavigateTo(Constants.NavigationSource.ScanQRCodeViewKey);
    }
  }
}
