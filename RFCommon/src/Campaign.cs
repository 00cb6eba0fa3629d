/*
 * Campaign record for display lists: an ID, an optional parent ID, a name and an optional start
 * and end date, each marked with TetrFramework display attributes. Setting ID raises
 * PropertyChanged and then IDChanged, and setting CampaignName raises PropertyChanged. IDParent,
 * StartDate and EndDate are auto-properties, so changing them notifies no listener.
 */
using TetrFramework;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;


namespace RFCommon
{
    [DisplayClassAsAttribute("C_CAMPAIGN", "Campaigns", "", "__CAMPAIGNS", 5)]
    public class Campaign : INotifyPropertyChanged
    {
        /// <summary>
        /// Lists and combo boxes show the name; an unnamed campaign yields null here.
        /// </summary>
        public override string ToString()
        {
            return CampaignName;
        }

        private int mID;
        public int ID
        {
            get { return mID; }
            set
            {
                mID = value;
                RaisePropertyChanged("ID");

                // Runs after PropertyChanged on every set, even when the new ID equals the old
                // one.
                RaiseIDChanged();
            }
        }

        private int mIDParent;

        [DisplayAsAttribute("C_IDPARENT", true, "")]
        public int? IDParent { get; set; }

        private string mCampaignName;
        [DisplayAsAttribute("C_CAMPAIGN_NAME", true, "")]
        public string CampaignName
        {
            get { return mCampaignName; }
            set
            {
                mCampaignName = value;
                RaisePropertyChanged("CampaignName");
            }
        }

        [DisplayAsAttribute("C_CURRENT_DATE", true, "")]
        public DateTime? StartDate { get; set; }

        [DisplayAsAttribute("C_LAST_DATE", true, "")]
        public DateTime? EndDate { get; set; }


        #region Virtuals
        public event System.EventHandler IDChanged;
        public void RaiseIDChanged()
        {
            if (IDChanged != null) this.IDChanged(this, new EventArgs());
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
        #endregion
    }
}
