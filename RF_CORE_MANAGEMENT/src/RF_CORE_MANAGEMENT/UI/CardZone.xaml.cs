/*
 * A WPF card for editing the zone held in GM.gm.__CURRENT_ZONE, with every step reading and
 * writing the shared GM.gm state. On load it takes a deep-copy snapshot of the zone, narrows the
 * filtered zone list, and fetches the stored image in the background. Saving checks for a
 * duplicate name under the same parent, then runs either an INSERT (new zone, ID 0) or an UPDATE.
 * It logs the differences from the snapshot, takes a fresh snapshot, and refreshes the trees.
 * Other handlers soft-delete the zone, clear its image, take a camera photo whose image ID of -1
 * makes the next update write the image columns, and open the bulk card.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Threading.Tasks;
using TetrFramework;
using RFCommon;
using System.Drawing;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Interaction logic for CardZone.xaml
    /// </summary>
    public partial class CardZone : UserControl
    {
        /// <summary>
        /// Deep copy of the zone, taken in OnLoad and taken again after each successful save.
        /// SaveZone_Click compares the live zone against it, so the logged differences cover only
        /// edits made since the last snapshot.
        /// </summary>
        private object originalInstance;
        /// <summary>
        /// Holds the result of GetDifferenceOfClassInstances from the latest save attempt, keyed by
        /// string, with a pair of values per key. SaveLog receives it.
        /// </summary>
        public Dictionary<string, (object, object)> mObjectDifferences;
        public Dictionary<string, (object, object)> ObjectDifferences { get => mObjectDifferences; set => mObjectDifferences = value; }
        public CardZone()
        {
            // Resets the filtered list to the full temporary list before OnLoad narrows it.
            // Without this, each new card would narrow a list that an earlier card had already
            // narrowed.
            GM.gm.__ZONESFilltered = GM.gm.__ZONESTempForFillter;
            GM.gm.__CURRENT_ZONE.ImageLoadingProces = true;
            InitializeComponent();
            // The progress overlay stays visible until OnLoad hides it.
            PROGRESS_BAR.IsIndeterminate = true;
            PROGRESS_GRID.Visibility = Visibility.Visible;
            Loaded += OnLoad;
            GM.gm.CloseCamera += Gm_CloseCamera;
            GM.gm.RunCamera += Gm_RunCamera;
            // The button's starting state matches the camera state when the card is built. Later
            // changes arrive through the RunCamera and CloseCamera handlers subscribed just above.
            if (GM.gm.__CAMERA_IS_ACTIVE)
            {
                Camera_Button_Text.Text = TryFindResource("C_TAKE_PHOTO") as string;
                Camera_Button_Icon.Kind = MaterialDesignThemes.Wpf.PackIconKind.Camera;
                Camera_Button_Icon.Foreground = new SolidColorBrush(Colors.LimeGreen);
            }
            else
            {
                Camera_Button_Text.Text = TryFindResource("C_TURN_ON") as string;
                Camera_Button_Icon.Kind = MaterialDesignThemes.Wpf.PackIconKind.CameraOff;
                Camera_Button_Icon.Foreground = new SolidColorBrush(Colors.Red);
            }
        }

        private void Gm_RunCamera(object sender, EventArgs e)
        {
            // The button switches to "take photo" only once a quality is selected. Otherwise it
            // keeps its current look.
            if (GM.gm.SelectedQuality != null)
            {
                Camera_Button_Text.Text = TryFindResource("C_TAKE_PHOTO") as string;
                Camera_Button_Icon.Kind = MaterialDesignThemes.Wpf.PackIconKind.Camera;
                Camera_Button_Icon.Foreground = new SolidColorBrush(Colors.LimeGreen);
            }
        }

        private void Gm_CloseCamera(object sender, EventArgs e)
        {
            Camera_Button_Text.Text = TryFindResource("C_TURN_ON") as string;
            Camera_Button_Icon.Kind = MaterialDesignThemes.Wpf.PackIconKind.CameraOff;
            Camera_Button_Icon.Foreground = new SolidColorBrush(Colors.Red);
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Snapshot taken before the user edits anything, so the first save diffs against the
            // zone as it was loaded.
            originalInstance = ClassComparer.DeepCopyReflection<Zone>(GM.gm.__CURRENT_ZONE);
            if (!string.IsNullOrWhiteSpace(GM.gm.__CURRENT_ZONE.FullZoneName))
            {
                // FullZoneName is a chain of names separated by '⮞'. For example, "A ⮞ B ⮞ C"
                // becomes ["A","B","C"], and currentZoneName is "C".
                var chainArr = GM.gm.__CURRENT_ZONE.FullZoneName.Trim().Split(new char[] { '⮞' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
                var tempList = new ObservableCollection<Zone>();
                var currentZoneName = chainArr.LastOrDefault();
                // A zone is kept only if the current name is neither the first element of its
                // chain nor any later element. With current "C": "C" is dropped (first element),
                // "A ⮞ B ⮞ C" and "A ⮞ B ⮞ C ⮞ D" are dropped (found after the first), and "A ⮞ B
                // ⮞ E" is kept. Matching is by name, so any zone whose chain contains "C" is also
                // dropped.
                foreach (var zone in GM.gm.__ZONESFilltered)
                {
                    var chainArrForOthers = zone.FullZoneName.Split(new char[] { '⮞' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
                    if (chainArrForOthers.FirstOrDefault() != currentZoneName)
                    {
                        if (chainArrForOthers.Skip(1).Contains(currentZoneName) == false)
                        {
                            tempList.Add(zone);
                        }
                    }
                }
                GM.gm.__ZONESFilltered = tempList;
            }
            if (GM.gm.__CURRENT_ZONE != null)
            {
                if (GM.gm.__CURRENT_ZONE.HasImage)
                {
                    // The fetch runs on the thread pool and is not awaited. The overlay below is
                    // hidden right after the task starts, not when the image arrives.
                    Task.Run(async () =>
                    {
                        try
                        {
                            if (GM.gm.__CURRENT_ZONE != null)
                            {
                                var cimage = GM.gm.__CURRENT_ZONE.ImageClass;
                                var image = await Fetcher.GetImageOffZone(GM.gm.__CURRENT_ZONE.ID);
                                // Writes the fetched bytes into the same ImageClass instance the
                                // zone already holds, rather than replacing it.
                                cimage.ImageBin = image;
                                // Records the query that loads the full-size image for this zone's
                                // ID, stored on the image for later zoom downloads.
                                GM.gm.__CURRENT_ZONE.ImageClass.ZoomDownloadSelectQuery = $"SELECT Image FROM [{RFCommon.GM._DB_}].[dbo].[Zones] WHERE ID={GM.gm.__CURRENT_ZONE.ID}";
                            }
                        }
                        catch (Exception ex)
                        {
                            // A fetch failure is shown as a toast. The card stays open without the
                            // image.
                            GM.gm.OnToast(new RFAlert() { Message = ex.Message, Color = ColorEnum.Danger });
                        }
                    });
                    this.PROGRESS_BAR.IsIndeterminate = false;
                    PROGRESS_GRID.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.PROGRESS_BAR.IsIndeterminate = false;
                    PROGRESS_GRID.Visibility = Visibility.Collapsed;
                }
            }
            // ID 0 marks a zone not yet inserted, so the bulk button is hidden. Nothing in this
            // card shows it again after an insert.
            if (GM.gm.__CURRENT_ZONE?.ID == 0)
            {
                BTNOpenZoneBulk.Visibility = Visibility.Collapsed;
            }
        }


        private async void SaveZone_Click(object sender, RoutedEventArgs e)
        {
            // An empty or whitespace name stops the save before any database work or diff.
            if (string.IsNullOrWhiteSpace(GM.gm.__CURRENT_ZONE.ZoneName))
            {
                SaveZone.Foreground = new SolidColorBrush(Colors.Red);
                SaveZone.Text = this.TryFindResource("C_NOT_SAVED") as string;
                SaveZone.Visibility = Visibility.Visible;
                GM.gm.OnToast(new RFAlert() { MessageResource = "C_NAME_CANNOT_BE_EMPTY", Color = ColorEnum.Warning });
                return;
            }
            // The thumbnail is computed once here and used by both the INSERT and UPDATE paths.
            byte[] smallerImage = Methods.GetSmallerImage(GM.gm.__CURRENT_ZONE.ImageClass.ImageBin);
            ObjectDifferences = ClassComparer.GetDifferenceOfClassInstances<object>(originalInstance, GM.gm.__CURRENT_ZONE);
            if (GM.gm.__CURRENT_ZONE.ID == 0)
            {
                // Duplicate check against the loaded zones: same parent and a case-insensitive
                // name match. For example, "Shelf" is rejected when "shelf" already exists under
                // the same IDParent.
                var sameZoneName = GM.gm.__ZONES.FirstOrDefault(z => z.ZoneName.ToLower() == GM.gm.__CURRENT_ZONE.ZoneName?.ToLower() && z.IDParent == GM.gm.__CURRENT_ZONE.IDParent);
                if (sameZoneName == null)
                {
                    // The INSERT and the SCOPE_IDENTITY select run in one batch, so the scalar
                    // result is the new row's ID. Single quotes in the name are doubled ("Kid's
                    // Room" becomes "Kid''s Room"). Empty or missing image bytes are written as
                    // NULL.
                    string query = $@"BEGIN TRAN ZONES2
                        INSERT INTO [{GM.DBSettings.DB}].[dbo].[Zones] (IDParent, ZoneName,Image,ImageThumb) VALUES  ({GM.gm.__CURRENT_ZONE.IDParent?.ToString() ?? "NULL"}, N'{GM.gm.__CURRENT_ZONE.ZoneName.Replace("'", "''")}' , {((GM.gm.__CURRENT_ZONE.ImageClass.ImageBin?.Length ?? 0) > 0 ? GM.gm.__CURRENT_ZONE.ImageClass.ImageBin.ToVarbinary() : "NULL")} , {((smallerImage?.Length ?? 0) > 0 ? smallerImage.ToVarbinary() : "NULL")});
                        SELECT CAST(SCOPE_IDENTITY() AS INT);
                       COMMIT TRAN ZONES2";
                    // A null scalar becomes "-1". It is then set back to 0 below, so the zone is
                    // still treated as new on the next save.
                    GM.gm.__CURRENT_ZONE.ID = Convert.ToInt32((RFCommon.Actions.PopulateSCALAR(query))?.ToString() ?? "-1");
                    if (GM.gm.__CURRENT_ZONE.ID == -1)
                    {
                        GM.gm.__CURRENT_ZONE.ID = 0;
                        SaveZone.Foreground = new SolidColorBrush(Colors.Red);
                        SaveZone.Text = TryFindResource("C_NOT_SAVED") as string;
                        SaveZone.Visibility = Visibility.Visible;
                        GM.gm.OnToast(new RFAlert() { MessageResource = "C_NOT_SAVED", Color = ColorEnum.Danger });
                        return;
                    }

                    // Logged as an insertion only after a valid ID exists, because the log records
                    // that ID.
                    await TetrServerActions.SaveLog(GM.gm.__CURRENT_ZONE.GetType(), GM.gm.__CURRENT_ZONE.ID, GM.gm.__CURRENT_USER.ID, OperationNature.Insertion, TetrDocTypes.ZoneCard, RFCommon.GM._DB_, ObjectDifferences);
                    // The new zone joins the loaded list, so later duplicate checks see it. Root
                    // zones (IDParent null) also raise the tree property immediately.
                    GM.gm.__ZONES.Add(GM.gm.__CURRENT_ZONE);
                    if (GM.gm.__CURRENT_ZONE.IDParent == null)
                    {
                        GM.gm.RaisePropertyChanged("__ZONES_4_TREE");
                    }
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_SAVED", Color = ColorEnum.Success });
                    // HasImage follows whether any image bytes were saved. OnLoad uses it to
                    // decide whether to fetch the image.
                    GM.gm.__CURRENT_ZONE.HasImage = (GM.gm.__CURRENT_ZONE.ImageClass.ImageBin?.Length ?? 0) > 0;
                    SaveZone.Foreground = new SolidColorBrush(Colors.LimeGreen);
                    SaveZone.Text = TryFindResource("C_SAVED") as string;
                    SaveZone.Visibility = Visibility.Visible;
                    // Rebuilds the temporary filter list from the loaded zones, leaving out IDs 0
                    // and -1, so the newly inserted zone becomes available for filtering.
                    GM.gm.__ZONESTempForFillter = new ObservableCollection<Zone>(GM.gm.__ZONES.Where(z => z.ID != -1 && z.ID != 0));
                    GM.gm.OnRefreshRefreshTrees();
                    GM.gm.RaisePropertyChanged(nameof(GM.gm.__ZONES_4_TREE));


                    // A new snapshot, so the next save logs only changes made after this insert.
                    originalInstance = ClassComparer.DeepCopyReflection<Zone>(GM.gm.__CURRENT_ZONE);
                }
                else
                {
                    SaveZone.Foreground = new SolidColorBrush(Colors.Red);
                    SaveZone.Text = TryFindResource("C_NOT_SAVED") as string;
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_ZONAN_ARDEN_KA", Color = ColorEnum.Danger });
                    SaveZone.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Same duplicate rule as the insert path, but the zone's own row is excluded so
                // that saving without renaming does not match itself.
                var sameZoneName = GM.gm.__ZONES.FirstOrDefault(z => z.ZoneName.ToLower() == GM.gm.__CURRENT_ZONE.ZoneName?.ToLower() && z.IDParent == GM.gm.__CURRENT_ZONE.IDParent && z.ID != GM.gm.__CURRENT_ZONE.ID);
                if (sameZoneName == null)
                {
                    // The image columns are added only when ImageClass.ID is -1, which the camera
                    // handlers set on a new capture. For example, with ID 5 the statement sets
                    // only IDParent and ZoneName. With ID -1 it also sets Image and ImageThumb, or
                    // NULL when there are no bytes.
                    string updateStr = $"UPDATE [{RFCommon.GM._DB_}].[dbo].[Zones]  SET IDParent={GM.gm.__CURRENT_ZONE.IDParent?.ToString() ?? "NULL"}, ZoneName=N'{GM.gm.__CURRENT_ZONE.ZoneName.Replace("'", "''")}'{(GM.gm.__CURRENT_ZONE.ImageClass.ID != -1 ? "" : $" , Image = {((GM.gm.__CURRENT_ZONE.ImageClass.ImageBin?.Length ?? 0) > 0 ? GM.gm.__CURRENT_ZONE.ImageClass.ImageBin.ToVarbinary() : "NULL")} , ImageThumb = {((smallerImage?.Length ?? 0) > 0 ? smallerImage.ToVarbinary() : "NULL")}")} WHERE ID={GM.gm.__CURRENT_ZONE.ID}";
                    // The bool result decides between the success path and the failure toast. On
                    // failure, the snapshot and log are left untouched.
                    if (RFCommon.Actions.PopulateNonQuery(updateStr))
                    {

                        // Logged as an alteration, using the differences computed before the
                        // statement ran.
                        await TetrServerActions.SaveLog(GM.gm.__CURRENT_ZONE.GetType(), GM.gm.__CURRENT_ZONE.ID, GM.gm.__CURRENT_USER.ID, OperationNature.Alternation, TetrDocTypes.ZoneCard, RFCommon.GM._DB_, ObjectDifferences);

                        SaveZone.Visibility = Visibility.Visible;
                        SaveZone.Foreground = new SolidColorBrush(Colors.LimeGreen);
                        SaveZone.Text = TryFindResource("C_SAVED") as string;
                        GM.gm.OnToast(new RFAlert() { MessageResource = "C_SAVED", Color = ColorEnum.Success });
                        GM.gm.OnRefreshRefreshTrees();
                        // A new snapshot after a successful update, so the next diff starts from
                        // the saved state.
                        originalInstance = ClassComparer.DeepCopyReflection<Zone>(GM.gm.__CURRENT_ZONE);

                    }
                    else
                    {
                        SaveZone.Visibility = Visibility.Visible;
                        SaveZone.Foreground = new SolidColorBrush(Colors.Red);
                        SaveZone.Text = TryFindResource("C_NOT_SAVED") as string;
                        GM.gm.OnToast(new RFAlert() { MessageResource = "C_NOT_SAVED", Color = ColorEnum.Danger });
                    }
                }
                else
                {
                    SaveZone.Foreground = new SolidColorBrush(Colors.Red);
                    SaveZone.Text = TryFindResource("C_NOT_SAVED") as string;
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_ZONAN_ARDEN_KA", Color = ColorEnum.Danger });
                    SaveZone.Visibility = Visibility.Visible;
                }
            }
        }

        private void GoBackZone_Click(object sender, RoutedEventArgs e)
        {
            // The current zone is cleared before the card leaves the drawer.
            GM.gm.__CURRENT_ZONE = null;
            GM.gm.OnRemoveAControlFromDrawer(this);
        }

        private void DeleteZone_Click(object sender, RoutedEventArgs e)
        {
            // Deletion is refused while any individual object still points at this zone through
            // IDZone.
            var hasObjects = GM.gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(o => o.IDZone == GM.gm.__CURRENT_ZONE.ID) != null;
            if (hasObjects)
            {
                GM.gm.OnToast(new RFAlert() { MessageResource = "C_THIS_ZONE_HAS_OBJECTS", Color = ColorEnum.Danger });
                return;
            }
            else
            {
                // Child zones are looked up by IDParent in the temporary filter list, not in
                // __ZONES.
                var hasChildren = GM.gm.__ZONESTempForFillter.FirstOrDefault(o => o.IDParent == GM.gm.__CURRENT_ZONE.ID) != null;
                if (hasChildren)
                {
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_THIS_ZONE_HAS_CHILDREN", Color = ColorEnum.Danger });
                    return;
                }
            }

            // A soft delete that sets IsDeleted=1. The row stays in the table. Only the temporary
            // filter list is updated locally.
            if (Actions.PopulateNonQuery($"UPDATE [{RFCommon.GM._DB_}].[dbo].[Zones] SET IsDeleted=1 WHERE ID={GM.gm.__CURRENT_ZONE.ID}"))
            {
                GM.gm.OnToast(new RFAlert() { MessageResource = "C_DEACTIVATED", Color = ColorEnum.Success });
                var zoneBase = GM.gm.__ZONESTempForFillter.FirstOrDefault(o => o.ID == GM.gm.__CURRENT_ZONE.ID);
                if (zoneBase != null)
                {
                    GM.gm.__ZONESTempForFillter.Remove(zoneBase);
                }
                GM.gm.__CURRENT_ZONE = null;
                GM.gm.OnRemoveAControlFromDrawer(this);
                GM.gm.OnRefreshRefreshTrees();
            }
            else
            {
                GM.gm.OnToast(new RFAlert() { MessageResource = "C_SOMETHING_GONE_WRONG", Color = ColorEnum.Danger });
            }
        }

        private void Get_From_WebCamera_Click(object sender, RoutedEventArgs e)
        {
            ((dynamic)App.Current.MainWindow).mTakePhotoButton_Click(null, null);
            // Marks the image as new so the next UPDATE writes the image columns.
            GM.gm.__CURRENT_ZONE.ImageClass.ID = -1;
        }


        private void Get_From_New_WebCamera_Click(object sender, RoutedEventArgs e)
        {
            // When the camera is off, this button only starts it. Gm_RunCamera then turns the
            // label into "take photo".
            if (GM.gm.__CAMERA_IS_ACTIVE)
            {
                ButtonProgressBar.Visibility = Visibility.Visible;
                ButtonProgressBar.Value = 0;
                Task.Run(() =>
                {
                    Bitmap CImage;
                    // The frame is cloned while holding a lock on the shared frame object, and the
                    // copy is used afterwards outside the lock.
                    lock (GM.gm._currentFrame)
                    {
                        CImage = GM.gm._currentFrame.Clone() as Bitmap;

                    }
                    if (GM.gm.__CURRENT_ZONE != null)
                    {
                        // Every control change inside this background task goes through the
                        // Dispatcher, because WPF controls belong to the UI thread.
                        Dispatcher.Invoke(() =>
                        {
                            TAKE_PHOTO_OBJECT_BTN.IsEnabled = false;

                            // The captured image gets ID -1, which makes the UPDATE path write
                            // Image and ImageThumb. SKU carries the zone's ID.
                            var CImageClass = new CLASS_IMAGE_EDITABLE()
                            {
                                ImageBin = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(CImage)),
                                ID = -1,
                                SKU = GM.gm.__CURRENT_ZONE.ID,
                                ShowOrdinalNo = true,
                                ExHeight = 80,
                                ExWidth = 150,
                                Date = ((System.DateTime?)(System.DateTime.Now)),
                                SizeInPixels = 200
                            };
                            GM.gm.__CURRENT_ZONE.ImageClass = CImageClass;
                            // The ImageClass object is replaced rather than modified, so the
                            // Rfimage binding is refreshed by hand to show the new picture.
                            BindingOperations.GetBindingExpression(Rfimage, FrameworkElement.DataContextProperty).UpdateTarget();
                        });
                        var wait_time = 2000;
                        var interval = 20;

                        // 2000 / 20 gives 100 steps. 100 / 100 is integer division and gives 1, so
                        // the bar advances by 1 every 20 ms and reaches 100 after about two
                        // seconds.
                        int steps = wait_time / interval;
                        double increment = (100 / steps);
                        for (int i = 0; i < steps; i++)
                        {
                            System.Threading.Thread.Sleep(interval);
                            this.Dispatcher.Invoke(() => ButtonProgressBar.Value = ButtonProgressBar.Value + increment);
                        }
                        // The photo button is re-enabled and the bar hidden only after the full
                        // wait, which blocks repeated captures during it.
                        Dispatcher.Invoke(() =>
                        {
                            TAKE_PHOTO_OBJECT_BTN.IsEnabled = true;
                            ButtonProgressBar.Visibility = Visibility.Collapsed;
                        });
                    }
                });
            }
            else
            {
                GM.gm.RaiseRunCamera();
            }
        }
        private void BizImageEx_BizDeleteClicked(object sender, RoutedEventArgs e)
        {

            // Clearing the image sets both image columns to NULL in the database, then replaces
            // ImageClass with a blank one and closes the card.
            if (GM.gm.__CURRENT_ZONE != null)
            {
                if (GM.gm.__CURRENT_ZONE.ImageClass.ImageBin != null)
                {
                    string query =
                    $@"UPDATE  [{RFCommon.GM._DB_}].[dbo].[Zones] 
                   SET 
                   [ImageThumb] = NULL, 
                   [Image] = NULL
                   WHERE ID={GM.gm.__CURRENT_ZONE.ID}";
                    if (RFCommon.Actions.PopulateNonQuery(query))
                    {
                        GM.gm.__CURRENT_ZONE.HasImage = false;
                        GM.gm.__CURRENT_ZONE.ImageClass = new CLASS_IMAGE_EDITABLE() { ExWidth = 200, SizeInPixels = 200, AutoCrop = false, ShowOrdinalNo = false, ShowColorPart = false };
                        // The card is removed from the drawer before the current zone is cleared,
                        // and the toast is raised last.
                        GM.gm.OnRemoveAControlFromDrawer(this);
                        GM.gm.__CURRENT_ZONE = null;
                        GM.gm.OnToast(new RFAlert() { MessageResource = "C_DELETE", Color = ColorEnum.Success });
                    }
                    else
                    {
                        GM.gm.OnToast(new RFAlert() { MessageResource = "C_NOT_DELETED", Color = ColorEnum.Danger });
                    }
                }
            }
        }
        private void OpenZoneBulk(object sender, RoutedEventArgs e)
        {
            // The bulk card opens with this (saved) zone as the target it moves the selected objects to.
            GM.gm.BulkSelectedZoneId = GM.gm.__CURRENT_ZONE?.ID;
            // BulkSelectedZoneId is null when no zone is current, because of the null-conditional
            // access.
            GM.gm.OnPlaceAControlIntoDrawer(new CardBulkOperationsForZones());
        }
    }
}
