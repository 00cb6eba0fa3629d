/*
 * Edits one object category inside a drawer card, working on the shared state in gm. A deep copy
 * of the current category taken when the card loads is the baseline passed to the shared category
 * save. For an existing category, that category and its descendants are removed from a filtered
 * copy of the category list. Delete refuses a category that still has children, otherwise marks it
 * deleted in the database and closes the card.
 */
using MaterialDesignThemes.Wpf;
using RFCommon;
using static RFCommon.GM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TetrFramework;

namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Interaction logic for CardObjectCategory.xaml
    /// </summary>
    public partial class CardObjectCategory : UserControl
    {

        /// <summary>
        /// Deep copy of gm.__CURRENT_CATEGORY as it was last loaded or saved, used as the
        /// comparison baseline when saving.
        /// </summary>
        private object originalInstance;
        /// <summary>
        /// Maps a string key to the pair of old and new values; only the property below reads or
        /// writes it.
        /// </summary>
        public Dictionary<string, (object OriginalValue, object NewValue)> mObjectDifferences;

        public Dictionary<string, (object OriginalValue, object NewValue)> ObjectDifferences
        {
            get { return mObjectDifferences; }
            set { mObjectDifferences = value; }
        }

        public CardObjectCategory()
        {
            // A copy, so the removals done by FilterObjectFam do not show through
            // gm.__CATEGORIESTemp.
            gm.__CATEGORIESFilltered = gm.__CATEGORIESTemp?.ToObservableCollection();

            InitializeComponent();
            this.Loaded += OnLoad;

        }
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Deep copy, so later edits to the live category do not also change the baseline.
            originalInstance = TetrFramework.ClassComparer.DeepCopyReflection(gm.__CURRENT_CATEGORY);


            // A zero ID means the category has not been stored yet, so it has no descendants to
            // filter out.
            if (gm.__CURRENT_CATEGORY.ID != 0)
            {
                FilterObjectFam(gm.__CURRENT_CATEGORY, gm.__CATEGORIESTemp);
            }
        }


        /// <summary>
        /// Recurses through children by IDCategory and removes from gm.__CATEGORIESFilltered only,
        /// leaving allObjectFamily intact. For current 5 with B(7, parent 5) and C(9, parent 7),
        /// the recursion removes B and C and the top level removes 5 and B again.
        /// </summary>
        public void FilterObjectFam(ObjectFamily currentObjFamily, System.Collections.ObjectModel.ObservableCollection<ObjectFamily> allObjectFamily)
        {
            List<ObjectFamily> RemoveTheseObjFams = new List<ObjectFamily>();

            // Iterates a snapshot of the list.
            foreach (ObjectFamily objfam in allObjectFamily.ToList())
            {
                if (objfam.ID == currentObjFamily.ID)
                {
                    RemoveTheseObjFams.Add(objfam);
                }
                if (objfam.IDCategory == currentObjFamily.ID)
                {
                    FilterObjectFam(objfam, allObjectFamily);
                }
                // Entries with a negative IDCategory are dropped at every level.
                if (objfam.IDCategory < 0 || (objfam.IDCategory == currentObjFamily.ID && objfam.IDCategory > 0))
                {
                    RemoveTheseObjFams.Add(objfam);
                }
            }
            foreach (ObjectFamily objfam in RemoveTheseObjFams)
            {
                // An entry can be queued more than once; removing it again does nothing further.
                gm.__CATEGORIESFilltered.Remove(objfam);
            }
        }


        private void GoBackObjectCategory_Click(object sender, RoutedEventArgs e)
        {
            gm.__CURRENT_OBJECT_FAMILY = null;
            gm.__CURRENT_CATEGORY = null;
            gm.OnRemoveAControlFromDrawer(this);
        }

        private async void SaveObjectCategory_Click(object sender, RoutedEventArgs e)
        {
            // The save is shared with the New UX category card; only the status line is this card's.
            if (await CardSave.SaveCategory(originalInstance, saved =>
            {
                OBJECT_CATEGORY_STATUS.Foreground = new SolidColorBrush(saved ? Colors.LimeGreen : Colors.Red);
                OBJECT_CATEGORY_STATUS.Text = TryFindResource(saved ? "C_SAVED" : "C_NOT_SAVED") as string;
                OBJECT_CATEGORY_STATUS.Visibility = Visibility.Visible;
            }))
                originalInstance = TetrFramework.ClassComparer.DeepCopyReflection(gm.__CURRENT_CATEGORY);
        }

        private void DeleteObjectCategory_Click(object sender, RoutedEventArgs e)
        {
            // Any category whose parent is this one blocks the delete.
            if (gm.__CATEGORIES.FirstOrDefault(o => o.IDCategory == gm.__CURRENT_CATEGORY.ID) != null)
            {
                gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_THIS_CATEGORY_HAS_CHILDREN", Color = TetrFramework.ColorEnum.error });
                return;
            }

            // The row is kept and only flagged with IsDeleted.
            if (Actions.PopulateNonQuery($"UPDATE [{GM._DB_}].[dbo].[ObjectFamilies] SET IsDeleted=1 WHERE ID={gm.__CURRENT_CATEGORY.ID}"))
            {
                gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_DEACTIVATED", Color = TetrFramework.ColorEnum.Success });

                var category = gm.__CATEGORIES.FirstOrDefault(o => o.ID == gm.__CURRENT_CATEGORY.ID);
                if (category != null)
                {
                    gm.__CATEGORIES.Remove(category);
                }

                gm.__CURRENT_CATEGORY = null;
                gm.OnRemoveAControlFromDrawer(this);
            }
            else
            {
                gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_SOMETHING_GONE_WRONG", Color = TetrFramework.ColorEnum.error });
            }
        }
    }
}
