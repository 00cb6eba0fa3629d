/*
 * Shows and edits the object family held in gm.__CURRENT_OBJECT_FAMILY as a drawer card, and saves
 * it to the ObjectFamilies table. On load it keeps a deep copy of the object as a baseline and
 * fetches the full image in the background. On save it compares the baseline with the live object
 * to get the differences for the log, runs an INSERT or UPDATE built as SQL text, and then takes a
 * new baseline. Camera captures replace the image with one whose ID is -1, which tells the update
 * path to write the image columns. Going back, deleting the image or deactivating the family
 * clears the shared current object and removes the card.
 */
using MaterialDesignThemes.Wpf;
using RF_CORE_MANAGEMENT.UI;
using RFCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TetrFramework;
using static RFCommon.GM;

namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Interaction logic for CardObjectFamily.xaml
    /// </summary>
    public partial class CardObjectFamily : UserControl
    {
        /// <summary>
        /// Baseline copy of the current family, taken in Loaded and again after each successful
        /// insert or update; SaveObjectFamily_Click compares it with the live object.
        /// </summary>
        private object originalInstance;

        /// <summary>
        /// Filled on every save that gets past the name check with the comparison of the baseline
        /// and the live object, and passed to SaveLog for both new rows and updates.
        /// </summary>
        public Dictionary<string, (object val1, object val2)> mObjectDifferences = null;

        public CardObjectFamily()
        {
            InitializeComponent();
            // The constructor reads gm.__CURRENT_OBJECT_FAMILY without a null check, so it must be
            // set before the card is built; Loaded later clears this flag.
            gm.__CURRENT_OBJECT_FAMILY.ImageLoadingProcess = true;
            Loaded += CardObjectFamily_Loaded;
            gm.CloseCamera += Gm_CloseCamera;
            gm.RunCamera += Gm_RunCamera;

            // The camera events only report later changes, so the button first has to match
            // whatever state the camera is in when the card is created.
            if (gm.__CAMERA_IS_ACTIVE)
            {
                Camera_Button_Text.Text = TryFindResource("C_TAKE_PHOTO") as string;
                Camera_Button_Icon.Kind = PackIconKind.CameraOutline;
                Camera_Button_Icon.Foreground = new SolidColorBrush(Colors.LimeGreen);
            }
            else
            {
                Camera_Button_Text.Text = TryFindResource("C_TURN_ON") as string;
                Camera_Button_Icon.Kind = PackIconKind.CameraOff;
                Camera_Button_Icon.Foreground = new SolidColorBrush(Colors.Red);
            }
        }

        public Dictionary<string, (object val1, object val2)> ObjectDifferences
        {
            set
            {
                mObjectDifferences = value;
            }

            get
            {
                return mObjectDifferences;
            }
        }

        /// <summary>
        /// The button switches to the take-photo state only when gm.SelectedQuality is set;
        /// otherwise it keeps its current look.
        /// </summary>
        private void Gm_RunCamera(object sender, EventArgs e)
        {
            if (gm.SelectedQuality != null)
            {
                Camera_Button_Text.Text = TryFindResource("C_TAKE_PHOTO") as string;
                Camera_Button_Icon.Kind = PackIconKind.CameraOutline;
                Camera_Button_Icon.Foreground = new SolidColorBrush(Colors.LimeGreen);
            }
        }

        private void Gm_CloseCamera(object sender, EventArgs e)
        {
            Camera_Button_Text.Text = TryFindResource("C_TURN_ON") as string;
            Camera_Button_Icon.Kind = PackIconKind.CameraOff;
            Camera_Button_Icon.Foreground = new SolidColorBrush(Colors.Red);
        }

        private void CardObjectFamily_Loaded(object sender, RoutedEventArgs e)
        {
            // The baseline is taken before the user can edit anything, so the first save's
            // comparison covers every change made in this card.
            originalInstance = ClassComparer.DeepCopyReflection<ObjectFamily>(gm.__CURRENT_OBJECT_FAMILY);
            // Assigns the same collection object, not a copy, so later changes to either name
            // affect both.
            gm.__CATEGORIESFilltered = gm.__CATEGORIESTemp;
            if (gm.__CURRENT_OBJECT_FAMILY != null)
            {
                if (gm.__CURRENT_OBJECT_FAMILY.HasImage)
                {
                    // Fetches the image on a thread-pool thread so the UI stays responsive. Errors
                    // are caught inside the task, so the continuation that clears
                    // ImageLoadingProcess runs whether or not the fetch worked.
                    Task.Run(async () =>
                    {
                        try
                        {
                            // Checked again because the card can be closed, and the current family
                            // cleared, before the background task starts.
                            if (gm.__CURRENT_OBJECT_FAMILY != null)
                            {
                                // The ImageClass reference is captured before the await, so the
                                // fetched bytes go onto that image object even if ImageClass is
                                // replaced in the meantime.
                                var BBig = gm.__CURRENT_OBJECT_FAMILY.ImageClass;
                                var bx = await Fetcher.GetImageOfOneObjectFamily(gm.__CURRENT_OBJECT_FAMILY.ID);
                                BBig.ImageBin = bx;
                                // Stores a query that selects only the full Image column of this
                                // row by its ID.
                                gm.__CURRENT_OBJECT_FAMILY.ImageClass.ZoomDownloadSelectQuery = $"SELECT Image FROM [{GM._DB_}].[dbo].[ObjectFamilies] WHERE ID={gm.__CURRENT_OBJECT_FAMILY.ID}";
                            }
                        }
                        catch (Exception Exp)
                        {
                            // A failed fetch is shown as a yellow toast and is not rethrown.
                            gm.OnToast(new RFAlert() { Message = Exp.Message, Color = ColorEnum.yellow });
                        }
                    }).ContinueWith(t => gm.__CURRENT_OBJECT_FAMILY.ImageLoadingProcess = false);
                }
                else
                {
                    gm.__CURRENT_OBJECT_FAMILY.ImageLoadingProcess = false;
                }
            }
        }

        /// <summary>
        /// Clears both the shared current family and the current category before removing this card
        /// from the drawer.
        /// </summary>
        private void GoBackObjectFamily_Click(object sender, RoutedEventArgs e)
        {
            gm.__CURRENT_OBJECT_FAMILY = null;
            gm.__CURRENT_CATEGORY = null;
            gm.OnRemoveAControlFromDrawer(this);
        }

        private async void SaveObjectFamily_Click(object sender, RoutedEventArgs e)
        {
            // ProcessType is fixed at "0", so OF is always the current object family, and the same
            // "0" is written to the IsCategory column on insert.
            string ProcessType = "0";
            ObjectFamily OF = new ObjectFamily();
            if (ProcessType == "0")
            {
                OF = gm.__CURRENT_OBJECT_FAMILY;
            }
            if (ProcessType == "1")
            {
                OF = gm.__CURRENT_CATEGORY;
            }

            // An empty name stops the save before any comparison or database call, with a red
            // status line and a toast.
            if (string.IsNullOrEmpty(OF.ObjectFamilyName))
            {
                OBJECT_FAMILY_STATUS.Foreground = new SolidColorBrush(Colors.Red);
                OBJECT_FAMILY_STATUS.Text = TryFindResource("C_NOT_SAVED") as string;
                OBJECT_FAMILY_STATUS.Visibility = Visibility.Visible;
                gm.OnToast(new RFAlert()
                {
                    MessageResource = "C_NAME_CANNOT_BE_EMPTY",
                    Color = ColorEnum.red
                });
                return;
            }
            // Computed before the SQL runs, so the insert and update paths log the same set of
            // differences.
            ObjectDifferences = ClassComparer.GetDifferenceOfClassInstances<Object>(originalInstance, gm.__CURRENT_OBJECT_FAMILY);

            // Builds a thumbnail from the full image bytes. If the result is null or empty,
            // ImageThumb is written as NULL.
            var xx = Methods.GetSmallerImage(OF.ImageClass.ImageBin);
            // Single quotes are doubled because these values are placed inside SQL string
            // literals; for example, Kid's Toys becomes Kid''s Toys.
            string safeName = OF.ObjectFamilyName.Replace("'", "''");
            string safeColor = OF.Color?.ToString().Replace("'", "''");

            // An ID of 0 marks a family that has not been stored yet, so it is inserted; any other
            // ID is updated in place.
            if (OF.ID == 0)
            {
                // Case-insensitive name check against the cached __OBJECT_FAMILIES list; for
                // example, "chairs" clashes with an existing "Chairs", and any match blocks the
                // insert.
                var duplicate = gm.__OBJECT_FAMILIES.FirstOrDefault
                    (o => o.ObjectFamilyName.ToLower() == OF.ObjectFamilyName?.ToLower());
                if (duplicate == null)
                {
                    // Flags are written as 1 or 0. IDCategory and Icon become NULL unless they are
                    // positive, the image columns are hex varbinary or NULL, and Color is quoted
                    // or NULL. The new identity is returned as an INT inside the named
                    // transaction.
                    string query = $@"BEGIN TRAN OBJFAM4
                        INSERT INTO [{GM._DB_}].[dbo].[ObjectFamilies] 
                           ([ObjectFamilyName],[HasTag],[HasBarcode],[IsDeleted],[NonTaggable],[IsCategory],[IDCategory],
                            [Icon],[Image],[ImageThumb],[Color]) 
                            VALUES (N'{safeName}'
                                    ,{(OF.HasTag ? "1" : "0")}
                                    ,{(OF.HasBarcode ? "1" : "0")}
                                    ,{(OF.IsDeleted ? "1" : "0")}
                                    ,{(OF.NonTaggable ? "1" : "0")}
                                    ,{ProcessType}
                                    ,{(OF.IDCategory > 0 ? OF.IDCategory.ToString() : "NULL")}
                                    ,{((int)OF.Icon > 0 ? ((int)OF.Icon).ToString() : "NULL")}
                                    ,{(OF.ImageClass.ImageBin?.Length > 0 ? OF.ImageClass.ImageBin.ToVarbinary() : "NULL")}
                                    ,{((xx?.Length > 0) ? xx.ToVarbinary() : "NULL")}
                                    ,{((OF.Color != null) ? $"'{safeColor}'" : "NULL")}
                                    );
                        SELECT CAST(SCOPE_IDENTITY() AS INT);
                     COMMIT TRAN OBJFAM4";
                    int resultId = 0;
                    // TryParse leaves resultId at 0 when the scalar is null or not numeric, and 0
                    // is treated as a failed insert.
                    int.TryParse(Actions.PopulateSCALAR(query)?.ToString(), out resultId);
                    if (resultId > 0)
                    {
                        // Storing the new ID means the next save from this card takes the UPDATE
                        // path instead of inserting again.
                        OF.ID = resultId;

                        if (ProcessType == "0")
                        {
                            // Logged as a new row with the differences computed above.
                            await TetrServerActions.SaveLog(gm.__CURRENT_OBJECT_FAMILY.GetType()
                                  , gm.__CURRENT_OBJECT_FAMILY.ID,
                                   gm.__CURRENT_USER.ID, OperationNature.NewRow, TetrDocTypes.ObjectFamily, GM._DB_, ObjectDifferences);

                            gm.OnToast(new RFAlert()
                            {
                                MessageResource = "C_SAVED",
                                Color = ColorEnum.green
                            });
                            // Adding the family to the cache lets later duplicate checks see the
                            // new name.
                            gm.__OBJECT_FAMILIES.Add(OF);

                            // A new baseline means the next save logs only changes made after this
                            // one.
                            originalInstance = ClassComparer.DeepCopyReflection<ObjectFamily>(gm.__CURRENT_OBJECT_FAMILY);
                        }
                    }
                    else
                    {
                        if (ProcessType == "0")
                        {
                            gm.OnToast(new RFAlert()
                            {
                                MessageResource = "C_CANNOT_SAVE",
                                Color = ColorEnum.yellow
                            });
                        }
                    }
                }
                else
                {
                    // A duplicate name on insert gives only a toast; the status line is not
                    // updated.
                    gm.OnToast(new RFAlert()
                    {
                        MessageResource = "C_PRODUCT_NAME_ARDEN_KA",
                        Color = ColorEnum.yellow
                    });
                }
            }
            else
            {
                // The row's own ID is excluded, so saving ID 5 "Chairs" as "chairs" does not clash
                // with itself.
                var duplicate = gm.__OBJECT_FAMILIES.FirstOrDefault
                    (o => o.ObjectFamilyName.ToLower() == OF.ObjectFamilyName?.ToLower() && o.ID != OF.ID);
                if (duplicate == null)
                {
                    string query = "";

                    // The camera handlers set ImageClass.ID to -1. Only then are Image and
                    // ImageThumb written; otherwise this UPDATE leaves both image columns
                    // untouched.
                    if (OF.ImageClass.ID == -1)//if we are changing image...
                    {
                        query = $@"UPDATE [{GM._DB_}].[dbo].[ObjectFamilies] 
                                SET [ObjectFamilyName]=N'{safeName}'
                                    ,HasTag={(OF.HasTag ? "1" : "0")}
                                    ,HasBarcode ={(OF.HasBarcode ? "1" : "0")}
                                    ,IsDeleted= {(OF.IsDeleted ? "1" : "0")} 
                                 ,IDCategory= {(OF.IDCategory > 0 ? OF.IDCategory.ToString() : "NULL")}
                                 ,NonTaggable= {(OF.NonTaggable ? "1" : "0")} 
                                 ,Icon=  {((int)OF.Icon > 0 ? ((int)OF.Icon).ToString() : "NULL")} 
                                 ,Image= {(OF.ImageClass.ImageBin?.Length > 0 ? OF.ImageClass.ImageBin.ToVarbinary() : "NULL")} 
                                 ,ImageThumb = {((xx?.Length > 0) ? xx.ToVarbinary() : "NULL")}
                                 ,Color= {((OF.Color != null) ? $"'{safeColor}'" : "NULL")} 


                                    WHERE ID={OF.ID}";
                        // HasImage is set in memory when the query is built, before it runs.
                        OF.HasImage = true;
                    }
                    else
                    {
                        query = $@"UPDATE [{GM._DB_}].[dbo].[ObjectFamilies] 
                                SET [ObjectFamilyName]=N'{safeName}'
                                    ,HasTag={(OF.HasTag ? "1" : "0")}
                                    ,HasBarcode ={(OF.HasBarcode ? "1" : "0")}
                                    ,IsDeleted= {(OF.IsDeleted ? "1" : "0")} 
                                 ,IDCategory= {(OF.IDCategory > 0 ? OF.IDCategory.ToString() : "NULL")}
                                 ,NonTaggable= {(OF.NonTaggable ? "1" : "0")} 
                                 ,Icon=  {((int)OF.Icon > 0 ? ((int)OF.Icon).ToString() : "NULL")} 
                                 ,Color= {((OF.Color != null) ? $"'{safeColor}'" : "NULL")} 
                                    WHERE ID={OF.ID}";
                    }

                    // PopulateNonQuery returns a boolean, and true means the update went through.
                    if (Actions.PopulateNonQuery(query) == true)
                    {
                        // Marks the category that this family points to in __CATEGORIESTemp as not
                        // deletable.
                        var oldOne = gm.__CATEGORIESTemp.FirstOrDefault(o => o.ID == OF.IDCategory);
                        if (oldOne != null)
                        {
                            oldOne.CanBeDeleted = false;
                        }

                        // Logged as an update with the differences computed before the query ran.
                        await TetrServerActions.SaveLog(OF.GetType()
                            , OF.ID,
                             gm.__CURRENT_USER.ID, OperationNature.Update, TetrDocTypes.ObjectFamily, GM._DB_, ObjectDifferences);
                        OBJECT_FAMILY_STATUS.Foreground = new SolidColorBrush(Colors.LimeGreen);
                        OBJECT_FAMILY_STATUS.Text = (TryFindResource("C_SAVED") as string);
                        gm.OnToast(new RFAlert
                        {
                            MessageResource = "C_SAVED",
                            Color = ColorEnum.green
                        });
                        OBJECT_FAMILY_STATUS.Visibility = Visibility.Visible;
                        // The new baseline is taken only after a successful update; a failed save
                        // keeps the old one, so the next attempt logs the same changes.
                        originalInstance = ClassComparer.DeepCopyReflection<ObjectFamily>(gm.__CURRENT_OBJECT_FAMILY);
                    }
                    else
                    {
                        OBJECT_FAMILY_STATUS.Foreground = new SolidColorBrush(Colors.Red);
                        OBJECT_FAMILY_STATUS.Text = (TryFindResource("C_NOT_SAVED") as string);
                        gm.OnToast(new RFAlert()
                        {
                            MessageResource = "C_NOT_SAVED",
                            Color = ColorEnum.yellow
                        });

                        OBJECT_FAMILY_STATUS.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // A duplicate name on update shows the generic not-saved status and toast,
                    // with no duplicate-specific message.
                    OBJECT_FAMILY_STATUS.Foreground = new SolidColorBrush(Colors.Red);
                    OBJECT_FAMILY_STATUS.Text = (TryFindResource("C_NOT_SAVED") as string);
                    gm.OnToast(new RFAlert()
                    {
                        MessageResource = "C_NOT_SAVED",
                        Color = ColorEnum.yellow
                    });
                    OBJECT_FAMILY_STATUS.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Runs only when the current family has an image. It nulls both image columns in the
        /// database, then resets the in-memory image and closes the card.
        /// </summary>
        private void BizImageEx_BizDeleteClicked(object sender, RoutedEventArgs e)
        {
            if (gm.__CURRENT_OBJECT_FAMILY != null && gm.__CURRENT_OBJECT_FAMILY.HasImage == true)
            {
                if (Actions.PopulateNonQuery($@"UPDATE  [{GM._DB_}].[dbo].[ObjectFamilies] 
                   SET 
                   [ImageThumb] = NULL, 
                   [Image] = NULL
                   WHERE ID={gm.__CURRENT_OBJECT_FAMILY.ID}"))
                {
                    gm.__CURRENT_OBJECT_FAMILY.HasImage = false;
                    // Replaces the image with an empty editable one, 200 pixels wide with
                    // cropping, ordinal number and colour part turned off.
                    gm.__CURRENT_OBJECT_FAMILY.ImageClass = new CLASS_IMAGE_EDITABLE()
                    {
                        ExWidth = 200, SizeInPixels = 200, AutoCrop = false, ShowOrdinalNo = false,
                        ShowColorPart = false
                    };
                    // The card is removed before the current family is cleared, and the toast
                    // follows.
                    gm.OnRemoveAControlFromDrawer(this);
                    gm.__CURRENT_OBJECT_FAMILY = null;
                    gm.OnToast(new RFAlert()
                    {
                        MessageResource = "C_DELETE",
                        Color = ColorEnum.green
                    });
                }
                else
                {
                    gm.OnToast(new RFAlert()
                    {
                        MessageResource = "C_NOT_DELETED",
                        Color = ColorEnum.yellow
                    });
                }
            }
        }

        /// <summary>
        /// The main window's method is resolved at run time through dynamic, so a missing method
        /// shows up only as a runtime binder exception. Marking the image ID as -1 makes the next
        /// update write the image columns.
        /// </summary>
        private void Get_From_WebCamera_Click(object sender, RoutedEventArgs e)
        {
            dynamic mainWindow = Application.Current.MainWindow;
            mainWindow.mTakePhotoButton_Click(null, null);
            gm.__CURRENT_OBJECT_FAMILY.ImageClass.ID = -1;
        }

        /// <summary>
        /// There are three paths. With the camera off, it only asks gm to start it. With
        /// WaitToTakePicture set, the frame is captured on a background thread and a two-second
        /// progress bar follows. Otherwise the frame is captured at once on the UI thread.
        /// </summary>
        private void Get_From_New_WebCamera_Click(object sender, RoutedEventArgs e)
        {
            if (gm.__CAMERA_IS_ACTIVE)
            {
                if (gm.__COMPANYINFO.WaitToTakePicture == true)
                {
                    ButtonProgressBar.Visibility = Visibility.Visible;
                    ButtonProgressBar.Value = 0;
                    ButtonProgressBar.Visibility = Visibility.Visible;
                    ButtonProgressBar.Value = 0;
                    Task.Run(() =>
                    {
                        System.Drawing.Bitmap CImage;

                        // Locking gm._currentFrame makes the clone wait for any other code that
                        // holds a lock on the same object. An InvalidOperationException drops the
                        // capture without any message.
                        lock (gm._currentFrame)
                        {
                            try
                            {
                                CImage = gm._currentFrame.Clone() as System.Drawing.Bitmap;
                            }
                            catch (InvalidOperationException)
                            {
                                return;
                            }
                        }

                        if (gm.__CURRENT_OBJECT_FAMILY != null)
                        {
                            // The button and the shared image object are changed through the
                            // dispatcher because this code runs on a thread-pool thread. The new
                            // image gets ID -1 so the next update stores it, and its SKU is set to
                            // the family's ID.
                            Dispatcher.Invoke(() =>
                            {
                                TAKE_PHOTO_OBJECT_BTN.IsEnabled = false;
                                gm.__CURRENT_OBJECT_FAMILY.ImageClass = new CLASS_IMAGE_EDITABLE()
                                {
                                    ImageBin = (CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(
                                        CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(CImage))),
                                    ID = -1,
                                    SKU = gm.__CURRENT_OBJECT_FAMILY.ID,
                                    ShowOrdinalNo = true,
                                    ExHeight = 80,
                                    ExWidth = 150,
                                    Date = DateTime.Now,
                                    SizeInPixels = 200
                                };
                            });

                            // 2000 / 20 gives 100 steps, and each adds 100.0 / 100 = 1.0, so the
                            // bar reaches 100 after about two seconds while the button stays
                            // disabled.
                            int totalWaitMilliseconds = 2000;
                            int stepMilliseconds = 20;
                            int steps = totalWaitMilliseconds / stepMilliseconds;
                            double increment = 100.0 / steps;
                            for (int i = 0; i < steps; i++)
                            {
                                // Sleeping blocks only the pool thread, and each progress step is
                                // posted back to the UI thread.
                                System.Threading.Thread.Sleep(stepMilliseconds);
                                Dispatcher.Invoke(() =>
                                {
                                    ButtonProgressBar.Value += increment;
                                });
                            }

                            // Enables the button again and hides the bar once the wait loop has
                            // finished.
                            Dispatcher.Invoke(() =>
                            {
                                TAKE_PHOTO_OBJECT_BTN.IsEnabled = true;
                                {
                                    ButtonProgressBar.Visibility = Visibility.Hidden;
                                }
                            });
                        }
                    });
                }
                else
                {
                    // Called from a UI event handler, so Invoke runs this lambda at once on the
                    // same thread, and the return in the catch leaves only the lambda.
                    Dispatcher.Invoke(() =>
                    {
                        System.Drawing.Bitmap CImage;
                        lock (gm._currentFrame)
                        {
                            try
                            {
                                CImage = gm._currentFrame.Clone() as System.Drawing.Bitmap;
                            }
                            catch (InvalidOperationException)
                            {
                                return;
                            }
                        }

                        if (gm.__CURRENT_OBJECT_FAMILY != null)
                        {
                            gm.__CURRENT_OBJECT_FAMILY.ImageClass = new CLASS_IMAGE_EDITABLE()
                            {
                                ImageBin = (CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(
                                    CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(CImage))),
                                ID = -1,
                                SKU = gm.__CURRENT_OBJECT_FAMILY.ID,
                                ShowOrdinalNo = true,
                                ExHeight = 80,
                                ExWidth = 150,
                                Date = DateTime.Now,
                                SizeInPixels = 200
                            };
                        }
                    });
                }
            }
            else
            {
                gm.RaiseRunCamera();
            }
        }

        /// <summary>
        /// Refuses to deactivate a family while any cached family lists its ID as IDCategory; the
        /// current family must not be null here.
        /// </summary>
        private void DeleteObjectFamily_Click(object sender, RoutedEventArgs e)
        {
            if (gm.__OBJECT_FAMILIES.FirstOrDefault(o => o.IDCategory ==
                                                         gm.__CURRENT_OBJECT_FAMILY.ID) != null)
            {
                gm.OnToast(new RFAlert
                {
                    MessageResource = "C_THIS_CATEGORY_HAS_CHILDREN",
                    Color = ColorEnum.yellow
                });
                return;
            }

            // A soft delete that sets IsDeleted to 1 and keeps the row.
            if (Actions.PopulateNonQuery(
                $@"UPDATE [{GM._DB_}].[dbo].[ObjectFamilies] SET IsDeleted=1 WHERE ID={gm.__CURRENT_OBJECT_FAMILY.ID}"))
            {
                gm.OnToast(new RFAlert
                {
                    MessageResource = "C_DEACTIVATED",
                    Color = ColorEnum.green
                });

                // The family is removed from the cache only after the update succeeds, so a
                // failure leaves the list and the open card unchanged.
                var o = gm.__OBJECT_FAMILIES.FirstOrDefault(item => item.ID == gm.__CURRENT_OBJECT_FAMILY.ID);
                if (o != null)
                {
                    gm.__OBJECT_FAMILIES.Remove(o);
                }

                gm.__CURRENT_OBJECT_FAMILY = null;
                gm.OnRemoveAControlFromDrawer(this);
            }
            else
            {
                gm.OnToast(new RFAlert
                {
                    MessageResource = "C_SOMETHING_GONE_WRONG",
                    Color = ColorEnum.yellow
                });
            }
        }
    }
}
