using System;
using Windows.UI.Xaml.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace SmartAccessKey.ViewModel
{
    /// <summary>
    /// Base view model that tracks nested busy work as a counter instead of a flag.
    /// </summary>
    public class ViewModel : ViewModelBase
    {
        private int busyCount;
        private RelayCommand initializeViewModelCommand;
        private RelayCommand<NavigationEventArgs> onNavigatedFromCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModel"/> class.
        /// </summary>
        public ViewModel()
        {
            // In the designer the commands are left unset, so reading either command property
            // there throws.
            if (IsInDesignModeStatic)
            {
                return;
            }

            InitializeViewModelCommand = new RelayCommand(InitializeViewModelExecute);
            OnNavigatedFromCommand = new RelayCommand<NavigationEventArgs>(OnNavigatedFromCommandExecute);
        }

        /// <summary>
        /// Gets a <see cref="RelayCommand"/> for initializing the <see cref="ViewModel"/> instances.
        /// </summary>
        public RelayCommand InitializeViewModelCommand
        {
            get => initializeViewModelCommand ?? throw new InvalidOperationException(@"[NullGuard] Return value of property 'GalaSoft.MvvmLight.Command.RelayCommand SmartAccessKey.ViewModel.ViewModel::InitializeViewModelCommand()' is null.");
            set => initializeViewModelCommand = value ?? throw new ArgumentNullException(@"value", @"[NullGuard] Cannot set the value of property 'GalaSoft.MvvmLight.Command.RelayCommand SmartAccessKey.ViewModel.ViewModel::InitializeViewModelCommand()' to null.");
        }

        /// <summary>
        /// Gets a <see cref="RelayCommand{NavigationEventArgs}"/> for running
        /// the <see cref="OnNavigatedFromCommandExecute"/> action.
        /// </summary>
        public RelayCommand<NavigationEventArgs> OnNavigatedFromCommand
        {
            get => onNavigatedFromCommand ?? throw new InvalidOperationException(@"[NullGuard] Return value of property 'GalaSoft.MvvmLight.Command.RelayCommand`1<Windows.UI.Xaml.Navigation.NavigationEventArgs> SmartAccessKey.ViewModel.ViewModel::OnNavigatedFromCommand()' is null.");
            set => onNavigatedFromCommand = value ?? throw new ArgumentNullException(@"value", @"[NullGuard] Cannot set the value of property 'GalaSoft.MvvmLight.Command.RelayCommand`1<Windows.UI.Xaml.Navigation.NavigationEventArgs> SmartAccessKey.ViewModel.ViewModel::OnNavigatedFromCommand()' to null.");
        }

        private int BusyCount
        {
            get => busyCount;
            set
            {
                // Every decrease needs a matching increase; a decrease at zero throws instead of
                // going negative.
                if (value < 0)
                {
                    throw new InvalidOperationException();
                }

                bool oldIsBusy = IsBusy;

                busyCount = value;

                // Change is raised only on the 0 to 1 and 1 to 0 transitions, e.g. going from 1 to
                // 2 raises nothing.
                if (oldIsBusy != IsBusy)
                {
                    RaisePropertyChanged(() => IsBusy);
                }
            }
        }

        /// <summary>
        /// True while at least one operation that raised the count has not yet lowered it.
        /// </summary>
        public bool IsBusy => this.BusyCount != 0;

        /// <summary>
        /// Increments the busy count.
        /// </summary>
        public void IncreaseBusyCount()
        {
            this.BusyCount++;
        }

        /// <summary>
        /// Decrements the busy count.
        /// </summary>
        public void DecreaseBusyCount()
        {
            this.BusyCount--;
        }

        /// <summary>
        /// When overridden in a derived class, contains the code executed when the page is navigated from.
        /// </summary>
        protected virtual void OnNavigatedFromCommandExecute(NavigationEventArgs eventArgs)
        {
        }

        /// <summary>
        /// When overridden in a derived class, contains the code that initializes the view model.
        /// </summary>
        protected virtual void InitializeViewModelExecute()
        {
        }
    }
}
