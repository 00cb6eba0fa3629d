/*
 * Binds the view to the current campaign and campaign collection kept on the shared GM.gm
 * instance, and offers a command that starts a new campaign. The property setters write through to
 * GM.gm, so any code reading it sees the change. AddCampaignCommand replaces the current campaign
 * and places a CampaignCard control into the drawer.
 */
using RegistraUX.View;
using RFCommon;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TetrFramework;

namespace RegistraUX.ViewModel
{
    class InventoryProcessVM : ViewModelBase

    {
        private GM _pageModel;

        public ICommand AddCampaignCommand { get; set; }

        public void AddCampaign(object obj)
        {
            // This writes GM.gm directly instead of going through CURRENT_CAMPAIGN_VM, so no
            // change notification for that property is raised here.
            GM.gm.__CURRENT_CAMPAIGN = new Campaign();
            GM.gm.OnPlaceAControlIntoDrawer(new CampaignCard());
        }

        private void AddICommands()
        {
            AddCampaignCommand = new RelayCommand(AddCampaign);
        }

        public Campaign CURRENT_CAMPAIGN_VM
        {
            get { return _pageModel.__CURRENT_CAMPAIGN; }
            set { _pageModel.__CURRENT_CAMPAIGN = value; OnPropertyChanged("CURRENT_CAMPAIGN_VM"); }
        }

        public ObservableCollection<Campaign> CampaignsVMColletion
        {
            get { return _pageModel.__CAMPAIGNS; }
            set { _pageModel.__CAMPAIGNS = value; OnPropertyChanged("CampaignsVMColletion"); }
        }

        public InventoryProcessVM()
        {
            // This must be set before any binding reads the properties, because every getter
            // dereferences _pageModel.
            _pageModel = GM.gm;
            AddICommands();
        }

    }
}
