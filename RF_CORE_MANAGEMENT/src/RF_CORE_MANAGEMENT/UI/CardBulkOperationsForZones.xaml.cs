/*
 * Moves every bulk-selected item into one zone, taking the items, the zone id and the current user
 * from the shared gm object. Each item gets a tag log insert. Only when that insert succeeds is an
 * audit row with the old and new zone ids added to the logs database. Success and failure are
 * counted per item, and the counts decide whether a warning or success toast is shown. The handler
 * then fetches the enriched objects again and closes the card.
 */
using RFCommon;
using static RFCommon.GM;
using System;
using System.Windows;
using System.Windows.Controls;
using TetrFramework;

namespace RF_CORE_MANAGEMENT.UI
{
    public partial class CardBulkOperationsForZones : UserControl
    {
        public CardBulkOperationsForZones()
        {
            InitializeComponent();
        }
        private void GoBackBulkOperationsForZones_Click(object sender, RoutedEventArgs e)
        {
            gm.OnRemoveAControlFromDrawer(this);
        }

        private async void SaveBulkOperationsForZones_Click(object sender, RoutedEventArgs e)
        {
            int OKcount = 0;
            int NOTcount = 0;

            foreach (IndividualObject iObj in gm.BulkSelectedItemsForZone)
            {
                // Responsible and device type are written as the SQL keyword NULL, so only the
                // zone column carries a value from this change, logged as a change of product
                // attributes.
                if (Actions.PopulateNonQuery(String.Format(@"INSERT INTO [{0}].[dbo].[TagsLog]
                       ([DateRegistered]
                       ,[IDSerial]
                       ,[IDZone]
                       ,[IDAction]
                       ,[IDDeviceType]
                       ,[IDResponsible]
                       ,[IDUser]
                    )
                    VALUES 
                       (CURRENT_TIMESTAMP
                       ,{1}
                       ,{2}
                       ,{3}
                       ,{4}
                       ,{5}
                       ,{6}
                       )", GM._DB_, iObj.IDSerial, gm.BulkSelectedZoneId, (int)LogAction.ChangeproductAttributes, "NULL", "NULL", gm.__CURRENT_USER.ID)))
                {
                    // The audit metadata pairs the item's zone before the change with the chosen
                    // zone; for example, zone 4 moved to 11 gives [IDZone] "4" -> "11".
                    OKcount++;

                    //AUDIT
                    string MetaData = String.Format(@"[IDZone] ""{0}"" -> ""{1}""", iObj.IDZone, gm.BulkSelectedZoneId);
                    // The audit row goes to the database whose name is the main one plus _LOGS.
                    // Its result is not checked, so the item stays counted as changed even if this
                    // insert fails.
                    Actions.PopulateNonQuery(String.Format(@"INSERT INTO [{0}_LOGS].[dbo].[ax_CrudLogs]          
                            (   [IDEntity]
                               ,[DocNature]
                               ,[EntityNature]
                               ,[OperationNature]
                               ,[IDUser]
                               ,[LogDate]
                               ,[MetaData]
                               ,[ClassType])
                            VALUES
                               ({1}
                               ,NULL
                               ,{2}
                               ,{3}
                               ,{4}
                               ,CURRENT_TIMESTAMP
                               ,N'{5}'
                               ,{6}
                               );",
                        GM._DB_, iObj.IDSerial, (Byte)TetrDocTypes.TAGGED_PRODUCTS, (Byte)OperationNature.UPDATE, gm.__CURRENT_USER.ID, MetaData, (int)ClassType.IndividualObject));
                    //END AUDIT

                }
                else
                {
                    NOTcount++;
                }
            }
            // With any failure the toast is a warning with both counts, for example "Not change -
            // 1 Changed - 6"; otherwise it is a success toast with the changed count.
            if (NOTcount > 0)
            {
                gm.OnToast(new RFAlert() { Message = string.Format("Not change - {0} Changed - {1}", NOTcount, OKcount), Color = ColorEnum.Warning });
            }
            else
            {
                gm.OnToast(new RFAlert() { Message = string.Format("Changed {0}", OKcount), Color = ColorEnum.Success });
            }
            // Reloading happens before the card is removed from the drawer.
            await Fetcher.GetIndividualObjectsEnRiched();
            gm.OnRemoveAControlFromDrawer(this);
        }
    }
}
