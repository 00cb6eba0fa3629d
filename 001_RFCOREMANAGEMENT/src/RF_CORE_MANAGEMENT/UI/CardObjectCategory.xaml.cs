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

        private object originalInstance;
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
            // This snapshot is taken at load time and is what the save diff is measured against.
            originalInstance = TetrFramework.ClassComparer.DeepCopyReflection(gm.__CURRENT_CATEGORY);


            if (gm.__CURRENT_CATEGORY.ID != 0)
            {
                FilterObjectFam(gm.__CURRENT_CATEGORY, gm.__CATEGORIESTemp);
            }
        }


        /// <summary>
        /// Removes the given category and all its descendants from gm.__CATEGORIESFilltered, so a
        /// category cannot be chosen as its own parent or under its own subtree. Example: with
        /// category 5, child 8 (IDCategory 5) and grandchild 12 (IDCategory 8), the entries 5, 8
        /// and 12 are removed.
        /// </summary>
        public void FilterObjectFam(ObjectFamily currentObjFamily, System.Collections.ObjectModel.ObservableCollection<ObjectFamily> allObjectFamily)
        {
            List<ObjectFamily> RemoveTheseObjFams = new List<ObjectFamily>();

            // The loop runs over a snapshot because the recursive call, and the removal loop
            // inside it, can change this same collection while the outer loop is still running.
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
                // Entries with a negative IDCategory are always dropped. Direct children can be
                // added here and again by the recursive call, but removing an item that is already
                // gone does nothing.
                if (objfam.IDCategory < 0 || (objfam.IDCategory == currentObjFamily.ID && objfam.IDCategory > 0))
                {
                    RemoveTheseObjFams.Add(objfam);
                }
            }
            foreach (ObjectFamily objfam in RemoveTheseObjFams)
            {
                gm.__CATEGORIESFilltered.Remove(objfam);
            }
        }


        private void GoBackObjectCategory_Click(object sender, RoutedEventArgs e)
        {
            // The current selection is cleared before the card leaves the drawer.
            gm.__CURRENT_OBJECT_FAMILY = null;
            gm.__CURRENT_CATEGORY = null;
            gm.OnRemoveAControlFromDrawer(this);
        }

        private async void SaveObjectCategory_Click(object sender, RoutedEventArgs e)
        {
            // Mode "1" picks gm.__CURRENT_CATEGORY, and the same value is written as IsCategory in
            // the INSERT.
            string mode = "1";
            ObjectFamily OF = new ObjectFamily();

            if (mode == "0") { OF = gm.__CURRENT_OBJECT_FAMILY; }
            if (mode == "1") { OF = gm.__CURRENT_CATEGORY; }

            if (string.IsNullOrEmpty(OF.IDext))
            {
                // The placeholder code is left out of the code uniqueness checks, so any number of
                // categories can have no external code.
                OF.IDext = "-no cat id-";
            }

            if (string.IsNullOrEmpty(OF.ObjectFamilyName))
            {
                OBJECT_CATEGORY_STATUS.Foreground = new SolidColorBrush(Colors.Red);
                OBJECT_CATEGORY_STATUS.Text = TryFindResource("C_NOT_SAVED") as string;
                OBJECT_CATEGORY_STATUS.Visibility = Visibility.Visible;
                gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_NAME_CANNOT_BE_EMPTY", Color = TetrFramework.ColorEnum.warning });
                return;
            }


            // The diff must be taken before the save. Each successful save then takes a new
            // snapshot, so the next log holds only the edits made after it.
            ObjectDifferences = TetrFramework.ClassComparer.GetDifferenceOfClassInstances(originalInstance, gm.__CURRENT_CATEGORY);


            if (OF.ID == 0)//ده عملية إضافة جديدة
            {
                // Names are compared ignoring case. ToLower on a stored name throws if any
                // category in the list has a null name.
                if (gm.__CATEGORIES.FirstOrDefault(o => o.ObjectFamilyName.ToLower() == OF.ObjectFamilyName?.ToLower()) == null)
                {
                    if (gm.__CATEGORIES.FirstOrDefault(o => o.IDext == OF.IDext && o.IDext != "-no cat id-") == null)
                    {
                        // Single quotes are doubled so that names and codes containing apostrophes
                        // stay valid SQL. The SELECT after the INSERT returns the highest ID, and
                        // that ID is taken as the new row's ID.
                        string AddOBJXML = @"BEGIN TRAN OBJFAM3
                         INSERT INTO [" + GM._DB_ + @"].[dbo].[ObjectFamilies] 
                           ([ObjectFamilyName],[IDExt],[HasTag],[HasBarcode],[IsDeleted],[IsCategory],[IDCategory],
                            [Icon],[Image],[Color])  
                            VALUES (N'" + OF.ObjectFamilyName.Replace("'", "''") + @"'
                                    ,N'" + OF.IDext.Replace("'", "''") + @"'
                                    ," + (OF.HasTag == true ? "1" : "0") + @"
                                    ," + (OF.HasBarcode == true ? "1" : "0") + @"
                                    ," + (OF.IsDeleted == true ? "1" : "0") + @"
                                    ," + mode + @"
                                    ," + (OF.IDCategory > 0 ? OF.IDCategory.ToString() : "NULL") + @"
                                    ," + ((int)OF.Icon > 0 ? ((int)OF.Icon).ToString() : "NULL") + @"
                                    ," + ((OF.ImageClass.ImageBin?.Length ?? 0) > 0 ? OF.ImageClass.ImageBin.ToVarbinary() : "NULL") + @"
                                    ," + (OF.Color != null ? "'" + OF.Color.ToString().Replace("'", "''") + @"'" : "NULL") + @"
                                    );
                            SELECT TOP 1 ID FROM [" + GM._DB_ + @"].[dbo].[ObjectFamilies] ORDER BY ID DESC;
                        COMMIT TRAN OBJFAM3";

                        int Result = 0;
                        // A null or non-numeric scalar leaves Result at 0, which is then handled
                        // as a failed save.
                        int.TryParse(Actions.PopulateSCALAR(AddOBJXML)?.ToString(), out Result);
                        if (Result > 0)
                        {
                            OF.ID = Result;
                            if (mode == "1")
                            {
                                await TetrServerActions.SaveLog(
                                gm.__CURRENT_CATEGORY.GetType(),
                                                 gm.__CURRENT_CATEGORY.ID,
                                                 gm.__CURRENT_USER.ID,
                                                 OperationNature.add,
                                                 TetrDocTypes.ObjectFamily,
                                                 GM._DB_,
                                                 ObjectDifferences);
                                gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_SAVED", Color = TetrFramework.ColorEnum.Success });
                                gm.__CATEGORIES.Add(OF);
                                // Rebuilds the working list from the full list so that it includes
                                // the new category, leaving out entries whose ID is -1.
                                gm.__CATEGORIESTemp = gm.__CATEGORIES.Where(z => z.ID != -1).ToObservableCollection();
                                originalInstance = TetrFramework.ClassComparer.DeepCopyReflection(gm.__CURRENT_CATEGORY);

                            }
                        }
                        else
                        {
                            if (mode == "1") { gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_CANNOT_SAVE", Color = TetrFramework.ColorEnum.error }); };
                        }

                    }
                    else
                    {
                        gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_CATEGORIA_IDN_ARDEN_KA", Color = TetrFramework.ColorEnum.error });
                    }
                }
                else
                {
                    gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_PRODUCT_NAME_ARDEN_KA", Color = TetrFramework.ColorEnum.error });
                }
            }


            else
            {
                if (gm.__CATEGORIES.FirstOrDefault(o => o.ObjectFamilyName.ToLower() == OF.ObjectFamilyName?.ToLower() && o.ID != OF.ID) == null)
                {
                    // On edit, an empty code and the row's own ID are also excluded, so a category
                    // that keeps its own code does not conflict with itself.
                    if (gm.__CATEGORIES.FirstOrDefault(o => o.IDext == OF.IDext && o.IDext != "-no cat id-" && o.IDext != "" && o.ID != OF.ID) == null)
                    {
                        // This UPDATE does not include IDExt, so a changed external code is
                        // checked here but not written.
                        if (Actions.PopulateNonQuery($@"UPDATE [{GM._DB_}].[dbo].[ObjectFamilies] 
                                SET [ObjectFamilyName]=N'{OF.ObjectFamilyName.Replace("'", "''")}'
                                    ,HasTag={(OF.HasTag ? "1" : "0")}
                                    ,HasBarcode ={(OF.HasBarcode ? "1" : "0")}
                                    ,IsDeleted= {(OF.IsDeleted ? "1" : "0")} 
                                 ,IDCategory= {(OF.IDCategory > 0 ? OF.IDCategory.ToString() : "NULL")}
                                 ,Icon =  {((int)OF.Icon > 0 ? ((int)OF.Icon).ToString() : "NULL")} 
                                 ,Image= {((OF.ImageClass.ImageBin?.Length ?? 0) > 0 ? OF.ImageClass.ImageBin.ToVarbinary() : "NULL")} 
                                 ,Color= {(OF.Color != null ? "'" + OF.Color.ToString().Replace("'", "''") + @"'" : "NULL")} 


                                    WHERE ID={OF.ID}"))
                        {
                            // The parent of a category that has just been saved is marked in
                            // memory as not deletable.
                            var objcontroller = gm.__CATEGORIES.FirstOrDefault(o => o.ID == gm.__CURRENT_CATEGORY.IDCategory);
                            if (objcontroller != null)
                            {
                                objcontroller.CanBeDeleted = false;
                            }
                            await TetrServerActions.SaveLog(
                                gm.__CURRENT_CATEGORY.GetType(),
                                                 gm.__CURRENT_CATEGORY.ID,
                                                 gm.__CURRENT_USER.ID,
                                                 OperationNature.update,
                                                 TetrDocTypes.ObjectFamily,
                                                 GM._DB_,
                                                 ObjectDifferences);
                            OBJECT_CATEGORY_STATUS.Foreground = new SolidColorBrush(Colors.LimeGreen);
                            OBJECT_CATEGORY_STATUS.Text = TryFindResource("C_SAVED") as string;
                            gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_SAVED", Color = TetrFramework.ColorEnum.Success });
                            OBJECT_CATEGORY_STATUS.Visibility = Visibility.Visible;
                            originalInstance = TetrFramework.ClassComparer.DeepCopyReflection(gm.__CURRENT_CATEGORY);

                        }
                        else
                        {
                            OBJECT_CATEGORY_STATUS.Foreground = new SolidColorBrush(Colors.Red);
                            OBJECT_CATEGORY_STATUS.Text = TryFindResource("C_NOT_SAVED") as string;
                            gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_NOT_SAVED", Color = TetrFramework.ColorEnum.error });
                            OBJECT_CATEGORY_STATUS.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        OBJECT_CATEGORY_STATUS.Foreground = new SolidColorBrush(Colors.Red);
                        OBJECT_CATEGORY_STATUS.Text = TryFindResource("C_NOT_SAVED") as string;
                        gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_PRODUCT_NAME_ARDEN_KA", Color = TetrFramework.ColorEnum.error });
                        OBJECT_CATEGORY_STATUS.Visibility = Visibility.Visible;
                    }
                }
                else
                {

                    OBJECT_CATEGORY_STATUS.Foreground = new SolidColorBrush(Colors.Red);
                    OBJECT_CATEGORY_STATUS.Text = TryFindResource("C_NOT_SAVED") as string;
                    OBJECT_CATEGORY_STATUS.Visibility = Visibility.Visible;
                    gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_PRODUCT_NAME_ARDEN_KA", Color = TetrFramework.ColorEnum.error });
                }
            }
        }

        private void DeleteObjectCategory_Click(object sender, RoutedEventArgs e)
        {
            // Only direct children found in the in-memory list stop a deactivation.
            if (gm.__CATEGORIES.FirstOrDefault(o => o.IDCategory == gm.__CURRENT_CATEGORY.ID) != null)
            {
                gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_THIS_CATEGORY_HAS_CHILDREN", Color = TetrFramework.ColorEnum.error });
                return;
            }

            // This is a soft delete: the row stays in the database with IsDeleted set to 1, and it
            // is only removed from the in-memory list.
            if (Actions.PopulateNonQuery($"UPDATE [{GM._DB_}].[dbo].[ObjectFamilies] SET IsDeleted=1 WHERE ID={gm.__CURRENT_CATEGORY.ID}"))
            {
                gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_DEACTIVATED", Color = TetrFramework.ColorEnum.Success });

                var objcontroller = gm.__CATEGORIES.FirstOrDefault(o => o.ID == gm.__CURRENT_CATEGORY.ID);
                if (objcontroller != null)
                {
                    gm.__CATEGORIES.Remove(objcontroller);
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
