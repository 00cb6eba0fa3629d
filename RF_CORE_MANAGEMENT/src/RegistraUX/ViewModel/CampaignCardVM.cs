using RFCommon;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using TetrFramework;

namespace RegistraUX.ViewModel
{
    /// <summary>
    /// Card view model for one campaign; it keeps no copy of its own and reads and writes the
    /// shared state held by GM.gm.
    /// </summary>
    class CampaignCardVM : ViewModelBase
    {
        GM _pageModel;
        Visibility _cardVisibility;
        object _originalInstance;
        public ICommand SaveCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        /// <summary>
        /// The same save as the main window's CardCampaign; this card has no status line, so the
        /// toasts alone report the outcome.
        /// </summary>
        public async void Save(object obj)
        {
            if (await CardSave.SaveCampaign(_originalInstance))
                _originalInstance = _pageModel.__CURRENT_CAMPAIGN.DeepCopyReflection<Campaign>();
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
        /// <summary>
        /// The setter replaces the campaign on the shared state, so any other view bound to that
        /// state sees the new selection as well.
        /// </summary>
        public Campaign CURRENT_CAMPAIGN_VM { get => _pageModel.__CURRENT_CAMPAIGN; set { _pageModel.__CURRENT_CAMPAIGN = value; OnPropertyChanged(nameof(CURRENT_CAMPAIGN_VM)); } }
        public ObservableCollection<Campaign> CampaignsVMColletion { get => _pageModel.__CAMPAIGNS; set { _pageModel.__CAMPAIGNS = value; OnPropertyChanged(nameof(CampaignsVMColletion)); } }
        /// <summary>
        /// Close only collapses the card; the current campaign stays set on the shared state.
        /// </summary>
        public Visibility CardVisibility { get => _cardVisibility; set { _cardVisibility = value; OnPropertyChanged(nameof(CardVisibility)); } }
        public CampaignCardVM()
        {
            _pageModel = GM.gm;
            // The change log diffs against the campaign as the card opened, as CardCampaign does on load.
            _originalInstance = _pageModel.__CURRENT_CAMPAIGN.DeepCopyReflection<Campaign>();
            AddICommands();
        }
    }
}
