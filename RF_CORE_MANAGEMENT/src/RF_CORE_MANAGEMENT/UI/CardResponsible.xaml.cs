/*
 * Edits the responsible in gm.__CURRENT_RESPONSIBLE. On load the card takes a deep copy of it,
 * fills the parent picker without the responsible and its descendants, and fetches a missing photo
 * in the background. Saving checks the name, then runs one INSERT or UPDATE batch that returns the
 * row ID. It logs the changes measured against that copy, adds new rows to the shared lists and
 * takes a fresh copy. The bulk and user-card buttons appear only for a saved responsible, and
 * deleting the photo clears its stored columns before the image editor is reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using RFCommon;
using TetrFramework;
using static RFCommon.GM;
using UserControl = System.Windows.Controls.UserControl;

namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Interaction logic for CardResponsible.xaml: create or edit gm.__CURRENT_RESPONSIBLE (name,
    /// external ID, parent responsible, zone, position and photo) in the Responsibles table.
    /// </summary>
    public partial class CardResponsible : UserControl
    {
        /// <summary>
        /// Deep copy of the responsible taken on load and again after each save. The next save
        /// measures its changes against it, so a logged difference covers only edits made since the
        /// last successful save.
        /// </summary>
        private object originalInstance;
        // The bytes shown when the card opened (the thumbnail if there is one); while ImageClass still
        // holds these same bytes the stored Image is left as it is.
        private byte[] loadedImage;
        /// <summary>
        /// Filled on each save by comparing originalInstance with the edited responsible, then
        /// handed to SaveLog.
        /// </summary>
        public Dictionary<string, (object, object)> ObjectDifferences { get; set; }

        public static readonly DependencyProperty IDResponsibleProperty = DependencyProperty.Register(nameof(Responsible_ID), typeof(int?), typeof(CardResponsible), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The ID of the responsible being edited; the card itself edits gm.__CURRENT_RESPONSIBLE.
        /// </summary>
        public int? Responsible_ID
        {
            get => (int?)GetValue(IDResponsibleProperty);
            set => SetValue(IDResponsibleProperty, value);
        }

        public CardResponsible()
        {
            Loaded += OnLoad;
            InitializeComponent();
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Runs before the null check, so with no current responsible the three saved-only
            // buttons stay collapsed, because a null ID is not > 0.
            ShowSavedOnlyButtons();
            // The position picker binds __POSITIONSTemp, which the first read of __POSITIONS fills.
            if (gm.__POSITIONSTemp == null) _ = gm.__POSITIONS;
            // With no responsible no copy is taken; SaveResponsible_Click returns early in that
            // case, so originalInstance is never compared while null.
            if (gm.__CURRENT_RESPONSIBLE == null) return;
            originalInstance = ClassComparer.DeepCopyReflection(gm.__CURRENT_RESPONSIBLE);

            // The parent list leaves out this responsible and everyone under it, so nobody can
            // become their own ancestor.
            var excluded = new HashSet<int>();
            // A new responsible (ID 0) has no rows under it, so nothing is excluded and every
            // listed responsible can be picked as parent.
            if (gm.__CURRENT_RESPONSIBLE.ID > 0)
                CollectDescendants(gm.__CURRENT_RESPONSIBLE.ID, excluded);
            CBX_RESP_PARENT.ItemsSource = (gm.__RESPONSIBLESTemp ?? new ObservableCollection<Responsible>())
                .Where(r => !excluded.Contains(r.ID)).ToObservableCollection();

            // The array reference is kept, not its contents. The save compares references, so any
            // new array counts as a changed photo, even one with equal bytes.
            loadedImage = gm.__CURRENT_RESPONSIBLE.ImageClass?.ImageBin;
            // The flag says a photo exists in the database but none is in memory, so it is fetched
            // off the UI thread.
            if (gm.__CURRENT_RESPONSIBLE.HasImage && gm.__CURRENT_RESPONSIBLE.ImageClass?.ImageBin == null)
            {
                // Captured so the result lands on this responsible even if
                // gm.__CURRENT_RESPONSIBLE is replaced before the fetch ends.
                var responsible = gm.__CURRENT_RESPONSIBLE;
                Task.Run(async () =>
                {
                    try
                    {
                        var image = await Fetcher.GetImageOffResponsible(responsible.ID);
                        // Setting loadedImage to the fetched array as well makes a later save
                        // treat the photo as unchanged and leave Image and ImageThumb out of the
                        // UPDATE.
                        Dispatcher.Invoke(() => responsible.ImageClass.ImageBin = loadedImage = image);
                    }
                    catch (Exception ex)
                    {
                        // A failed fetch only shows a toast; the card stays usable without the
                        // photo.
                        gm.OnToast(new RFAlert() { Message = ex.Message, Color = ColorEnum.Danger });
                    }
                });
            }
        }

        /// <summary>
        /// Adds id and, recursively, every responsible whose IDParent points into the set. Example:
        /// 1 is parent of 2 and 2 is parent of 3, so the call for 1 yields {1, 2, 3}. Add returning
        /// false stops a branch already visited, so a loop in the IDParent data cannot recurse
        /// forever.
        /// </summary>
        private void CollectDescendants(int id, HashSet<int> ids)
        {
            if (!ids.Add(id)) return;
            foreach (var child in (gm.__RESPONSIBLES ?? new ObservableCollection<Responsible>()).Where(r => r.IDParent == id))
                CollectDescendants(child.ID, ids);
        }

        private void UserControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            StatusZone.Text = null;
        }

        private void UserControl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            StatusZone.Text = null;
        }

        /// <summary>
        /// Green "saved" or red "not saved" text from the resource keys. The mouse handlers above
        /// clear it on the next click or when the pointer leaves.
        /// </summary>
        private void ShowStatus(bool saved)
        {
            StatusZone.Foreground = new SolidColorBrush(saved ? Colors.LimeGreen : Colors.Red);
            StatusZone.Text = TryFindResource(saved ? "C_SAVED" : "C_NOT_SAVED") as string;
            StatusZone.Visibility = Visibility.Visible;
        }

        private void GoBackResponsible_Click(object sender, RoutedEventArgs e)
        {
            gm.__CURRENT_RESPONSIBLE = null;
            gm.OnRemoveAControlFromDrawer(this);
        }

        private async void SaveResponsible_Click(object sender, RoutedEventArgs e)
        {
            var resp = gm.__CURRENT_RESPONSIBLE;
            if (resp == null) return;
            // A blank name is rejected before any database work, so nothing is written or logged.
            if (string.IsNullOrWhiteSpace(resp.Name))
            {
                ShowStatus(false);
                gm.OnToast(new RFAlert { MessageResource = "C_NAME_CANNOT_BE_EMPTY", Color = ColorEnum.Warning });
                return;
            }
            // The same name under the same parent counts as a duplicate; on update the responsible
            // itself is left out of the check.
            if (gm.__RESPONSIBLES.FirstOrDefault(r => r.ID > 0 && r.ID != resp.ID && r.IDParent == resp.IDParent && r.Name?.ToLower() == resp.Name.ToLower()) != null)
            {
                ShowStatus(false);
                gm.OnToast(new RFAlert { MessageResource = "C_RESPONSIBLE_ARDEN_KA", Color = ColorEnum.Danger });
                return;
            }

            // An empty array counts as no photo, so both Image and ImageThumb are stored as NULL
            // rather than as zero-length values.
            byte[] image = (resp.ImageClass?.ImageBin?.Length ?? 0) > 0 ? resp.ImageClass.ImageBin : null;
            byte[] thumb = image == null ? null : Methods.GetSmallerImage(image);
            // Taken before the new ID is written back, so for an insert the difference shows ID
            // going from 0 to nothing yet.
            ObjectDifferences = ClassComparer.GetDifferenceOfClassInstances<object>(originalInstance, resp);
            bool isNew = resp.ID == 0;
            // New rows always write both image columns. An update writes them only when ImageBin
            // is no longer the array held in loadedImage, for example after a new photo or after
            // the delete button replaced ImageClass.
            bool imageChanged = isNew || !ReferenceEquals(resp.ImageClass?.ImageBin, loadedImage);

            // Both batches end with a SELECT so ExecuteScalar returns the row ID either way:
            // SCOPE_IDENTITY() after the insert, @ID after the update.
            string sql = isNew
                ? $@"INSERT INTO [{GM._DB_}].[dbo].[Responsibles] (FullName, IDext, IDParent, IDZone, IDPosition, Image, ImageThumb)
                        VALUES (@FullName, @IDext, @IDParent, @IDZone, @IDPosition, @Image, @ImageThumb);
                     SELECT CAST(SCOPE_IDENTITY() AS int);"
                : $@"UPDATE [{GM._DB_}].[dbo].[Responsibles]
                        SET FullName=@FullName, IDext=@IDext, IDParent=@IDParent, IDZone=@IDZone, IDPosition=@IDPosition{(imageChanged ? ", Image=@Image, ImageThumb=@ImageThumb" : "")}
                     WHERE ID=@ID;
                     SELECT @ID;";
            object result = null;
            try
            {
                using (SqlConnection conn = Actions.MakeConnection())
                using (var cmd = new SqlCommand(sql, conn))
                {
                    // All parameters are added whichever statement runs. Nulls become DBNull.Value
                    // because a plain null parameter value is not sent as SQL NULL.
                    cmd.Parameters.Add("@FullName", SqlDbType.NVarChar).Value = resp.Name;
                    cmd.Parameters.Add("@IDext", SqlDbType.NVarChar).Value = (object)resp.IDext ?? DBNull.Value;
                    cmd.Parameters.Add("@IDParent", SqlDbType.Int).Value = (object)resp.IDParent ?? DBNull.Value;
                    cmd.Parameters.Add("@IDZone", SqlDbType.Int).Value = (object)resp.IDZone ?? DBNull.Value;
                    cmd.Parameters.Add("@IDPosition", SqlDbType.Int).Value = (object)resp.IDPosition ?? DBNull.Value;
                    cmd.Parameters.Add("@Image", SqlDbType.VarBinary, -1).Value = (object)image ?? DBNull.Value;
                    cmd.Parameters.Add("@ImageThumb", SqlDbType.VarBinary, -1).Value = (object)thumb ?? DBNull.Value;
                    cmd.Parameters.Add("@ID", SqlDbType.Int).Value = resp.ID;
                    result = cmd.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                // Errors go only to the console; the user learns of the failure through the null
                // result checked below.
                Console.WriteLine("SQLER_RESP:" + ex.Message);
            }

            if (result == null || result == DBNull.Value)
            {
                ShowStatus(false);
                gm.OnToast(new RFAlert { MessageResource = "C_NOT_SAVED", Color = ColorEnum.Danger });
                return;
            }

            // From here on the card edits the stored row: the ID turns the next save into an
            // UPDATE and makes the saved-only buttons visible.
            resp.ID = Convert.ToInt32(result);
            resp.HasImage = image != null;
            // The saved array becomes the new reference point, so a second save without a new
            // photo skips the image columns.
            loadedImage = resp.ImageClass?.ImageBin;
            // Responsibles are logged under their class number (RFCommon.ClassType.Responsible).
            await TetrServerActions.SaveLog(resp.GetType(), resp.ID, gm.__CURRENT_USER.ID, isNew ? OperationNature.New : OperationNature.Update, (TetrDocTypes)(short)ClassType.Responsible, GM._DB_, ObjectDifferences);
            // Only an insert adds to the lists; __RESPONSIBLESTemp may be null and is then
            // skipped.
            if (isNew)
            {
                gm.__RESPONSIBLES.Add(resp);
                gm.__RESPONSIBLESTemp?.Add(resp);
            }
            ShowStatus(true);
            ShowSavedOnlyButtons();
            gm.OnToast(new RFAlert { MessageResource = "C_SAVED", Color = ColorEnum.Success });
            gm.OnRefreshRefreshTrees();
            originalInstance = ClassComparer.DeepCopyReflection(resp);
        }

        // Bulk operations and the user cards need a saved responsible (ID > 0).
        private void ShowSavedOnlyButtons()
        {
            BTNOpenResponsibleBulk.Visibility = BTNOpenUserLoginPass.Visibility = BTNOpenUserRights.Visibility =
                gm.__CURRENT_RESPONSIBLE?.ID > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OpenResponsibleBulk(object sender, RoutedEventArgs e)
        {
            // The bulk card opens with this (saved) responsible as the one it hands the selected objects to.
            gm.BulkSelectedResponsibleId = gm.__CURRENT_RESPONSIBLE?.ID;
            gm.OnPlaceAControlIntoDrawer(new CardBulkOperationsForResponsibles());
        }

        // The user cards edit gm.__CURRENT_OPENED_USER: this responsible's __USERS entry, or else a User
        // made from its row, its rights read from RightsXML as GetUsers (the login's list) reads them.
        private void OpenAsUser()
        {
            var resp = gm.__CURRENT_RESPONSIBLE;
            // Users are looked up by the responsible's ID, as the user data lives in the same
            // Responsibles row.
            var user = gm.__USERS.FirstOrDefault(u => u.ID == resp.ID);
            if (user == null)
            {
                DataTable d = new DataTable();
                using (SqlConnection conn = Actions.MakeConnection())
                using (var cmd = new SqlCommand($"SELECT UserName, RightsXML FROM [{GM._DB_}].[dbo].[Responsibles] WHERE ID=@ID", conn))
                {
                    cmd.Parameters.Add("@ID", SqlDbType.Int).Value = resp.ID;
                    d.Load(cmd.ExecuteReader());
                }
                // With no row, UserName stays null and the rights fall back to a new UserRights
                // through the null-conditional chain.
                DataRow row = d.AsEnumerable().FirstOrDefault();
                user = new User { ID = resp.ID, Name = resp.Name, UserName = row?.Field<string>("UserName"), UserRights = row?.Field<string>("RightsXML").Tetr_DeserializeFromString<UserRights>() ?? new UserRights() };
            }
            gm.__CURRENT_OPENED_USER = user;
        }

        private void OpenUserLoginPass(object sender, RoutedEventArgs e)
        {
            OpenAsUser();
            gm.OnPlaceAControlIntoDrawer(new CardUserLoginPass());
        }

        private void OpenUserRights(object sender, RoutedEventArgs e)
        {
            // CardUser works on __ZONESFilltered, so it is reset to the full filter list before
            // the cached checks are cleared.
            gm.__ZONESFilltered = gm.__ZONESTempForFillter;
            OpenAsUser();
            // Zones cache their check for the opened user; cleared so they read this user's rights.
            foreach (Zone z in gm.__ZONESFilltered ?? new ObservableCollection<Zone>()) z.IsAccessedForCurrentOpenedUser = null;
            gm.OnPlaceAControlIntoDrawer(new CardUser());
        }

        private void BizImageEx_BizDeleteClicked(object sender, RoutedEventArgs e)
        {
            var resp = gm.__CURRENT_RESPONSIBLE;
            if (resp?.ImageClass?.ImageBin == null) return;
            // An unsaved responsible has no stored photo, so only the in-memory image is dropped.
            if (resp.ID > 0)
            {
                bool ok;
                try
                {
                    using (SqlConnection conn = Actions.MakeConnection())
                    using (var cmd = new SqlCommand($"UPDATE [{GM._DB_}].[dbo].[Responsibles] SET [Image] = NULL, [ImageThumb] = NULL WHERE ID=@ID", conn))
                    {
                        cmd.Parameters.Add("@ID", SqlDbType.Int).Value = resp.ID;
                        // Zero affected rows still counts as done; only an exception marks the
                        // delete as failed.
                        ok = cmd.ExecuteNonQuery() >= 0;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("SQLER_RESP:" + ex.Message);
                    ok = false;
                }
                if (!ok)
                {
                    gm.OnToast(new RFAlert { MessageResource = "C_NOT_DELETED", Color = ColorEnum.Danger });
                    return;
                }
            }
            resp.HasImage = false;
            // A fresh editable image with the card's fixed 200-pixel settings replaces the old
            // one. Its ImageBin no longer matches loadedImage, so a later save writes NULL to both
            // image columns.
            resp.ImageClass = new CLASS_IMAGE_EDITABLE() { ExWidth = 200, SizeInPixels = 200, AutoCrop = false, ShowOrdinalNo = false, ShowColorPart = false };
            gm.OnToast(new RFAlert { MessageResource = "C_DELETE", Color = ColorEnum.Success });
        }
    }
}
