/*
 * Edits the campaign held in GM.gm.__CURRENT_CAMPAIGN. On load it keeps a deep copy as a baseline
 * and sets Campaign_ID. The Campaign_ID change callback counts the TagsLog and StatusLog rows for
 * that campaign and shows Delete only when there are none. Save hands the baseline to
 * CardSave.SaveCampaign, shows the result in StatusZone, and takes a new baseline after a
 * successful save. The back and delete actions clear the current campaign and remove this card
 * from the drawer. Leaving the card, clicking it, or moving the mouse more than 150 units from its
 * first position clears the status text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using RFCommon;
using TetrFramework;

namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Interaction logic for CardCampaign.xaml
    /// </summary>
    public partial class CardCampaign : UserControl
    {
        #region Fields
        /// <summary>
        /// Deep copy of the current campaign, taken on load and again after each successful save,
        /// and passed to CardSave.SaveCampaign as the state to compare against.
        /// </summary>
        private object originalInstance;
        public Dictionary<string, (object oldValue, object newValue)> mObjectDifferences;

        /// <summary>
        /// Gets or sets the object differences.
        /// </summary>
        /// <value>
        /// The object differences.
        /// </value>
        public Dictionary<string, (object oldValue, object newValue)> ObjectDifferences
        {
            get { return mObjectDifferences; }
            set { mObjectDifferences = value; }
        }
        /// <summary>
        /// A value of (0,0) means no position has been recorded yet, so the first MouseMove only
        /// stores a point and does not measure.
        /// </summary>
        Point initalPlace = new Point() { X = 0, Y = 0 };
        #endregion
        #region Constructors
        public CardCampaign()
        {
            InitializeComponent();
            this.Loaded += OnLoad;
        }
        #endregion
        #region Methods
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            originalInstance = GM.gm.__CURRENT_CAMPAIGN.DeepCopyReflection<Campaign>();
            // Setting the ID raises OnFirstPropertyChanged, which decides whether Delete is shown
            // for this campaign.
            Campaign_ID = GM.gm.__CURRENT_CAMPAIGN.ID;
        }
        /// <summary>
        /// Gets or sets the Dependency Property for binding/identifying of the Campaign_ID property
        /// </summary>
        public int? Campaign_ID
        {
            get { return (int?)GetValue(IDCampaignProperty); }
            set { SetValue(IDCampaignProperty, value); }
        }

        public static readonly DependencyProperty IDCampaignProperty =
            DependencyProperty.Register(nameof(Campaign_ID), typeof(int?), typeof(CardCampaign), new FrameworkPropertyMetadata(null, OnFirstPropertyChanged));
       

        public Visibility DeleteIsVisible
        {
            get { return (Visibility)GetValue(DeleteIsVisibleProperty); }
            set { SetValue(DeleteIsVisibleProperty, value); }
        }
        public static readonly DependencyProperty DeleteIsVisibleProperty =
          DependencyProperty.Register(nameof(DeleteIsVisible), typeof(Visibility), typeof(CardCampaign), new FrameworkPropertyMetadata(Visibility.Visible));

     

        /// <summary>
        /// Null values are ignored, and IDs of zero or below leave DeleteIsVisible unchanged, so it
        /// keeps its default of Visible; for example, 3 TagsLog rows and 0 StatusLog rows give 3,
        /// so Delete is collapsed.
        /// </summary>
        private static void OnFirstPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null) return;
            CardCampaign card = sender as CardCampaign;
            int campaignId = (int)e.NewValue;
            if (card != null && (campaignId>0))
            {
                int nObjects = Convert.ToInt32(Actions.PopulateSCALAR($"SELECT COUNT(*) FROM [{RFCommon.GM._DB_}].[dbo].[TagsLog] WHERE IDCampaign={campaignId}").ToString());
                int oObjects = Convert.ToInt32(Actions.PopulateSCALAR($"SELECT COUNT(*) FROM [{RFCommon.GM._DB_}].[dbo].[StatusLog] WHERE IDCampaign={campaignId}").ToString());
                if ((nObjects + oObjects) == 0)
                {
                    card.DeleteIsVisible = Visibility.Visible;
                }
                else
                {
                    card.DeleteIsVisible = Visibility.Collapsed;
                }
            }
        }

        private void CardCampaign_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
        }

        private void __CURRENT_CAMPAIGN_IDChanged(object sender, EventArgs e)
        {

        }

        private void GoBackCampaign_Click(object sender, RoutedEventArgs e)
        {
            // The current campaign is cleared before the card removes itself, so the drawer no
            // longer has a campaign selected.
            GM.gm.__CURRENT_CAMPAIGN = null;
            GM.gm.OnRemoveAControlFromDrawer(this);
        }

        /// <summary>
        /// The baseline is replaced only when SaveCampaign returns true, so after a failed save
        /// later saves still compare against the last saved state.
        /// </summary>
        private async void SaveCampaign_Click(object sender, RoutedEventArgs e)
        {
            // The save is shared with the New UX campaign card; only the status line is this card's.
            if (await CardSave.SaveCampaign(originalInstance, saved =>
            {
                StatusZone.Visibility = Visibility.Visible;
                // Green with the C_SAVED resource text on success, red with C_NOT_SAVED otherwise;
                // if the resource is missing, the text comes out null.
                StatusZone.Foreground = new SolidColorBrush(saved ? Colors.LimeGreen : Colors.Red);
                StatusZone.Text = TryFindResource(saved ? "C_SAVED" : "C_NOT_SAVED") as string;
            }))
                originalInstance = GM.gm.__CURRENT_CAMPAIGN.DeepCopyReflection<Campaign>();
        }
        #endregion

        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            Point currentP = e.GetPosition(System.Windows.Application.Current.MainWindow);
            if (initalPlace.X == 0 && initalPlace.Y == 0)
            {
                initalPlace = currentP;
                return;
            }

            // The distance is summed over both axes: from (100,100) to (200,160) it is 100+60=160,
            // which is over 150, so the status is cleared. initalPlace is only set while it is
            // (0,0), so the distance is always measured from the first recorded point.
            if ((Math.Abs(currentP.X - initalPlace.X) + Math.Abs(currentP.Y - initalPlace.Y)) > 150)
            {
                StatusZone.Text = null;
            }
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            StatusZone.Text = null;
        }

        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            StatusZone.Text = null;
        }

        private void NAV_BizDELETE_Clicked(object sender, RoutedEventArgs e)
        {
            // Only the Campaigns row is deleted. On success the in-memory list entry is found
            // through __CURRENT_CAMPAIGN.ID, so that lookup must come before the current campaign
            // is set to null.
            if (Actions.PopulateNonQuery($"DELETE [{GM._DB_}].[dbo].[Campaigns] WHERE ID={GM.gm.__CURRENT_CAMPAIGN.ID}"))
            {
                MessageBox.Show("Deleted");
                var c = GM.gm.__CAMPAIGNS.FirstOrDefault(o => o.ID == GM.gm.__CURRENT_CAMPAIGN.ID);
                if (c != null) GM.gm.__CAMPAIGNS.Remove(c);
                GM.gm.__CURRENT_CAMPAIGN = null;
                GM.gm.OnRemoveAControlFromDrawer(this);
            }
            else { 
                MessageBox.Show("Somethjing gone wrong. Didn't deleted."); 
            }
        }

        private void NAV_BizCLEAN_Clicked(object sender, RoutedEventArgs e)
        {
            // Only StatusLog rows go; TagsLog rows and the campaign stay, and DeleteIsVisible is
            // not recomputed here.
            if (Actions.PopulateNonQuery($"DELETE FROM [{GM._DB_}].[dbo].[StatusLog] WHERE IDCampaign={GM.gm.__CURRENT_CAMPAIGN.ID}"))
            {
                MessageBox.Show("This campaign action log was cleared.");
            }
            else
            {
                MessageBox.Show("Couldn't clear this campaign action log.");
            }
        }
    }
}
