/*
 * Writes a status log row for each item the user picked in an inventory process, taking the
 * campaign, the chosen status, the items and the current user from the shared gm object. The save
 * handler needs a campaign and a status to be set first. It counts the inserts that report success
 * and failure, shows both totals in a toast, then fetches the enriched object list again. The back
 * button only removes this card from the drawer.
 */
using RFCommon;
using static RFCommon.GM;
using System;
using System.Windows;
using System.Windows.Controls;
using TetrFramework;

namespace RF_CORE_MANAGEMENT.UI
{
    public partial class CardBulkOperationOnInventoryProcess : UserControl
    {
        public CardBulkOperationOnInventoryProcess()
        {
            InitializeComponent();
        }

        private async void SaveBulkOperationOnInventoryProcess_Click(object sender, RoutedEventArgs e)
        {
            // A campaign id of 0 means no campaign is set, so nothing is written and no message is
            // shown.
            if (gm.ProcessIDCampaign == 0) return;

            if (gm.BulkSelectedStatus != null)
            {
                int OKcount = 0;
                int NOTcount = 0;

                foreach (IndividualObject iObj in gm.BulkSelectedFromInvProcessItems)
                {
                    // Each item gets its own insert, so one failing row does not stop the rest.
                    // The IDStatus column always gets a constant 0 while the chosen status goes
                    // into StatusInCampaign, and IsFound is written as 1 only when it is true,
                    // otherwise 0.
                    if (Actions.PopulateNonQuery(String.Format(@"INSERT INTO [{0}].[dbo].[StatusLog] 
                       ([IDSerial]
                       ,[SavedStatusDateTime] 
                       ,[IDZoneFoundIn]
                       ,[IDCampaign] 
                       ,[IDStatus]
                       ,[IsFound]
                       ,[IDUser]
                       ,[StatusInCampaign]
                    )
                    VALUES 
                       ({1}
                       ,CURRENT_TIMESTAMP
                       ,{2}
                       ,{3}
                       ,{4}
                       ,{5}
                       ,{6}
                       ,{7}
                       )", GM._DB_, iObj.IDSerial, iObj.IDZoneFoundIn, gm.ProcessIDCampaign, 0, iObj.IsFound == true ? "1" : "0", gm.__CURRENT_USER.ID, gm.BulkSelectedStatus)))
                    {
                        OKcount++;
                    }
                    else
                    {
                        NOTcount++;
                    }
                }
                gm.OnToast(new RFAlert() { Message = string.Format("Saved {0} items. Not saved {1} items.", OKcount, NOTcount) });
                await Fetcher.GetIndividualObjectsEnRiched();
            }
            else
            {
                gm.OnToast(new RFAlert() { Message = "Please choose one of the properties to make changes.", Color = ColorEnum.Danger });
                // Opens the status list so the user can pick a status straight away.
                STATUSPROCESS_CB.IsDropDownOpen = true;
            }
        }

        private void GoBackBulkOperationOnInventoryProcess_Click(object sender, RoutedEventArgs e)
        {
            gm.OnRemoveAControlFromDrawer(this);
        }
    }
}
