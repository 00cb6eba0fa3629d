/*
 * Moves the bulk-selected object families into a single category. The save handler needs a
 * category picked in the combo box and the confirmation checkbox ticked. It then runs one UPDATE
 * over all selected ids. Only if that update succeeds does it write one audit row per family, mark
 * the target category as not deletable in the cached category list and reload the object families
 * into gm. The combo box's add button puts a new empty object in gm and opens the category card.
 */
using RFCommon;
using static RFCommon.GM;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TetrFramework;

namespace RF_CORE_MANAGEMENT.UI
{
    public partial class CardBulkOperationsObjectFamilyList : UserControl
    {
        public CardBulkOperationsObjectFamilyList()
        {
            InitializeComponent();
        }
        private void SaveBulkOperationsObjectFamilyList_Click(object sender, RoutedEventArgs e)
        {
        }
        private bool saveOneRow(Int64 IDSerial)
        {
            return true;
        }
        private void GoBackBulkOperationsObjectFamilyList_Click(object sender, RoutedEventArgs e)
        {
            gm.OnRemoveAControlFromDrawer(this);
        }

        private void SaveCategory_Click(object sender, RoutedEventArgs e)
        {
            if (CBX_OBJ_FAM.SelectedItem == null)
            {
                gm.OnToast(new RFAlert() { Message = "Please select a category", Color = ColorEnum.Warning });
                return;
            }
            if (CKB_CATEGORIES.IsChecked != true)
            {
                gm.OnToast(new RFAlert() { Message = "Please tick the checkbox as a confirmation for bulk operation", Color = ColorEnum.Warning });
                return;
            }
            else
            {
                // An empty selection returns without a message, so the UPDATE is never built with
                // an empty IN list.
                int[] ids = gm.BulkSelectedObjectFamilies.Select(o => o.ID).ToArray();
                if (ids.Count() == 0)
                {
                    return;
                }
                // Ids are joined with commas for the IN clause; for example, families 3, 7 and 12
                // give WHERE ID IN (3,7,12), and all of them are changed by this one statement.
                var s = string.Join(",", ids);
                if (Actions.PopulateNonQuery(String.Format(@"UPDATE [{0}].[dbo].[ObjectFamilies] SET IDCategory = {1} WHERE ID IN ({2});", GM._DB_, gm.BulkSelectedCategoryId, s)))
                {
                    //AUDIT
                    foreach (ObjectFamily objectFamily in gm.BulkSelectedObjectFamilies)
                    {
                        // The old category is read from the in-memory family object, which this
                        // method does not change, so it still holds the category from before the
                        // update.
                        string MetaData = String.Format(@"[IDCategory] ""{0}"" -> ""{1}""", objectFamily.IDCategory, gm.BulkSelectedCategoryId);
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
                            GM._DB_, objectFamily.ID, (Byte)TetrDocTypes.ObjectFamily, (Byte)OperationNature.UPDATE, gm.__CURRENT_USER.ID, MetaData, (int)ClassType.ObjectFamily));
                    }
                    // Now that families point at this category, it is flagged as not deletable in
                    // the cached list gm.__CATEGORIESTemp.
                    gm.__CATEGORIESTemp.FirstOrDefault(o => o.ID == gm.BulkSelectedCategoryId).CanBeDeleted = false;
                    gm.OnToast(new RFAlert() { Message = "Changed OK", Color = ColorEnum.Success });
                    // Blocks on the task's Result until the family list is fetched again, then
                    // stores it in gm.__OBJECT_FAMILIES.
                    gm.__OBJECT_FAMILIES = Fetcher.GetObjectFamilies("0").Result;
                }
                else
                {
                    gm.OnToast(new RFAlert() { Message = "Something gone wrong", Color = ColorEnum.Warning });
                }
            }
        }

        private void CBX_OBJ_FAM_Category_myADDButtonClick(object sender, EventArgs e)
        {
            // A new ObjectFamily is placed in gm.__CURRENT_CATEGORY before the category card is
            // pushed into the drawer.
            gm.__CURRENT_CATEGORY = new ObjectFamily();
            gm.OnPlaceAControlIntoDrawer(new CardObjectCategory());
        }
    }
}
