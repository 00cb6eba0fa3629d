/*
 * Backs the card for one responsible person: CURRENT_RESPONSIBLE_VM, the responsible list and the
 * zone list all read and write fields of the shared GM.gm, and each setter notifies only this view
 * model's bindings. The constructor runs AddICommands so SaveCommand and CloseCommand exist before
 * the view binds, since their plain setters raise no change notification. Close hides the card by
 * collapsing CardVisibility, which starts as Visible, the enum's default.
 */
using RFCommon;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using TetrFramework;

namespace RegistraUX.ViewModel
{
    class ResponsibleCardVM : ViewModelBase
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
            CardVisibility = Visibility.Collapsed;
        }
        private void AddICommands()
        {
            SaveCommand = new RelayCommand(Save);
            CloseCommand = new RelayCommand(Close);
        }
        public Responsible CURRENT_RESPONSIBLE_VM { get => _pageModel.__CURRENT_RESPONSIBLE; set { _pageModel.__CURRENT_RESPONSIBLE = value; OnPropertyChanged(nameof(CURRENT_RESPONSIBLE_VM)); } }
        public ObservableCollection<Responsible> ResponsiblesVMColletion { get => _pageModel.__RESPONSIBLES; set { _pageModel.__RESPONSIBLES = value; OnPropertyChanged(nameof(ResponsiblesVMColletion)); } }
        public ObservableCollection<Zone> ZonesVMColletion { get => _pageModel.__ZONES; set { _pageModel.__ZONES = value; OnPropertyChanged(nameof(ZonesVMColletion)); } }
        public Visibility CardVisibility { get => _cardVisibility; set { _cardVisibility = value; OnPropertyChanged(nameof(CardVisibility)); } }
        public ResponsibleCardVM()
        {
            _pageModel = GM.gm;
            AddICommands();
        }
    }
}
