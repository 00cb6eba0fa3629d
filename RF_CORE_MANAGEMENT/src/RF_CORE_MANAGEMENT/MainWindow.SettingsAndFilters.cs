/*
 * Signs users in, registers new users, runs database maintenance and restore, filters the object
 * lists and converts imported text for the main window. CheckCred checks the typed login against a
 * staff list cached on the shared GM.gm object. On success it loads zones, database sizes,
 * categories, families and objects in that order, and hides each progress bar once its data is in.
 * The filter handlers write the search text or the selected zone and responsible into GM.gm. They
 * then reapply GM.GetFilterPredicate to the object grid's default view and set IsInvisible on zone
 * and responsible items. Every SQL statement is built around the database name in GM._DB_, and the
 * destructive handlers call Actions.BackupDatabase before they run.
 */
namespace RF_CORE_MANAGEMENT
{
    using AutoGrid;
    using System.Data.SqlClient;
    using Microsoft.Win32;
    using RFCommon;
    using RFCommon.Classes;
    using RFCommon.Properties;
    using RF_CORE_MANAGEMENT.UI;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using TetrFramework;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        #region ASSESMENT_CHECK_LOGIN_new_DataBase_user

        /// <summary>
        /// Runs as async void from the login UI, so an exception after an await is not returned to
        /// any caller. GM.gm is created here on first use.
        /// </summary>
        private async void CheckCred()
        {
            if (GM.gm == null) GM.gm = new GM();
            // The staff list is fetched only when GM.gm.StaffCollection is still null. After that
            // the cached list is reused, so accounts added elsewhere appear only after the cache
            // is replaced, as SAVE_Click does.
            ObservableCollection<RFCommon.TetrStaff> userDT = GM.gm.StaffCollection ?? (GM.gm.StaffCollection = await RFCommon.Fetcher.GetStaffList());
            // The login is compared trimmed and lower-cased, the password exactly. This branch
            // sets the current user with empty UserRights and skips all the data loading in the
            // else branch.
            if (LOG_User.Text.ToLower().Trim() == "superadmin" &&
                LOG_Pq.Password.ToString() == "<SUPERADMIN_PASSWORD>")
            {
                GM.gm.IsSuperAdmin = true;
                GM.gm.__CURRENT_USER = new RFCommon.User() { UserName = "superadmin", Name = "Super Admin", IsAdmin = true, UserRights = new UserRights() };
            }
            else
            {
                // The staff record is matched by user name, case-insensitive and trimmed. If two
                // records match, the first one wins.
                RFCommon.TetrStaff data_per = userDT
                    .FirstOrDefault(p => p.UserName?.ToLower().Trim() == LOG_User.Text.ToLower().Trim());
                // The hash covers the login exactly as typed, case and spaces included, followed
                // by the password. SAVE_Click hashes the same way, so a login typed in a different
                // case than at registration finds the record but produces a different hash.
                string requested_pwd = RFCommon.UsefulExtensions.ToSHA256_hash(LOG_User.Text + LOG_Pq.Password.ToString());

                // The null check comes first so that a missing user never dereferences pqhash. The
                // stored hash is trimmed before the comparison.
                if (data_per != null && data_per.pqhash.Trim() == requested_pwd)
                {

                    // With RememberMe set, the typed login and the protected password are written
                    // to the user settings and saved at once.
                    if (RFCommon.Properties.Settings.Default.RememberMe)
                    {
                        RFCommon.Properties.Settings.Default.MyNick = LOG_User.Text;
                        // The password is stored encrypted for this Windows user, not readable in the settings file.
                        RFCommon.Properties.Settings.Default.MyPwd = Convert.ToBase64String(System.Security.Cryptography.ProtectedData.Protect(
                            System.Text.Encoding.UTF8.GetBytes(LOG_Pq.Password), null, System.Security.Cryptography.DataProtectionScope.CurrentUser));
                        RFCommon.Properties.Settings.Default.Save();
                    }
                    else
                    {
                        // When RememberMe is off, both stored values are blanked and saved, so no
                        // earlier credentials stay in the settings.
                        RFCommon.Properties.Settings.Default.MyNick = "";
                        RFCommon.Properties.Settings.Default.MyPwd = "";
                        RFCommon.Properties.Settings.Default.Save();
                    }
                    if (GM.gm != null)
                    {
                        // The current user is looked up in __USERS by the staff record's ID, not
                        // built from the staff record. It is null if __USERS has no entry with
                        // that ID.
                        GM.gm.__CURRENT_USER = GM.gm.__USERS.FirstOrDefault(u => u.ID == data_per.ID);

                        // The returned value is not used; the next line reads GM.gm.__ZONES, so
                        // the sort has to wait until this await completes.
                        await Fetcher.GetZones();

                        // Zones are sorted by FullZoneName. A null list becomes an empty
                        // collection, so later loops over __ZONES do not fail.
                        GM.gm.__ZONES = GM.gm.__ZONES?.OrderBy(o => o.FullZoneName).ToObservableCollection() ?? new ObservableCollection<Zone>();

                        // Runs synchronously and may show message boxes before the remaining data
                        // loads.
                        GetDBSizes();

                        // Families are fetched with "1" and then with "0". __CATEGORIES keeps any
                        // entry with ID -1, while __CATEGORIESTemp and __OBJECT_FAMILIES drop it.
                        GM.gm.__CATEGORIES = await Fetcher.GetObjectFamilies("1");
                        GM.gm.__CATEGORIESTemp = GM.gm.__CATEGORIES.Where(z => z.ID != -1).ToObservableCollection();
                        GM.gm.__OBJECT_FAMILIES = await Fetcher.GetObjectFamilies("0");
                        GM.gm.__OBJECT_FAMILIES = GM.gm.__OBJECT_FAMILIES.Where(z => z.ID != -1).ToObservableCollection();

                        // Called after both family lists are assigned, so the counters it
                        // refreshes see the loaded families.
                        LoadingFinishedFam();


                        // The continuation may run off the UI thread, which is why LoadingFinished
                        // marshals its work through the dispatcher.
                        await Fetcher.GetIndividualObjectsEnRiched().ContinueWith(t =>
                        {
                            LoadingFinished();
                        });

                        // Notifies bindings on the operative zone and responsible lists so they
                        // read the freshly loaded data.
                        GM.gm.RaisePropertyChanged("__ZONES_OPERATIVE");
                        GM.gm.RaisePropertyChanged("__RESPONSIBLES_OPERATIVE");

                    }
                }
                else
                {
                    if (GM.gm != null)
                    {
                        // Wrong user name and wrong password give the same message. The toast is
                        // used when GM.gm exists, and a plain message box otherwise.
                        GM.gm.OnToast(new RFAlert() { MessageResource = "C_WRONG_USERNAME_OR_PASSWORD", Color = ColorEnum.Bangu });
                    }
                    else
                    {
                        MessageBox.Show(TryFindResource("C_WRONG_USERNAME_OR_PASSWORD") as string);
                    }
                }

            }
        }


