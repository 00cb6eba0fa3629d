using RegistraUX.ViewModel;
using System.Windows.Controls;

namespace RegistraUX.View
{
    /// <summary>
    /// The card of one campaign (GM.gm.__CURRENT_CAMPAIGN), driven by CampaignCardVM.
    /// </summary>
    public partial class CampaignCard : UserControl
    {
        public CampaignCard()
        {
            InitializeComponent();
            DataContext = new CampaignCardVM();
        }
    }
}
