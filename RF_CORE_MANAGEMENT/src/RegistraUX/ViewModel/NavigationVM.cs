/*
 * Drives the displayed page. CurrentView holds the view model for the page shown, and each
 * navigation command replaces it with a freshly built view model. State in a private PageModel is
 * therefore lost on each switch, while pages backed by GM.gm keep theirs. Logout asks for
 * confirmation through a CustomMessageBox shown in the drawer.
 */
using RegistraUX.View;
using RegistraUX.MessageBox;
using RFCommon;
using System;
using System.Windows;
using System.Windows.Input;
using TetrFramework;


namespace RegistraUX.ViewModel
{
    class NavigationVM : ViewModelBase
    {
        object _currentView;

        public object CurrentView
        {
            get { return _currentView; }
            set { _currentView = value; OnPropertyChanged("CurrentView"); }
        }

        public ICommand HomeCommand { get; set; }
        public ICommand InventoryListCommand { get; set; }
        public ICommand CategoryCommand { get; set; }
        public ICommand ResponsiblesCommand { get; set; }
        public ICommand ZonesCommand { get; set; }
        public ICommand LabelingCommand { get; set; }
        public ICommand InventoryProcessCommand { get; set; }
        public ICommand ReportsCommand { get; set; }
        public ICommand HelpCommand { get; set; }
        public ICommand SettingsCommand { get; set; }
        public ICommand LogoutCommand { get; set; }
        public ICommand UserPageCommand { get; set; }

        /// <summary>
        /// Each handler ignores its parameter and builds a new instance on every call, so visiting
        /// the same page twice gives two separate view models.
        /// </summary>
        private void Home(object obj) => CurrentView = new HomeVM();
        private void InventoryList(object obj) => CurrentView = new InventoryListVM();
        private void Category(object obj) => CurrentView = new CategoryVM();
        private void Responsibles(object obj) => CurrentView = new ResponsiblesVM();
        private void Zones(object obj) => CurrentView = new ZonesVM();
        private void Labeling(object obj) => CurrentView = new LabelingVM();
        private void InventoryProcess(object obj) => CurrentView = new InventoryProcessVM();
        private void Reports(object obj) => CurrentView = new ReportsVM();
        private void Help(object obj) => CurrentView = new HelpVM();
        private void Setting(object obj) => CurrentView = new SettingVM();
        private void UserPage(object obj) => CurrentView = new UserPageVM();

        private async void Logout(object obj) {
            CustomMessageBox cmb = new CustomMessageBox();

            // The box is put into the drawer first, so that Focus and ShowAsync act on a control
            // that is already placed.
            GM.gm.OnPlaceAControlIntoDrawer(cmb);

            cmb.Focus();

            bool? result = await cmb.ShowAsync();

            // Only an explicit true ends the application; false or null leaves it running.
            if (result == true)
                Application.Current.Shutdown();

        }
        /// <summary>
        /// Tuple assignment sets all twelve commands and the initial view in one statement, pairing
        /// elements by position. A new command therefore needs an entry at the same index on both
        /// sides. CurrentView goes through its setter, so the first page, a HomeVM, raises change
        /// notification.
        /// </summary>
        public NavigationVM()
            => (HomeCommand, InventoryListCommand, CategoryCommand, ResponsiblesCommand, 
                ZonesCommand, LabelingCommand, InventoryProcessCommand, ReportsCommand,
                HelpCommand, SettingsCommand, LogoutCommand, UserPageCommand, CurrentView) 

            = (new RelayCommand(Home), new RelayCommand(InventoryList), new RelayCommand(Category),
               new RelayCommand(Responsibles), new RelayCommand(Zones), new RelayCommand(Labeling),
               new RelayCommand(InventoryProcess), new RelayCommand(Reports), new RelayCommand(Help),
               new RelayCommand(Setting), new RelayCommand(Logout), new RelayCommand(UserPage), new HomeVM());
    }
}
