/*
 * Backs the card for one zone: CURRENT_ZONE_VM and ZonesVMColletion pass straight through to
 * GM.gm's __CURRENT_ZONE and __ZONES, so edits here change the shared state other view models
 * read.
 */
using RFCommon;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using TetrFramework;

namespace RegistraUX.ViewModel
{
    class ZoneCardVM : ViewModelBase
    {

        GM _pageModel;
        Visibility _cardVisibility;
        public ICommand SaveCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        public void Save(object obj)
        {
            System.Windows.MessageBox.Show("aaa");
        }
        public void Close(object obj)
        {
            // Collapsed rather than Hidden, so the card also gives up its layout space; this class
            // never sets it back to Visible itself.
            CardVisibility = Visibility.Collapsed;
        }
        private void AddICommands()
        {
            SaveCommand = new RelayCommand(Save);
            CloseCommand = new RelayCommand(Close);
        }
        public Zone CURRENT_ZONE_VM { get => _pageModel.__CURRENT_ZONE; set { _pageModel.__CURRENT_ZONE = value; OnPropertyChanged(nameof(CURRENT_ZONE_VM)); } }
        public ObservableCollection<Zone> ZonesVMColletion { get => _pageModel.__ZONES; set { _pageModel.__ZONES = value; OnPropertyChanged(nameof(ZonesVMColletion)); } }
        public Visibility CardVisibility { get => _cardVisibility; set { _cardVisibility = value; OnPropertyChanged(nameof(CardVisibility)); } }
        public ZoneCardVM()
        {
            _pageModel = GM.gm;
            AddICommands();
        }
    }
}