        /// <summary>
        /// Swaps the indeterminate object progress bar for the count display and recomputes all
        /// inventory counters. Dispatcher.Invoke lets it be called from a background continuation.
        /// </summary>
        private void LoadingFinished()
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                PROGRESS_OBJECTS.Visibility = Visibility.Collapsed;
                PROGRESS_OBJECTS.IsIndeterminate = false;
                PROGRESS_OBJECTS_COUNT.Visibility = Visibility.Visible;

                GM.gm.Refresh_INV_Counters_All();

            }));
        }
        /// <summary>
        /// Same switch as LoadingFinished for the category progress bar. It is called directly from
        /// CheckCred after the family lists load.
        /// </summary>
        private void LoadingFinishedFam()
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                PROGRESS_OBJECT_CATEGORIES.Visibility = Visibility.Collapsed;
                PROGRESS_OBJECT_CATEGORIES.IsIndeterminate = false;

                PROGRESS_OBJECTS_CATEGORIES_COUNT.Visibility = Visibility.Visible;
                GM.gm.Refresh_INV_Counters_All();
            }));
        }

        /// <summary>
        /// Adds one DBSize entry to GM.gm.Sizes for each of three databases: the main one and the
        /// ones named with the _IM and _LOGS suffixes. Each lookup is wrapped on its own, so one
        /// failure does not stop the others.
        /// </summary>
        private void GetDBSizes()
        {
            try
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    // The task's Result is read inside the dispatcher call and blocks until the
                    // size query ends. Item1 is stored as the used space, and a failure inside
                    // Invoke is rethrown to the catch below.
                    var d = Fetcher.GetDBSizes(GM._DB_);
                    GM.gm.Sizes.Add(new DBSize { dbNature = TryFindResource("C_MAIN") as string, usedSpace = d.Result.Item1 });
                }));
            }
            catch (Exception ex)
            {
                // A failure on the main database only shows the message; unlike the other two, no
                // structure check follows.
                MessageBox.Show("CRD01: Main databases are not under control of this DB user." + ex.Message);
            }

            bool needRestart = false;
            try
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    var d = Fetcher.GetDBSizes(GM._DB_ + "_IM");
                    GM.gm.Sizes.Add(new DBSize { dbNature = TryFindResource("C_IMAGE") as string, usedSpace = d.Result.Item1 });
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show("CRD02: Images databases are not under control of this DB user." + ex.Message);
                // After an image database failure, the structure check runs and a second size read
                // is scheduled through needRestart.
                new CheckDB().CheckTheStructureOfDataBaseIMAGE();
                needRestart = true;
            }

            try
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    var d = Fetcher.GetDBSizes(GM._DB_ + "_LOGS");
                    GM.gm.Sizes.Add(new DBSize { dbNature = TryFindResource("C_LOGS") as string, usedSpace = d.Result.Item1 });
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show("CRD03: Log databases are not under control of this DB user." + ex.Message);
                // Same recovery as for the image database, here for the log database.
                new CheckDB().CheckTheStructureOfDataBaseLOGS();
                needRestart = true;
            }

            try
            {
                // Reads both the image and the log sizes again, whichever one failed. These
                // entries use the fixed labels "Images" and "Logs" instead of resource strings,
                // and any error here is swallowed.
                if (needRestart)
                {
                    var d = Fetcher.GetDBSizes(GM._DB_ + "_IM");
                    GM.gm.Sizes.Add(new DBSize { dbNature = "Images", usedSpace = d.Result.Item1 });
                    var d2 = Fetcher.GetDBSizes(GM._DB_ + "_LOGS");
                    GM.gm.Sizes.Add(new DBSize { dbNature = "Logs", usedSpace = d2.Result.Item1 });
                }
            }
            catch { }

        }

        /// <summary>
        /// Fügt einen neuen Benutzer hinzu.
        /// </summary>
        private void SAVE_Click(object sender, RoutedEventArgs e)
        {
            // Every check runs and appends its own line to makeSureInput, so the user sees all
            // problems at once. For example, a 2-character login with mismatched passwords gives
            // two lines.
            bool validationPassed = true;
            string makeSureInput = "";
            if (ThePass1.Password.ToString() != ThePass2.Password.ToString())
            {
                validationPassed = false;
                makeSureInput += "Please re-enter the passwords, they are not matching.\r\n";
            }
            if (TheUser.Text.Trim().Length < 3)
            {
                validationPassed = false;
                makeSureInput += "The user login should be at lease 3 symbol lenght.\r\n";
            }
            if (TheName.Text.Trim().Length < 4)
            {
                validationPassed = false;
                makeSureInput += "The user Name (Last, First) should be at least 4 symbol lenght.\r\n";
            }

            // Allowed lengths are 8 to 16 inclusive. The character-class checks run only when the
            // length is in range, so a 5-character password reports just the length error.
            if (ThePass1.Password.ToString().Length < 8 || ThePass1.Password.ToString().Length > 16)
            {
                validationPassed = false;
                makeSureInput += "The password lenght can`t be less then 8 and more then 16 chars.\r\n";
            }
            else
            {
                // Each character falls into exactly one class, tested in this order. For example,
                // "Abcdef1!" counts 1 upper, 5 lower, 1 digit and 1 symbol and passes. "Abcdef1?"
                // puts '?' into Others and is rejected.
                int lowercased = 0;
                int uppercased = 0;
                int number = 0;
                int symbols = 0;
                string Others = "";
                string inpPwd = ThePass1.Password.ToString();
                for (int i = 0; i < inpPwd.Length; i++)
                {
                    char ch = inpPwd[i];
                    // Only ASCII digits and letters and the ten listed symbols are accepted.
                    // Spaces, accented letters and any other character end up in Others.
                    if ("0123456789".Contains(ch))
                    {
                        number++;
                    }
                    else if ("abcdefghijklmnopqrstuvwxyz".Contains(ch))
                    {
                        lowercased++;
                    }
                    else if ("ABCDEFGHIJKLMNOPQRSTUVWXYZ".Contains(ch))
                    {
                        uppercased++;
                    }
                    else if ("!@#$%^&*()".Contains(ch))
                    {
                        symbols++;
                    }
                    else
                    {
                        Others += ch;
                    }
                }

                if (uppercased < 1)
                {
                    validationPassed = false;
                    makeSureInput += "The password mast contain at least 1 upper case letter.\r\n";
                }
                if (lowercased < 1)
                {
                    validationPassed = false;
                    makeSureInput += "The password mast contain at least 1 lower case letter.\r\n";
                }
                if (number < 1)
                {
                    validationPassed = false;
                    makeSureInput += "The password mast contain at least 1 number.\r\n";
                }
                if (symbols < 1)
                {
                    validationPassed = false;
                    makeSureInput += "The password mast contain at least 1 symbol.\r\n";
                }
                if (Others.Length > 0)
                {
                    validationPassed = false;
                    makeSureInput += "The password can`t contain this symbols " + Others + " .\r\n";
                }
            }

            // The login must be unused in the cached staff list, compared case-insensitive and
            // trimmed, the same way CheckCred matches it.
            RFCommon.TetrStaff data_per = GM.gm.StaffCollection
                .FirstOrDefault(p => p.UserName?.ToLower().Trim() == TheUser.Text.ToLower().Trim());
            if (data_per != null)
            {
                validationPassed = false;
                makeSureInput += "login is busy.\r\n";
            }

            if (validationPassed)
            {
                try
                {
                    // Single quotes are doubled for the T-SQL string literals. The user name is
                    // stored lower-cased, while the hash below uses the login as typed, matching
                    // CheckCred's formula.
                    string safeUser = TheUser.Text.ToLower().Replace("'", "''");
                    string safeName = TheName.Text.Replace("'", "''");
                    // The insert and SCOPE_IDENTITY run in one batch, so the returned scalar is
                    // the identity created by this insert. It is converted to int for the new
                    // user's ID.
                    int id = Convert.ToInt32(Actions.PopulateSCALAR(@$"BEGIN TRAN RESP
                        INSERT INTO [{GM._DB_}].[dbo].[Responsibles] (UserName, FullName, Psd, IsUser) VALUES (N'{safeUser}', N'{safeName}','{UsefulExtensions.ToSHA256_hash(TheUser.Text + ThePass1.Password.ToString())}', 1);
                        SELECT CAST(SCOPE_IDENTITY() AS INT);
                     COMMIT TRAN RESP ").ToString());

                    MessageBox.Show("The user successfully saved");
                    // Both lists are read again, so the new user can log in without a restart.
                    GM.gm.StaffCollection = RFCommon.Fetcher.GetStaffList().Result;
                    GM.gm.__USERS = RFCommon.Fetcher.GetUsers();

                    // The new account becomes the current user right away, with IsUser set and
                    // empty UserRights.
                    User data_per_new = new RFCommon.User()
                    { ID = id, Name = TheName.Text, UserName = TheUser.Text, IsUser = true, UserRights = new UserRights() };
                    if (GM.gm != null)
                    {
                        GM.gm.__CURRENT_USER = data_per_new;
                    }
                }
                catch (SqlException ex)
                {
                    // SQL errors are shown with their own prefix; any other exception gets the
                    // ERRX8 prefix below.
                    if (GM.gm != null)
                    {
                        GM.gm.RFMessageInfo = new RFMessageInfo()
                        {
                            Phrase = "EXSQL8: " + ex.Message
                        };
                    }
                }
                catch (Exception ex)
                {
                    if (GM.gm != null)
                    {
                        GM.gm.RFMessageInfo = new RFMessageInfo()
                        {
                            Phrase = "ERRX8: " + ex.Message
                        };
                    }
                }

            }
            else
            {
                // The collected validation lines are shown as one message with the EXREG1 prefix.
                if (GM.gm != null)
                {
                    GM.gm.RFMessageInfo = new RFMessageInfo()
                    {
                        Phrase = "EXREG1: " + makeSureInput
                    };
                }
                else
                {
                    MessageBox.Show(makeSureInput);
                }
            }
        }

        #endregion ASSESMENT_CHECK_LOGIN_new_DataBase_user


        #region GENERAL_SETTINGS_SYSTEM

        private void SQLConnectionPlace_Expanded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Setzt den Datenbankserver für Registra Cloud IP.
        /// </summary>
        private void GetRegistraCloudIP_Click(object sender, RoutedEventArgs e)
        {
            // Fills both server fields, the login and the password box with preset values. Nothing
            // connects until another action uses these fields.
            SET_SERVER.Text = "203.0.113.10";
            SET_SERVER_NEW.Text = "203.0.113.10";
            SET_SA_NEW.Text = "sa";
            SET_PQ_NEW.Password = "<SQL_SA_PASSWORD>";
        }

        /// <summary>
        /// Setzt die SQL-Server-Adresse auf den Registra-Cloud-Anschluss 2.
        /// </summary>
        private void GetRegistraCloudIP2_Click(object sender, RoutedEventArgs e)
        {
            // Uses SQL Server's "host,port" form, so the client connects to the given port instead
            // of the default one.
            SET_SERVER.Text = "203.0.113.20,61433";
            SET_SERVER_NEW.Text = "203.0.113.20,61433";
            SET_SA_NEW.Text = "sa";
            SET_PQ_NEW.Password = "<SQL_SA_PASSWORD>";
        }

        /// <summary>
        /// Löscht Objektlisten aus der SQL-Datenbank, nachdem der Benutzer den Vorgang bestätigt hat.
        /// </summary>
        private void Delete_Object_List_From_SQL_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless the user answers Yes. The database is backed up before the
            // family table is truncated.
            if (MessageBox.Show(Application.Current.TryFindResource("C_SURE_DELETE?") as string, "",
                MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Actions.BackupDatabase("");

                Actions.PopulateNonQuery("TRUNCATE TABLE [" + GM._DB_ + "].[dbo].[ObjectFamilies]");
            }
        }

        /// <summary>
        /// Löscht Tag-Logs aus der SQL-Datenbank, nachdem der Benutzer den Vorgang bestätigt hat.
        /// </summary>
        private void Delete_TagsLog_From_SQL_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(Application.Current.TryFindResource("C_SURE_DELETE?") as string, "",
                MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Actions.BackupDatabase("");

                // Keeps every TagsLog row and only clears the TagHex column on the rows where it
                // is set.
                Actions.PopulateNonQuery("UPDATE [" + GM._DB_ + "].[dbo].[TagsLog] SET TagHex=NULL WHERE [TagHex] IS NOT NULL");
            }
        }



        /// <summary>
        /// Löscht alle Daten aus der SQL-Datenbank, nachdem der Benutzer den Vorgang bestätigt hat.
        /// </summary>
        private void Delete_All_From_SQL_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(Application.Current.TryFindResource("C_SURE_DELETE?") as string, "",
                MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Actions.BackupDatabase("");

                // Truncates or deletes the listed tables after a backup. Responsibles rows with a
                // password hash are kept, so registered accounts survive; only rows where Psd is
                // NULL are removed.
                Actions.PopulateNonQuery("TRUNCATE TABLE [" + GM._DB_ + "].[dbo].[TagsLog]");
                Actions.PopulateNonQuery("TRUNCATE TABLE [" + GM._DB_ + "].[dbo].[StatusLog]");
                Actions.PopulateNonQuery("TRUNCATE TABLE [" + GM._DB_ + "].[dbo].[TaggedProducts]");
                Actions.PopulateNonQuery("DELETE [" + GM._DB_ + "].[dbo].[ObjectList]");
                Actions.PopulateNonQuery("DELETE [" + GM._DB_ + "].[dbo].[ObjectFamilies]");
                Actions.PopulateNonQuery("TRUNCATE TABLE [" + GM._DB_ + "].[dbo].[Zones]");
                Actions.PopulateNonQuery("DELETE [" + GM._DB_ + "].[dbo].[Responsibles] WHERE Psd IS NULL");
                Actions.PopulateNonQuery("TRUNCATE TABLE [" + GM._DB_ + "].[dbo].[Campaigns]");
            }
        }
        #endregion GENERAL_SETTINGS_SYSTEM


        #region FILTERING_RE



        /// <summary>
        /// Aktualisiert die Sichtbarkeit der Objekte und Verantwortlichen basierend auf dem Textfeld.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {


            // Any exception here, such as a sender that is not a TextBox, is swallowed and leaves
            // the previous search text in place.
            TextBox textBox = sender as TextBox;
            List<string> lines = new List<string>();
            string[] stringSeparators = new string[] { "\r\n" };
            // the whole lines in the Text box
            try
            {
                // Empty lines are dropped, so a box holding only line breaks also clears the
                // search.
                lines = textBox.Text.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries)?.ToList();
                if (lines != null)
                {
                    HashSet<string> unique_Elements = new HashSet<string>();
                    unique_Elements = new HashSet<string>(lines);
                    // An emptied box clears the search (the first line is the search text).
                    GM.gm.search_in_objects = unique_Elements.Count > 0 ? unique_Elements.ToList()[0] : "";
                }
            }
            catch
            {
            }

            // Assigning Filter makes the view re-evaluate GM.GetFilterPredicate, which reads the
            // search text just stored.
            ICollectionView collection = CollectionViewSource.GetDefaultView(DG_OBJECTS_TAGGED_LABELING.ItemsSource);
            collection.Filter = w =>
            {
                return GM.GetFilterPredicate(w);
            };
            foreach (var oneByOne in collection)
            {
            }

            // Zones and responsibles are matched only on the operative tab, with a
            // case-insensitive substring test. An empty search matches every name, since any
            // string contains "". For example, "hall" keeps "Main Hall" visible.
            if (GRAND_TAB.SelectedItem == GRAND_TAB_OPERATIVE)
            {

                foreach (Zone zn in GM.gm.__ZONES_OPERATIVE)
                {
                    if (!zn.FullZoneName.ToLower().Contains(GM.gm.search_in_objects.ToLower()))
                    {
                        zn.IsInvisible = true;
                    }
                    else
                    {
                        zn.IsInvisible = false;
                    }
                }
                // Items.Refresh regenerates the item containers so the new IsInvisible values are
                // shown.
                IC_ZONE_WISE.Items.Refresh();
                IC_ZONE_WISE_ICONS.Items.Refresh();

                foreach (Responsible resp in GM.gm.__RESPONSIBLES)
                {
                    if (!resp.Name.ToLower().Contains(GM.gm.search_in_objects.ToLower()))
                    {
                        resp.IsInvisible = true;
                    }
                    else
                    {
                        resp.IsInvisible = false;
                    }
                }
                IC_RESP_WISE.Items.Refresh();
                IC_RESP_WISE_ICONS.Items.Refresh();
            }

        }

        /// <summary>
        /// Filtert die Sichtbarkeit der Objekte basierend auf der Auswahl im ComboBox.
        /// </summary>
        private void Filter_Selection_Changed(object sender, SelectionChangedEventArgs e)
        {
            // Which combo box raised the event decides which panel to toggle. Hidden keeps the
            // panel's layout space, unlike Collapsed.
            string name = (sender as ComboBox)?.Name;

            if (name == "CBX_ASSIGN_RESP")
            {
                if (GM.gm.ProcessIDResponsible > 0)
                {
                    RESP_OBJ.Visibility = Visibility.Visible;
                }
                else
                {
                    RESP_OBJ.Visibility = Visibility.Hidden;
                }
            }

            if (name == "CBX_ASSIGN_ZONES")
            {
                if (GM.gm.ProcessIDZone > 0)
                {
                    ZONE_OBJECTS.Visibility = Visibility.Visible;
                }
                else
                {
                    ZONE_OBJECTS.Visibility = Visibility.Hidden;
                }
            }

            try
            {
                // The zone ID list is rebuilt on every change. In deep search mode it holds the
                // selected zone and all its descendants, otherwise only the selected zone. With no
                // zone selected (ID 0 or less) it stays empty.
                GM.gm.All_Zone_Children_ID = new ObservableCollection<int>();
                if (GM.gm.ProcessIDZone > 0)
                {
                    if (GM.gm.__COMPANYINFO.IsInDeepSearchMode)
                    {
                        // First throws if __ZONES has no zone with the selected ID. The catch
                        // below swallows that and skips all the remaining filter updates.
                        Filter_All_Children(GM.gm.__ZONES.First(z => z.ID == GM.gm.ProcessIDZone), GM.gm.All_Zone_Children_ID);
                    }
                    else
                    {
                        GM.gm.All_Zone_Children_ID = new ObservableCollection<int>() { GM.gm.ProcessIDZone };
                    }
                }


                ICollectionView collection = CollectionViewSource.GetDefaultView(DG_OBJECTS_TAGGED_LABELING.ItemsSource);
                if (collection != null)
                {
                    collection.Filter = w =>
                    {
                        return GM.GetFilterPredicate(w);
                    };

                }

                // Selects only objects with IDRichStatus 6 whose found-in zone equals the selected
                // zone itself; descendant zones are not included.
                GM.gm.__OBJECTS_INDIVIDUAL_NOT_IN_PLACE = GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.IDRichStatus == 6 && (o.IDZoneFoundIn == GM.gm.ProcessIDZone
                )).ToObservableCollection();

                if (GM.gm.__ZONES_OPERATIVE != null)
                {
                    // Every zone is hidden first, and then only the IDs in the list are shown
                    // again. For example, zone 4 with children 7 and 9 in deep mode shows {4, 7,
                    // 9}. An empty list shows every zone.
                    foreach (Zone zn in GM.gm.__ZONES_OPERATIVE)
                    {
                        zn.IsInvisible = true;
                    }

                    if (GM.gm.All_Zone_Children_ID.Count != 0)
                    {
                        foreach (int zoneId in GM.gm.All_Zone_Children_ID)
                        {
                            // First throws if a collected ID is missing from the operative list.
                            // The outer catch then leaves the responsibles unchanged.
                            GM.gm.__ZONES_OPERATIVE.First(o => o.ID == zoneId).IsInvisible = false;
                        }
                    }
                    else
                    {
                        foreach (Zone zn in GM.gm.__ZONES_OPERATIVE)
                        {
                            zn.IsInvisible = false;
                        }
                    }



                    IC_ZONE_WISE.InvalidateVisual();
                    IC_ZONE_WISE.Items.Refresh();
                    IC_ZONE_WISE_ICONS.InvalidateVisual();
                    IC_ZONE_WISE_ICONS.Items.Refresh();

                    // With a responsible selected, only that one stays visible; otherwise all are
                    // shown.
                    foreach (Responsible resp in GM.gm.__RESPONSIBLES_OPERATIVE)
                    {
                        if (GM.gm.ProcessIDResponsible > 0)
                        {
                            if (resp.ID != GM.gm.ProcessIDResponsible)
                            {
                                resp.IsInvisible = true;
                            }
                            else
                            {
                                resp.IsInvisible = false;
                            }
                        }
                        else
                        {
                            resp.IsInvisible = false;
                        }
                    }

                    IC_RESP_WISE.InvalidateVisual();
                    IC_RESP_WISE.Items.Refresh();
                    IC_RESP_WISE_ICONS.InvalidateVisual();
                    IC_RESP_WISE_ICONS.Items.Refresh();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds IDs depth-first, each parent before its children. For example, zone 1 with children
        /// 2 and 3, where 2 has child 5, yields 1, 2, 5, 3. Recursion stops at a zone with null or
        /// empty Children.
        /// </summary>
        private void Filter_All_Children(Zone zone, ObservableCollection<int> All_Zone_Children_ID)
        {
            All_Zone_Children_ID.Add(zone.ID);
            if (zone.Children == null || zone.Children.Count == 0)
            {
                return;
            }
            foreach (Zone zone_next in zone.Children)
            {
                Filter_All_Children(zone_next, All_Zone_Children_ID);
            }
        }

        #endregion FILTERING_RE

        #region FILTERING_RESPONSIBLE

        private void OPERATIVE_FILTER_BUTTON_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag must hold an integer zone ID, or Int32.Parse throws. Setting
            // SelectedValue changes the zone combo box's selection.
            CBX_ASSIGN_ZONES.SelectedValue = Int32.Parse((sender as Button).Tag.ToString());
        }

        #endregion FILTERING_RESPONSIBLE

        #region ADD_TAGS_TO_ZONE

        /// <summary>
        /// Fügt bezeichnete Objekte basierend auf einem vom Benutzer ausgewählten Pfad zu einer Zone hinzu.
        /// </summary>
        private void ADD_TAG_TO_ZONE_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion ADD_TAGS_TO_ZONE

        /// <summary>
        /// Erstellt eine neue mobile Ausrüstung und fügt sie zum Drawer hinzu.
        /// </summary>
        private void CreateNewMobileEquipment_Click(object sender, RoutedEventArgs e)
        {
            // The empty equipment object is set as current before the card is placed, so the card
            // finds it in GM.gm.
            GM.gm.__CURRENT_MOBILE_EQUIPMENT = new MobileEquipment();
            GM.gm.OnPlaceAControlIntoDrawer(new CardMobileEquipment());
        }


        #region BACKUP_&_RESTORE

        /// <summary>
        /// Setzt Variablen im GM, wenn das Fenster geklickt wird.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks inside the drawer keep the current selections; any other click clears them. A
            // source that is not a Visual also falls through to the clearing.
            if (e.OriginalSource is Visual v && DRAWER_GRID.IsAncestorOf(v)) return;
            MakeAllCurrentsNull();
        }

        /// <summary>
        /// Backs up the current database.
        /// </summary>
        private void BackupThisDatabase_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the backup list so the new backup appears.
            Actions.BackupDatabase("");
            GM.gm.Refresh__BACKUP_LIST();
        }

        /// <summary>
        /// Stellt die ausgewählte Datenbank wieder her, nachdem bestätigt wurde, dass dies sicher ist.
        /// </summary>
        private async void RestoreThisDatabase_Click(object sender, RoutedEventArgs e)
        {
            string messageInfo = TryFindResource("C_SURE_RESTORE") as string;
            string messageHead = "";

            MessageBoxResult result = MessageBox.Show(messageInfo, messageHead, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.No)
            {
                return;
            }
            if (result == MessageBoxResult.Yes)
            {
                // The progress bar is located inside the clicked button's grid row, so each row
                // shows its own progress.
                DataGridRow row = (sender as Button).FindParent<DataGridRow>();
                ProgressBar progressBar = row.FindVisualChildByName<ProgressBar>("RestoreThisDatabase_Click_pb");
                progressBar.Visibility = Visibility.Visible;
                progressBar.IsIndeterminate = true;

                // Column 2 of the row's data holds the backup file name, with quotes doubled for
                // the SQL literal.
                string fileName = (row.DataContext as DataRowView)[2].ToString().Replace("'", "''");

                // Switches to master and sets the database to single-user with ROLLBACK IMMEDIATE,
                // which ends other sessions. It then restores from the file in the server's data
                // directory and brings the database online WITH RECOVERY.
                string RestoreBackupQuery = "USE master;  \r\nALTER DATABASE " + GM._DB_ + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE;\r\n" + "RESTORE DATABASE " + GM._DB_ + " FROM DISK = '/var/opt/mssql/data/" + fileName + "' WITH RECOVERY;";

                // Runs on a worker thread so the UI and the progress bar keep responding during
                // the restore.
                bool restoreResult = await Task.Run(() =>
                {
                    return Actions.PopulateNonQuery(RestoreBackupQuery);
                });

                progressBar.IsIndeterminate = false;
                progressBar.Visibility = Visibility.Collapsed;


                // SINGLE_USER is lifted even when the restore failed.
                {
                    // Success is reported only if both the restore and the return to multi-user
                    // returned true.
                    restoreResult &= await Task.Run(() =>
                    {
                        return Actions.PopulateNonQuery("ALTER DATABASE " + GM._DB_ + " SET MULTI_USER;");
                    });
                }

                if (restoreResult)
                {
                    MessageBox.Show("Restored OK");
                }
                else
                {
                    MessageBox.Show("Some errors occurred when restoring");
                }
            }
        }

        #endregion BACKUP_&_RESTORE


        #region ARRAY_RECOVERY_CONVERTOR

        private async void ConvertToUnicodeArm_Click(object sender, RoutedEventArgs e)
        {

            // Every cell of the grid's table is converted in place, column by column, then the
            // column headers, then every cell of GM.gm.imp_view.Table. If the grid source is not a
            // DataView, nothing is converted at all.
            ConvertToUnicodeArm_Click_pb.IsIndeterminate = true;
            // Read on the UI thread: the grid cannot be touched from the worker below.
            var importedSource = DG_IMPORTED.ItemsSource;
            await Task.Run(() =>
            {
                if (importedSource is not
                    DataView dataView)
                {
                    return;
                }

                DataTable dataTable = dataView.Table;

                foreach (DataColumn col in dataTable.Columns)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        // Each cell value is converted from its string form and written back as a
                        // string; a DBNull cell is passed on as an empty string.
                        row[col.ColumnName] = RFCommon.AnsiToUnicodeConverters.ConvertFromAnsiToArmUnicode(row[col.ColumnName].ToString());
                    }
                }

                // Headers belong to the grid, so they are changed through the dispatcher. The grid
                // is then refreshed to show the converted cells.
                this.Dispatcher.Invoke(() =>
                {
                    foreach (DataGridColumn col in DG_IMPORTED.Columns)
                    {
                        col.Header = RFCommon.AnsiToUnicodeConverters.ConvertFromAnsiToArmUnicode(col.Header.ToString());
                    }

                    DG_IMPORTED.InvalidateVisual();
                    DG_IMPORTED.Items.Refresh();
                });

                if ((GM.gm.imp_view.Table) is not
                   DataTable def_GM_dataTable)
                {
                    return;
                }

                foreach (DataColumn col in def_GM_dataTable.Columns)
                {
                    foreach (DataRow row in def_GM_dataTable.Rows)
                    {
                        row[col.ColumnName] = RFCommon.AnsiToUnicodeConverters.ConvertFromAnsiToArmUnicode(row[col.ColumnName].ToString());
                    }
                }
            });
            // This runs back on the UI thread after the await, so the progress bar can be reset
            // directly.
            ConvertToUnicodeArm_Click_pb.IsIndeterminate = false;
        }

    }
    #endregion ARRAY_RECOVERY_CONVERTOR
}
