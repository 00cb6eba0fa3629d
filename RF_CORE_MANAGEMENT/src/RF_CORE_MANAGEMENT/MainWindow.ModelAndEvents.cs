/*
 * Connects the main window to the shared model object RFCommon.GM.gm and to a network device
 * finder, and holds the window's helpers for the database check, the card drawer, toasts, key
 * mapping and row details. InitializeModel creates the model, makes it the window's DataContext
 * and subscribes the handlers here to its events, so those handlers only fire after it has run.
 * Model events then come back as requests to put cards into or take them out of DRAWER_GRID, to
 * refresh bound lists, trees and filters, or to show a toast. Finder results are added to the
 * model's device list; the search and connect buttons share the m_start flag and build connection
 * addresses from the selected device.
 */
using CSLibrary.Net;
using CS203_CALLBACK_API_DEMO;

using Microsoft.Win32;

using RFCommon;

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using ToastNotifications;
using ToastNotifications.Lifetime;
using ToastNotifications.Messages;
using ToastNotifications.Position;

using TetrFramework;

using RF_CORE_MANAGEMENT.UI;


using Zen.Barcode;

namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Wraps a name as a bracketed SQL Server identifier, doubling each closing bracket inside
        /// it, e.g. "a]b" gives "[a]]b]"; null gives "[]".
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Reachability test of the database host followed by one real query. The ping is tried up
        /// to three times with waits of one and then two seconds, so a down host blocks the calling
        /// thread for three seconds plus the ping times.
        /// </summary>
        private bool CheckConnection()
        {
            // Nullable because PingHost returns bool?; a null answer is not equal to false, so it
            // skips the retries and still fails the final check.
            bool? connected = false;
            try
            {
                connected = RFCommon.Actions.PingHost();

                if (connected == false)
                {
                    Thread.Sleep(1000);
                    connected = RFCommon.Actions.PingHost();
                }
                if (connected == false)
                {
                    Thread.Sleep(2000);
                    connected = RFCommon.Actions.PingHost();
                }
            }
            catch
            {
                connected = false;
            }


            var res = (table: (DataTable)null, ex: (Exception)null);

            // The query proves the configured database exists and its Phrases table can be read,
            // which a ping alone cannot show.
            if (connected == true)
            {
                res = RFCommon.Actions.PopulateSELECTWithException($"SELECT TOP 1  * FROM {QuoteName(RFCommon.GM.DBSettings.DB)}.[dbo].[Phrases]");
            }

            // With no ping answered no query runs, so the check fails.
            return connected == true && res.ex == null;
        }


        /// <summary>
        /// Fills the version labels, focuses the login user box and selects the menu language that
        /// matches the saved setting by culture name; no match leaves nothing selected.
        /// </summary>
        private void InitializeLanguage()
        {
            VERSION_PLACE.Text = this.getRunningVersion().ToString();
            ABOUT_VERSION.Text = VERSION_PLACE.Text;

            LOG_User.Focus();
            MENU_APP_LANGUAGES.ItemsSource = App.Languages;
            MENU_APP_LANGUAGES.SelectedItem = App.Languages.FirstOrDefault(l => l.Name == RFCommon.Properties.Settings.Default.Lng);
            App.LanguageChangedEvent += LanguageChangedInMain;
        }


        /// <summary>
        /// Builds the model and wires it up; everything after the model is created relies on
        /// RFCommon.GM.gm being set, so the creation must stay first.
        /// </summary>
        private async void InitializeModel()
        {

            RFCommon.GM.gm = new RFCommon.GM();

            // Bindings in the window's XAML resolve against this model from here on.
            this.DataContext = RFCommon.GM.gm;

            RFCommon.GM.gm.RefreshComboboxes += Gm_RefreshComboboxes;
            RFCommon.GM.gm.NotifyItemsControls += Gm_NotifyItemsControls;
            RFCommon.GM.gm.NeedFilterEvent += Gm_NeedFilterEvent;
            RFCommon.GM.gm.RefreshTrees += Gm_RefreshTreesEvent;
            RFCommon.GM.gm.OnPlaceAControlIntoDrawerEvent += Gm_OnPlaceAControlIntoDrawerEvent;
            RFCommon.GM.gm.OnRemoveAControlFromDrawerEvent += Gm_OnRemoveAControlFromDrawerEvent;
            RFCommon.GM.gm.OnPlaceAControlIntoDrawerAbstractEvent += Gm_OnPlaceAControlIntoDrawerAbstractEvent;
            this.netfinder.OnSearchCompleted += Netfinder_OnSearchCompleted;
            this.netfinder.OnAssignCompleted += Netfinder_OnAssignCompleted;
            this.netfinder.OnUpdateCompleted += Netfinder_OnUpdateCompleted;
            this.netfinder.OnUpdatePercent += Netfinder_OnUpdatePercent;
            RFCommon.GM.gm.OnToastEvent += Gm_OnToastEvent;

            Dbversion.Text = $"{RFCommon.GM.DB_MIN_VERSION:000}";

            // Shown from the start so the scanner command barcodes are ready when their tab opens.
            DrawBarCodesForR12();

            // Result blocks until the staff list arrives; any failure is swallowed and leaves
            // StaffCollection as the new model left it.
            try
            {
                GM.gm.StaffCollection = RFCommon.Fetcher.GetStaffList().Result;
            }
            catch
            {

            }


            MENU_APP_LANGUAGES.SelectedItem = System.Globalization.CultureInfo.GetCultureInfo(RFCommon.Properties.Settings.Default.Lng).TwoLetterISOLanguageName;
            RFCommon.GM.gm.OnOpenOneObjectEvent += Gm_OnOpenOneObjectEvent;



            // The three integration objects are created here, and both message-producing ones
            // share the single say handler below.
            RFCommon.GM.gm.__GMIntegrations.ArmSoftIntegration = new RFCommon.ApiConnectors.ArmSoftIntegration();
            RFCommon.GM.gm.__GMIntegrations.ArmSoftIntegrationApi = new RFCommon.ApiConnectors.ArmSoftIntegrationApi(RF_CORE_MANAGEMENT.Properties.Resources.as_server);
            RFCommon.GM.gm.__GMIntegrations.ExcelSimpleIntegration = new RFCommon.ApiConnectors.ExcelSimpleIntegration();
            // Progress messages of the integrations go to the message box of the import tab.
            EventHandler<RFCommon.ApiConnectors.SayEventArgs> say = (s, a) => RFCommon.GM.gm.__GMIntegrations.__Integration_messages += a.Callout + "\r\n";
            RFCommon.GM.gm.__GMIntegrations.ArmSoftIntegration.SayEvent += say;
            RFCommon.GM.gm.__GMIntegrations.ExcelSimpleIntegration.SayEvent += say;
        }

        /// <summary>
        /// Only the key "CardPhrases" opens a card; any other string is ignored.
        /// </summary>
        private void Gm_OnPlaceAControlIntoDrawerAbstractEvent(object sender, string e)
        {
            if(e == "CardPhrases")
            {
                PlaceXControlExclusive(new RF_CORE_MANAGEMENT.UI.CardPhrases());
            }
        }

        /// <summary>
        /// Runs in master to let the saved user create databases and to hand that user ownership of
        /// three databases derived from one base name, e.g. a base "RF" gives RF, RF_IM and
        /// RF_LOGS. Every name passes through QuoteName before being joined into the batch.
        /// </summary>
        private void AddPermissionsToAllDatabases()
        {
            var dbsname = GM._DB_;
            var u = RFCommon.Properties.Settings.Default.User; 
            if (!RFCommon.Actions.PopulateNonQuery(@"-- step 3 (then authorized the user for that specific database , you have to use the  master by doing use master as below)
            USE master;
            GRANT CREATE ANY DATABASE TO " + QuoteName(u) + @";
            ALTER AUTHORIZATION ON DATABASE::" + QuoteName(dbsname) + @" TO " + QuoteName(u) + @";
            ALTER AUTHORIZATION ON DATABASE::" +
            QuoteName(dbsname + "_IM") + @" TO " + QuoteName(u) + @";
            ALTER AUTHORIZATION ON DATABASE::" +
            QuoteName(dbsname + "_LOGS") + @" TO " + QuoteName(u) + @";")
                )
            {
                // A failed batch only raises an orange toast; nothing is retried or rolled back.
                GM.gm.OnToast(new RFAlert()
                {
                    Message = "Login grant failed for extra 2 DB - logs and images",
                    Color = ColorEnum.Orange,
                });
            }
        }


        private void Gm_OnRemoveAControlFromDrawerEvent(object sender, object e)
        {
            DRAWER_GRID.Children.Remove(e as UserControl);
        }

        private void Gm_OnPlaceAControlIntoDrawerEvent(object sender, object e)
        {
            PlaceXControlExclusive(e as UserControl);
        }

       
        /// <summary>
        /// Only senders of type TetrUltraGrid open a new campaign card in the drawer; other senders
        /// do nothing.
        /// </summary>
        public void GLOBAL_FORM_FILL(object sender, EventArgs e)
        {
            if(sender is TetrUltraGrid)
            {
                GM.gm.OnPlaceAControlIntoDrawer(new RF_CORE_MANAGEMENT.UI.CardCampaign());
            }
        }

        /// <summary>
        /// Keeps at most one card of each exact runtime type in the drawer; a new card replaces an
        /// older one of the same type and is added last, so it draws above the rest.
        /// </summary>
        public void PlaceXControlExclusive(object control)
        {
            if (DRAWER_GRID.Children.Count > 0)
            {
                // ToList takes a snapshot so removing from Children does not disturb the
                // enumeration; the comparison is by exact type, so a subclass card is not removed.
                foreach (var container in DRAWER_GRID.Children.OfType<FrameworkElement>().ToList().Where(o => o.GetType() == control.GetType()))
                    DRAWER_GRID.Children.Remove(container);
            }
            // A card sets no background of its own: without one it would show the card below it, and
            // a click on its empty parts would reach Window_MouseDown and clear the card's current item.
            if (control is Control card && card.Background == null)
                card.Background = SystemColors.WindowBrush;
            DRAWER_GRID.Children.Add(control as FrameworkElement);
        }



        /// <summary>
        /// Reads the process's private memory in MiB, e.g. 1,572,864,000 bytes / 1,048,576 = 1500,
        /// which is above 1000 and turns the label red.
        /// </summary>
        private void X_MEMORY_COUNTER_MouseLeave(object sender, MouseEventArgs e)
        {
            var process = Process.GetCurrentProcess();
            if (GM.gm != null)
            {
                GM.gm.__MEMORY_USED = process.PrivateMemorySize64 / (1024 * (long)1024);

                if (GM.gm.__MEMORY_USED > 1000)
                {
                    LBL_RAM.Foreground = new SolidColorBrush(Colors.Red);
                }
                else
                {
                    LBL_RAM.Foreground = new SolidColorBrush(Colors.Cyan);
                }
            }
        }

        private void STATUS_DATABASE_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var label = (Label)sender;
            if (label.Name == "CONN_LABEL")
            {
            }
            else
            if (label.Name == "LBL_DB_NAME")
            {
            }
        }



        /// <summary>
        /// The object is stored on the model before the card is created and placed, so it is
        /// already set when OneObjectUI is built.
        /// </summary>
        private void Gm_OnOpenOneObjectEvent(object sender, object e)
        {
            GM.gm.__CURRENT_INDIVIDUAL_OBJECT = e as RFCommon.IndividualObject;

            GM.gm.OnPlaceAControlIntoDrawer(new OneObjectUI());
        }

        /// <summary>
        /// Shows an RFAlert as a toast, running on the UI thread because the notifier must be used
        /// there; Invoke waits until the toast call has run.
        /// </summary>
        private void Gm_OnToastEvent(object sender, object e)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() => 
                        {
                    var mesLevel = e as RFAlert;

                    // A resource key takes precedence over the plain message; a key that is not
                    // found, or does not name a string, gives a null text.
                    var message = string.IsNullOrEmpty(mesLevel.MessageResource) ? mesLevel.Message : TryFindResource(mesLevel.MessageResource) as string;

                    // Many colour members collapse to four toast kinds; Blue, None and every
                    // unlisted member show as information.
                    switch (mesLevel.Color)
                    {
                        // The framework keeps every spelling and synonym of a colour as its own member, so each kind lists them.
                        case ColorEnum.Green: case ColorEnum.green: case ColorEnum.LimeGreen: case ColorEnum.Lime: case ColorEnum.Success: case ColorEnum.Ok: case ColorEnum.Done: case ColorEnum.Saved: case ColorEnum.Positive: notifier.ShowSuccess(message); break;
                        case ColorEnum.Red: case ColorEnum.red: case ColorEnum.RED: case ColorEnum.Danger: case ColorEnum.Error: case ColorEnum.error: case ColorEnum.Negative: notifier.ShowError(message); break;
                        case ColorEnum.Blue: notifier.ShowInformation(message); break;
                        case ColorEnum.Orange: case ColorEnum.OrangeRed: case ColorEnum.Yellow: case ColorEnum.yellow: case ColorEnum.Warning: case ColorEnum.warning: case ColorEnum.Alert: notifier.ShowWarning(message); break;
                        case ColorEnum.None: notifier.ShowInformation(message); break;
                        default: notifier.ShowInformation(message); break;
                    }
                }));
            }
            catch
            {
            }

            
        }


        /// <summary>
        /// The argument selects which combo box re-reads its items: "ZONES" or "RESP"; any other
        /// value refreshes nothing.
        /// </summary>
        private void Gm_RefreshComboboxes(object sender, ArgumentedEventArgs e)
        {
            if (e.Argument?.ToString() == "ZONES")
            {
                this.CBX_ASSIGN_ZONES.Items.Refresh();
                this.CBX_ASSIGN_ZONES.InvalidateVisual();
            }
            if (e.Argument?.ToString() == "RESP")
            {
                this.CBX_ASSIGN_RESP.Items.Refresh();
            }

        }

        /// <summary>
        /// Applies the model's shared filter to the default view of the tagged-objects grid;
        /// assigning Filter makes the view re-evaluate every item at once. With no ItemsSource the
        /// view is null and nothing happens.
        /// </summary>
        private void Gm_NeedFilterEvent(object sender, EventArgs e)
        {
            var collectionView = CollectionViewSource.GetDefaultView(this.DG_OBJECTS_TAGGED_LABELING.ItemsSource);
            if (collectionView != null)
            {
                collectionView.Filter = w => RFCommon.GM.GetFilterPredicate(w);
            }
        }

        private void Gm_RefreshTreesEvent(object sender, EventArgs e)
        {
            // The tree sources are computed from the flat zone and position lists, so the bound
            // trees re-read them by name after a card saved or deleted an entry.
            RFCommon.GM.gm.RaisePropertyChanged(nameof(RFCommon.GM.gm.__ZONES_4_TREE));
            RFCommon.GM.gm.RaisePropertyChanged(nameof(RFCommon.GM.gm.__POSITIONS_UPPER));
        }

        /// <summary>
        /// The string argument is not looked at: every call refreshes all four zone and
        /// responsibility item controls, on the UI thread.
        /// </summary>
        private void Gm_NotifyItemsControls(object sender, string e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.IC_ZONE_WISE.Items.Refresh();
                this.IC_ZONE_WISE_ICONS.Items.Refresh();
                this.IC_RESP_WISE.Items.Refresh();
                this.IC_RESP_WISE_ICONS.Items.Refresh();
            }));
        }



        /// <summary>
        /// Renders each command string as a 100 by 30 Code128 barcode with checksum and binds the
        /// list of images, each labelled with its text, to R12. Eleven command strings plus two
        /// numeric samples give thirteen images.
        /// </summary>
        private void DrawBarCodesForR12()
        {
            BarcodeDraw barcodeDraw = BarcodeDrawFactory.Code128WithChecksum;
            var commands = new List<string>();
            commands.Add("%%Restore");
            commands.Add("%%PowerOff");
            commands.Add("%%EZPair");
            commands.Add("%%Batt");
            commands.Add("%%Version");
            commands.Add("%%BZOpen1");
            commands.Add("%%BZClose1");
            commands.Add("%%EndCR");
            commands.Add("%%EndTab");
            commands.Add("%%EndCRLF");
            commands.Add("%%EndNone");

            commands.Add("123456789");
            commands.Add("1234567891231");

            R12.ItemsSource = commands.Select(m => new ImageWithName
            {
                ImageSource = barcodeDraw.Draw(m, 100, 30).Image_To_ByteArray().ByteArray_to_BitmapSource(),
                Name = m,
            }).ToList();
        }

        /// <summary>
        /// Persists the two-letter code of the culture selected in the menu as the saved language;
        /// with nothing selected the setting is left as it is.
        /// </summary>
        private void LanguageChangedInMain(object sender, EventArgs e)
        {
            var CULTURE = App.Language;

            if (MENU_APP_LANGUAGES.SelectedItem != null)
            {
                RFCommon.Properties.Settings.Default.Lng = (MENU_APP_LANGUAGES.SelectedItem as CultureInfo).TwoLetterISOLanguageName;
                RFCommon.Properties.Settings.Default.Save();
            }
        }

        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {


        }



        /// <summary>
        /// Finds the grid row that contains the clicked button and makes its object the search
        /// target; a row item that is not an IndividualObject changes nothing.
        /// </summary>
        private void SetObjectToSearchButton_Click(object sender, RoutedEventArgs e)
        {
            var item = TetrVisualHelper.FindParent<DataGridRow>((Button)sender).Item as RFCommon.IndividualObject;

            if (item != null)
            {
                RFCommon.GM.gm.__CURRENT_INDIVIDUAL_OBJECT_TO_SEARCH = item;
            }

        }



        /// <summary>
        /// Keeps the characters at indexes 0, n, 2n and so on, e.g. "abcdef" with n = 2 gives
        /// "ace". An empty string returns null, and n = 0 throws DivideByZeroException on any
        /// non-empty string.
        /// </summary>
        private static string EveryNthElement(string list, int n)
        {
            string result = null;
            for (int i = 0; i < list.Length; i++)
            {
                if (i % n == 0)
                    result += list[i];
            }
            return result;
        }

        /// <summary>
        /// Like the search button, but sets the object being edited instead.
        /// </summary>
        private void EditRowObjectButton_Click(object sender, RoutedEventArgs e)
        {
            var item = TetrVisualHelper.FindParent<DataGridRow>((Button)sender).Item as RFCommon.IndividualObject;

            if (item != null)
            {
                // Clearing first makes the assignment a change even when this row's object is
                // already current, so a setter that skips unchanged values still reacts when the
                // same row is edited again.
                RFCommon.GM.gm.__CURRENT_INDIVIDUAL_OBJECT = null;
                RFCommon.GM.gm.__CURRENT_INDIVIDUAL_OBJECT = item;
            }
        }


        private void Dr_Foo(object sender, EventArgs e)
        {


        }


        private void Atimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
        }



        /// <summary>
        /// True only when the whole string is one or more hex digits, e.g. "1A2f"; an empty string
        /// fails, a single trailing newline is still accepted because of \Z, and null throws from
        /// Regex.IsMatch.
        /// </summary>
        public bool OnlyHexInString(string test)
        {
            return Regex.IsMatch(test, @"\A\b[0-9a-fA-F]+\b\Z");
        }

        /// <summary>
        /// Maps a pressed key to the character it would type, using a fixed US layout regardless of
        /// the active keyboard layout.
        /// </summary>
        private char KeyToChar(Key key)
        {
            //Capture ALT, CTRL, etc
            if (Keyboard.IsKeyDown(Key.LeftAlt) ||
             Keyboard.IsKeyDown(Key.RightAlt) ||
             Keyboard.IsKeyDown(Key.LeftCtrl) ||
             Keyboard.IsKeyDown(Key.RightCtrl))
            { return '\0'; }

            // Letters are upper case when exactly one of Caps Lock and Shift is on, e.g. both on
            // gives lower case; digits and symbols follow Shift alone, and numeric keypad keys
            // ignore both.
            bool isCapsLockOn = Console.CapsLock;
            bool isShiftOn = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            bool isUpper = ((isCapsLockOn && !isShiftOn) || (!isCapsLockOn && isShiftOn));

            switch (key)
            {
                case Key.Return: return '\n';
                case Key.A: if (isUpper) { return 'A'; } else { return 'a'; }
                case Key.B: if (isUpper) { return 'B'; } else { return 'b'; }
                case Key.C: if (isUpper) { return 'C'; } else { return 'c'; }
                case Key.D: if (isUpper) { return 'D'; } else { return 'd'; }
                case Key.E: if (isUpper) { return 'E'; } else { return 'e'; }
                case Key.F: if (isUpper) { return 'F'; } else { return 'f'; }
                case Key.G: if (isUpper) { return 'G'; } else { return 'g'; }
                case Key.H: if (isUpper) { return 'H'; } else { return 'h'; }
                case Key.I: if (isUpper) { return 'I'; } else { return 'i'; }
                case Key.J: if (isUpper) { return 'J'; } else { return 'j'; }
                case Key.K: if (isUpper) { return 'K'; } else { return 'k'; }
                case Key.L: if (isUpper) { return 'L'; } else { return 'l'; }
                case Key.M: if (isUpper) { return 'M'; } else { return 'm'; }
                case Key.N: if (isUpper) { return 'N'; } else { return 'n'; }
                case Key.O: if (isUpper) { return 'O'; } else { return 'o'; }
                case Key.P: if (isUpper) { return 'P'; } else { return 'p'; }
                case Key.Q: if (isUpper) { return 'Q'; } else { return 'q'; }
                case Key.R: if (isUpper) { return 'R'; } else { return 'r'; }
                case Key.S: if (isUpper) { return 'S'; } else { return 's'; }
                case Key.T: if (isUpper) { return 'T'; } else { return 't'; }
                case Key.U: if (isUpper) { return 'U'; } else { return 'u'; }
                case Key.V: if (isUpper) { return 'V'; } else { return 'v'; }
                case Key.W: if (isUpper) { return 'W'; } else { return 'w'; }
                case Key.X: if (isUpper) { return 'X'; } else { return 'x'; }
                case Key.Y: if (isUpper) { return 'Y'; } else { return 'y'; }
                case Key.Z: if (isUpper) { return 'Z'; } else { return 'z'; }
                case Key.D0: if (isShiftOn) { return ')'; } else { return '0'; }
                case Key.D1: if (isShiftOn) { return '!'; } else { return '1'; }
                case Key.D2: if (isShiftOn) { return '@'; } else { return '2'; }
                case Key.D3: if (isShiftOn) { return '#'; } else { return '3'; }
                case Key.D4: if (isShiftOn) { return '$'; } else { return '4'; }
                case Key.D5: if (isShiftOn) { return '%'; } else { return '5'; }
                case Key.D6: if (isShiftOn) { return '^'; } else { return '6'; }
                case Key.D7: if (isShiftOn) { return '&'; } else { return '7'; }
                case Key.D8: if (isShiftOn) { return '*'; } else { return '8'; }
                case Key.D9: if (isShiftOn) { return '('; } else { return '9'; }
                case Key.OemPlus: if (isShiftOn) { return '+'; } else { return '='; }
                case Key.OemMinus: if (isShiftOn) { return '_'; } else { return '-'; }
                case Key.Oem2: if (isShiftOn) { return '?'; } else { return '/'; }
                case Key.OemComma: if (isShiftOn) { return '<'; } else { return ','; }
                case Key.OemPeriod: if (isShiftOn) { return '>'; } else { return '.'; }
                case Key.Oem4: if (isShiftOn) { return '{'; } else { return '['; }
                case Key.Oem7: if (isShiftOn) { return '"'; } else { return '\''; }
                case Key.Oem1: if (isShiftOn) { return ':'; } else { return ';'; }
                case Key.Oem3: if (isShiftOn) { return '~'; } else { return '`'; }
                case Key.Oem5: if (isShiftOn) { return '|'; } else { return '\\'; }
                case Key.Oem6: if (isShiftOn) { return '}'; } else { return ']'; }
                case Key.Tab: return '\t';
                case Key.Space: return ' ';
                case Key.NumPad0: return '0';
                case Key.NumPad1: return '1';
                case Key.NumPad2: return '2';
                case Key.NumPad3: return '3';
                case Key.NumPad4: return '4';
                case Key.NumPad5: return '5';
                case Key.NumPad6: return '6';
                case Key.NumPad7: return '7';
                case Key.NumPad8: return '8';
                case Key.NumPad9: return '9';
                case Key.Subtract: return '-';
                case Key.Add: return '+';
                case Key.Decimal: return '.';
                case Key.Divide: return '/';
                case Key.Multiply: return '*';
            }

            // Any key not listed maps to 'Ж', which callers can tell apart from every mapped
            // character.
            return 'Ж';
        }

        #region animated transform directive

        /// <summary>
        /// Toggles a row's details: open details shrink their first Grid's LayoutTransform.ScaleY
        /// from 1 to 0 over 0.4 seconds and then collapse, while collapsed details open at once.
        /// The grid needs a LayoutTransform that has a ScaleY, such as a ScaleTransform, for the
        /// property path to resolve.
        /// </summary>
        private void hoverRow(object sender, RoutedEventArgs e)
        {
            DataGridRow dgr = (DataGridRow)sender;
            if (dgr.DetailsVisibility == Visibility.Visible)
            {
                if (FindVisualChild<System.Windows.Controls.Primitives.DataGridDetailsPresenter>(dgr) is System.Windows.Controls.Primitives.DataGridDetailsPresenter dgdp)
                {
                    if (FindVisualChild<Grid>(dgdp) is Grid g)
                    {
                        Storyboard storyboard = new Storyboard();
                        // Stop drops the animated value once it ends, so the scale is back at its
                        // base value the next time the details open; the details are already
                        // collapsed by then.
                        storyboard.FillBehavior = FillBehavior.Stop;
                        DoubleAnimation animation = new DoubleAnimation();
                        animation.From = 1;
                        animation.To = 0;
                        animation.Duration = TimeSpan.FromSeconds(0.4);
                        Storyboard.SetTarget(animation, g);
                        Storyboard.SetTargetProperty(animation, new PropertyPath("LayoutTransform.ScaleY"));
                        storyboard.Children.Add(animation);
                        storyboard.Completed += delegate (object s, EventArgs ea) { dgr.DetailsVisibility = Visibility.Collapsed; };
                        storyboard.Begin();
                    }
                }
            }
            else
            {
                // Hidden details are neither opened nor closed.
                if (dgr.DetailsVisibility == Visibility.Collapsed)
                {
                    dgr.DetailsVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Depth-first search below obj, not including obj itself, that returns the first
        /// descendant of type T in visual-tree order, or null if there is none.
        /// </summary>
        private T FindVisualChild<T>(DependencyObject obj)
            where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }
                else
                {
                    T childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }
        #endregion


        #region INTERACTIONALLY WITH RFGUN
        private void Netfinder_OnUpdatePercent(object sender, UpdatePercentArgs e)
        {
            System.Diagnostics.Debugger.Break();
        }

        private void Netfinder_OnUpdateCompleted(object sender, UpdateResultArgs e)
        {
            System.Diagnostics.Debugger.Break();
        }

        private void Netfinder_OnAssignCompleted(object sender, ResultArgs e)
        {
            System.Diagnostics.Debugger.Break();
        }

        /// <summary>
        /// Each found device is wrapped in an RFReader and added to the model's device list through
        /// the application dispatcher, which runs the add on the UI thread where the bound list can
        /// be changed.
        /// </summary>
        private void Netfinder_OnSearchCompleted(object sender, DeviceFinderArgs e)
        {
            var f = e.Found;
            Application.Current.Dispatcher.Invoke(new Action(() => { GM.gm.__DEVICES.Add(new RFReader { DeviceInformation = f }); }));
        }

        private void LOGIN_CHECK_Click(object sender, RoutedEventArgs e)
        {
            CheckCred();
        }

        /// <summary>
        /// One button both starts and stops the search, with m_start recording which state it is
        /// in. A direct search sends to the typed address; otherwise the finder is called without
        /// an address.
        /// </summary>
        private void SearchDevicesButton_Click(object sender, RoutedEventArgs e)
        {
            IPAddress broadcastAddr = IPAddress.Broadcast;

            if (!m_start)
            {
                m_start = true;
                if (cbDirectSearch.IsChecked == true)
                {
                    // On a failed parse TryParse sets broadcastAddr to null, so the error branch
                    // has to return before the search is started.
                    bool bValidIP = IPAddress.TryParse(tbIpAddress.Text, out broadcastAddr);

                    if (string.IsNullOrEmpty(tbIpAddress.Text) || (bValidIP == false))
                    {
                        MessageBox.Show("Invalid ip address");
                        // Clearing the flag lets the next click start again instead of stopping.
                        m_start = false;
                        return;
                    }

                    this.netfinder.SearchDevice(broadcastAddr);
                }
                else
                {
                    this.netfinder.SearchDevice();
                }

                this.btn_start.Background = new SolidColorBrush(Colors.Red);
                this.btn_start.Content = "Stop";
            }
            else
            {
                m_start = false;
                this.netfinder.Stop();

                this.btn_start.Background = new SolidColorBrush(Colors.LimeGreen);
                this.btn_start.Content = "Search";
            }
        }

        /// <summary>
        /// Stops a running search first and refuses to go on while the finder is still busy, then
        /// derives connection strings from the device selected in the found-devices grid.
        /// </summary>
        private void btn_connect_Click(object sender, RoutedEventArgs e)
        {
            if (m_start)
            {
                m_start = false;
                this.netfinder.Stop();

                this.btn_start.Background = new SolidColorBrush(Colors.Blue);
                this.btn_start.Content = "Search";
            }

            if (this.netfinder.Operation != RecvOperation.Idle)
            {
                MessageBox.Show("Please stop searching device first.");
                return;
            }

            currDevice = (DG_FOUND_DEVICES.SelectedItem as RFReader)?.DeviceInformation;

            if (currDevice != null)
            {
                switch (currDevice.Mode)
                {
                    case Mode.TcpServer:
                        {
                            string localip = LocalIPAddress();
                            byte[] deviceip = currDevice.IPAddress.Address;
                            byte[] devicemac = currDevice.MACAddress.Address;
                            byte[] devicemask = currDevice.SubnetMask.Address;

                            // The warning only reports the trusted server; ConnectIP is set again
                            // from the device address further down.
                            if (currDevice.TrustedServerEnabled == true)
                            {
                                byte[] trustedip = currDevice.TrustedServer.Address;

                                ConnectIP = String.Format("{0}.{1}.{2}.{3}", trustedip[0], trustedip[1], trustedip[2], trustedip[3]);
                                MessageBox.Show(String.Format("WARNING : Trusted service enable, device only connect to {0}", ConnectIP));
                            }

                            if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                            var spl_localip = localip.Split(new Char[] { '.' });

                            if ((devicemask[0] != 255) ||
                                (devicemask[1] != 255) ||
                                (devicemask[2] != 255) ||
                                (devicemask[3] != 255))
                            {
                                byte[] localaddress = new byte[4];
                                byte[] deviceaddress = new byte[4];
                                var ni = LocalNetworkInfo();

                                if (ni == null)
                                {
                                    MessageBox.Show("Cannot get Network card information");
                                }
                                else
                                {
                                    for (int i = 0; i < 4; i++)
                                    {
                                        localaddress[i] = (byte)(ni.Address.GetAddressBytes()[i] & ni.IPv4Mask.GetAddressBytes()[i]);
                                    }

                                    for (int i = 0; i < 4; i++)
                                    {
                                        deviceaddress[i] = (byte)(deviceip[i] & devicemask[i]);
                                    }

                                    for (int i = 0; i < 4; i++)
                                    {
                                        if (localaddress[i] != deviceaddress[i])
                                        {
                                            break;
                                        }
                                    }
                                }
                            }

                            ConnectIP = String.Format("{0}.{1}.{2}.{3}", deviceip[0], deviceip[1], deviceip[2], deviceip[3]);
                            // Six MAC bytes as two-digit upper-case hex joined by colons, e.g.
                            // 00:1A:2B:3C:4D:5E.
                            MAC = String.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                                devicemac[0], devicemac[1], devicemac[2], devicemac[3], devicemac[4], devicemac[5]);
                            BroadcastIP = String.Format("{0:D}.{1:D}.{2:D}.{3:D}",
                                    deviceip[0] | (byte)~devicemask[0],
                                    deviceip[1] | (byte)~devicemask[1],
                                    deviceip[2] | (byte)~devicemask[2],
                                    deviceip[3] | (byte)~devicemask[3]);
                            ProgClass.Prog(ConnectIP, "", MAC, BroadcastIP, false);
                            if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                            break;
                        }

                    case Mode.TcpClient:
                    case Mode.UdpClient:

                        // In client modes the device name is used as the connect target and no MAC
                        // or broadcast address is derived.
                        ConnectIP = currDevice.DeviceName;
                        MAC = "";
                        BroadcastIP = "";
                        if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                        // In the finder's own dialog this closed the dialog; here `this` is the main window, so it would end the program.
                        // this.Close();

                        break;
                }
            }
        }

        private void ConnectResult(AssignResult e)
        {
            if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

            // Called from the reader's thread, it runs itself once more on the UI thread.
            if (!this.Dispatcher.CheckAccess())
                this.Dispatcher.Invoke(new ConnectResultDeleg(ConnectResult), e);
        }

        /// <summary>
        /// Returns the first IPv4 address in the host's DNS entry, in the order the resolver lists
        /// them, or an empty string if there is none.
        /// </summary>
        public string LocalIPAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            string localIP = "";

            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily.ToString() == "InterNetwork")
                {
                    localIP = ip.ToString();
                    break;
                }
            }

            return localIP;
        }

        /// <summary>
        /// Returns the first IPv4 unicast address that has a mask, searching interfaces in the
        /// order the system lists them, or null. No interface is skipped for its type or status.
        /// </summary>
        public UnicastIPAddressInformation LocalNetworkInfo()
        {
            foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                var properties = ni.GetIPProperties();

                foreach (var ip in properties.UnicastAddresses)
                {
                    if ((ip.Address.AddressFamily == AddressFamily.InterNetwork) &&
                         (ip.IPv4Mask != null))
                    {
                        return ip;
                    }
                }
            }

            return null;
        }
        #endregion
    }
}
