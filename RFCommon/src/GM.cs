using RFCommon.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using TetrFramework;

namespace RFCommon
{
    /// <summary>
    /// The application-wide model: one instance (gm) shared by every window and card, and the
    /// MainWindow's DataContext. The static part holds the database name, the connection settings
    /// and the language. This file has the static members, the events and the methods; GM.Data.cs
    /// has the instance data.
    /// </summary>
    public partial class GM : BaseViewModel
    {
        #region Static

        public static GM gm { get; set; }

        /// <summary>Main database name (the one held by DBSettings); the image and log databases are _DB_ + "_IM" and _DB_ + "_LOGS".</summary>
        public static string _DB_ { get => DBSettings.DB; set => DBSettings.DB = value; }

        /// <summary>Schema versions this build expects; above 51 the images live in the _IM database.</summary>
        public const int DB_MIN_VERSION = 52;
        public const int DB_IM_MIN_VERSION = 1;
        public const int DB_LOGS_MIN_VERSION = 1;

        /// <summary>Table name of the currencies (read through nameof only).</summary>
        public const string axCurrencies = nameof(axCurrencies);

        /// <summary>The one connection holder: TetrServerActions.sqlsett, built from the settings when nothing set it yet.</summary>
        public static SqlConnectionSettings DBSettings
        {
            get => TetrServerActions.sqlsett ??= NewDBSettings(Settings.Default.UseRemoteDB);
            set => TetrServerActions.sqlsett = value;
        }

        /// <summary>The remote server when useRemote is set, the LocalDB host otherwise (as MainWindow builds it at start).</summary>
        static SqlConnectionSettings NewDBSettings(bool useRemote) => new SqlConnectionSettings(useRemote)
        {
            DB = Settings.Default.DB,
            Server = useRemote ? Settings.Default.Server : Settings.Default.LocalDBHost,
            Pq = Settings.Default.Pq,
            User = Settings.Default.User,
            UseWindowsIntegratedSecurity = Settings.Default.UseWindowsIntegratedSecurity
        };

        /// <summary>Connection log of Actions (appended).</summary>
        public static string Log { get; set; } = "";

        /// <summary>Language code without brackets ("EN", "RU", "AM"); Armenian is "AM", as Xlate maps it.</summary>
        public static string Lang { get; set; } = (Settings.Default.Lng ?? "en").ToUpper().Replace("HY", "AM");

        /// <summary>The languages of the application; LangCodeXX without brackets.</summary>
        public static List<XMLLangString> AppLanguagesCollection { get; } = new List<XMLLangString>
        {
            new XMLLangString { LangCodeXX = "EN", LangNative = "English" },
            new XMLLangString { LangCodeXX = "RU", LangNative = "Русский" },
            new XMLLangString { LangCodeXX = "AM", LangNative = "Հայերեն" },
        };

        /// <summary>Row counter of the filtered object list (MainWindow numbers the visible rows).</summary>
        public static int currentSimpleIndex;

        public static T FindParent<T>(DependencyObject child) where T : DependencyObject => TetrVisualHelper.FindParent<T>(child);

        /// <summary>True when a connection with these settings opens.</summary>
        public static bool CheckCurrentConnection(SqlConnectionSettings settings)
        {
            try { using (var conn = new SqlConnection(settings.ConnString)) { conn.Open(); return true; } }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Filter of the object list: the chosen zone (with its children in All_Zone_Children_ID),
        /// the chosen responsible and the search text (matched in the object's text: tags,
        /// inventory number, serial, name, zone, responsible, comment).
        /// </summary>
        public static bool GetFilterPredicate(object item)
        {
            if (!(item is IndividualObject o) || gm == null) return true;
            var zones = gm.All_Zone_Children_ID?.Count > 0 ? gm.All_Zone_Children_ID : new ObservableCollection<int> { gm.ProcessIDZone };
            if (gm.ProcessIDZone > 0 && !zones.Contains(o.IDZone ?? 0)) return false;
            if (gm.ProcessIDResponsible > 0 && o.IDResponsible != gm.ProcessIDResponsible) return false;
            return string.IsNullOrWhiteSpace(gm.search_in_objects) || o.ToString().ToLower().Contains(gm.search_in_objects.ToLower());
        }

        /// <summary>Objects carrying one of the searched codes (search_in_objects_dictionary, upper case).</summary>
        public static bool GetFilterPredicateInEPCArray(object item) =>
            item is IndividualObject o && gm?.search_in_objects_dictionary != null && o.TagsBox.Any(t => t.tagid != null && gm.search_in_objects_dictionary.Contains(t.tagid.ToUpper()));

        /// <summary>Objects carrying the one searched code.</summary>
        public static bool GetFilterPredicateOneEPC(object item) =>
            item is IndividualObject o && o.TagsBox.Any(t => string.Equals(t.tagid, gm?.search_in_objects_one_epc, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The character a key types (US layout, Shift and Caps Lock honoured); '\0' while Alt or
        /// Ctrl is down, 'Ж' for a key that types nothing.
        /// </summary>
        public static char KeyToChar(Key key)
        {
            if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt) || Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) return '\0';
            bool shift = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            if (key >= Key.A && key <= Key.Z) { char c = (char)('a' + (key - Key.A)); return Console.CapsLock != shift ? char.ToUpper(c) : c; }
            if (key >= Key.D0 && key <= Key.D9) return shift ? ")!@#$%^&*("[key - Key.D0] : (char)('0' + (key - Key.D0));
            if (key >= Key.NumPad0 && key <= Key.NumPad9) return (char)('0' + (key - Key.NumPad0));
            switch (key)
            {
                case Key.Return: return '\n';
                case Key.Tab: return '\t';
                case Key.Space: return ' ';
                case Key.OemPlus: return shift ? '+' : '=';
                case Key.OemMinus: return shift ? '_' : '-';
                case Key.Oem2: return shift ? '?' : '/';
                case Key.OemComma: return shift ? '<' : ',';
                case Key.OemPeriod: return shift ? '>' : '.';
                case Key.Oem4: return shift ? '{' : '[';
                case Key.Oem6: return shift ? '}' : ']';
                case Key.Oem7: return shift ? '"' : '\'';
                case Key.Oem1: return shift ? ':' : ';';
                case Key.Oem3: return shift ? '~' : '`';
                case Key.Oem5: return shift ? '|' : '\\';
                case Key.Subtract: return '-';
                case Key.Add: return '+';
                case Key.Decimal: return '.';
                case Key.Divide: return '/';
                case Key.Multiply: return '*';
            }
            return 'Ж';
        }

        /// <summary>
        /// Handles a keyboard-wedge burst once typing paused: stops the timer, empties
        /// __SCANNED_JUST_NOW_B and adds one temporary tag per scanned line to the target (an
        /// IndividualObject, MobileEquipment or Zone). A 24- or 28-digit hex code is an EPC, any
        /// other code a barcode. Runs on the timer's thread; the adds run on the UI thread, as the
        /// target may be built on a worker, where its list's binding lock is not seen by the UI.
        /// </summary>
        public static void ProcessTagInput(object target, string scanned, string mode, System.Timers.Timer timer)
        {
            timer?.Stop();
            if (gm != null) gm.__SCANNED_JUST_NOW_B = "";
            foreach (var code in (scanned ?? "").Split(new[] { '\r', '\n', '\t', '\0' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).Where(c => c.Length > 0))
            {
                ITag tag = (code.Length == 24 || code.Length == 28) && Regex.IsMatch(code, "^[0-9a-fA-F]+$") ? new EPCTag { tagid = code.ToUpper() } : (ITag)new BarcodeTag { tagid = code };
                switch (target)
                {
                    case IndividualObject io: OnUI(() => io.AddTempTag(tag)); break;
                    case MobileEquipment me: OnUI(() => me.AddTempTag(tag)); break;
                    case Zone z: OnUI(() => z.AddTempTag(tag)); break;
                }
            }
        }

        #endregion

        #region Events

        public event EventHandler<ArgumentedEventArgs> RefreshComboboxes;
        public event EventHandler<string> NotifyItemsControls;
        public event EventHandler NeedFilterEvent;
        public event EventHandler RefreshTrees;
        public event EventHandler<object> OnPlaceAControlIntoDrawerEvent;
        public event EventHandler<object> OnRemoveAControlFromDrawerEvent;
        public event EventHandler<string> OnPlaceAControlIntoDrawerAbstractEvent;
        public event EventHandler<object> OnToastEvent;
        public event EventHandler<object> OnOpenOneObjectEvent;
        public event EventHandler RunCamera;
        public event EventHandler CloseCamera;
        public event EventHandler ItemsControlAccessibleZonesReloadevent;

        /// <summary>Shows a toast; callable from any thread (the handler marshals).</summary>
        public void OnToast(RFAlert alert) => OnToastEvent?.Invoke(this, alert);
        public void OnPlaceAControlIntoDrawer(object control) => OnPlaceAControlIntoDrawerEvent?.Invoke(this, control);
        public void OnRemoveAControlFromDrawer(object control) => OnRemoveAControlFromDrawerEvent?.Invoke(this, control);
        /// <summary>Asks the window to open a card by name (e.g. "CardPhrases").</summary>
        public void OnPlaceAControlIntoDrawerAbstract(string cardName) => OnPlaceAControlIntoDrawerAbstractEvent?.Invoke(this, cardName);
        public void OnRefreshRefreshTrees() => RefreshTrees?.Invoke(this, EventArgs.Empty);
        public void RaiseRunCamera() => RunCamera?.Invoke(this, EventArgs.Empty);
        /// <summary>The webcam session stopped: the status bar and the open cards switch their camera buttons off.</summary>
        public void RaiseCloseCamera() => CloseCamera?.Invoke(this, EventArgs.Empty);
        public void RaiseItemsControlAccessibleZonesReload() => ItemsControlAccessibleZonesReloadevent?.Invoke(this, EventArgs.Empty);

        /// <summary>The object list changed: the window re-applies its filter and refreshes the zone/responsible tiles.</summary>
        public void RaiseFilterChanged() => OnUI(() =>
        {
            // Fetcher raises this from the import workers too; the window's handlers touch its grids.
            NeedFilterEvent?.Invoke(this, EventArgs.Empty);
            NotifyItemsControls?.Invoke(this, nameof(__OBJECTS_INDIVIDUAL));
        });

        #endregion

        #region Methods

        /// <summary>Rebuilds the connection for UseRemote (remote server or LocalDB host), keeping the one holder.</summary>
        public void RefreshDBSettings() => DBSettings = NewDBSettings(UseRemote);

        /// <summary>Announces the lists whose counts the window shows.</summary>
        public void Refresh_INV_Counters_All()
        {
            foreach (var name in new[] { nameof(__OBJECTS_INDIVIDUAL), nameof(__OBJECTS_INDIVIDUAL_NOT_IN_PLACE), nameof(__OBJECTS_INDIVIDUAL_DELETED), nameof(__OBJECTS_INDIVIDUAL_FOUND_JUST_NOW), nameof(__OBJECT_FAMILIES), nameof(__CATEGORIES) })
                RaisePropertyChanged(name);
        }

        public void Refresh__BACKUP_LIST() => __BACKUP_LIST = Actions.GetAvailableBackups();

        /// <summary>Translated title of an entity class by its ClassType number (the class's DisplayClassAs).</summary>
        public string GetClassTranslation(int classType)
        {
            var key = typeof(GM).Assembly.GetType("RFCommon." + (ClassType)classType)?.GetCustomAttributes(typeof(DisplayClassAsAttribute), false).OfType<DisplayClassAsAttribute>().FirstOrDefault()?.Translation;
            return key == null ? null : Application.Current?.TryFindResource(key) as string ?? key;
        }

        public void Set_CONN_LAN_STATUS(string text, string colourName, bool ok) { CONN_LAN_STATUS_TEXT = text; CONN_LAN_STATUS_COLOR = colourName; CONN_LAN_IS_OK = ok; }
        public void Set_CONN_STATUS(string text, string colourName, bool ok) { CONN_STATUS_TEXT = text; CONN_STATUS_COLOR = colourName; CONN_IS_OK = ok; }

        /// <summary>Camera frame size for a quality name such as "720p" (16:9).</summary>
        public void ChangeResolutionBasedOnQuality(string quality)
        {
            CameraResolutionHeight = int.TryParse(quality?.TrimEnd('p', 'P'), out var h) ? h : 720;
            CameraResolutionWidth = CameraResolutionHeight * 16 / 9;
        }

        /// <summary>All descendants of a position, itself included.</summary>
        public void Filter_All_Children(Positions position, ObservableCollection<int> ids)
        {
            if (position == null) return;
            ids.Add(position.ID);
            foreach (var child in position.Children) Filter_All_Children(child, ids);
        }

        /// <summary>A zone and all its descendants.</summary>
        public void Filter_All_Children_Of_Zone(Zone zone, ObservableCollection<Zone> flat)
        {
            if (zone == null) return;
            flat.Add(zone);
            foreach (var child in zone.Children) Filter_All_Children_Of_Zone(child, flat);
        }

        /// <summary>Runs on the UI thread when there is one (the lists are bound), else here.</summary>
        static void OnUI(Action action)
        {
            var d = Application.Current?.Dispatcher;
            if (d == null || d.CheckAccess()) action(); else d.Invoke(action);
        }

        /// <summary>Adds a new zone (callable from a worker thread); it is visible to lookups when this returns.</summary>
        public void AddZone(Zone zone) => OnUI(() => { (__ZONES ??= new ObservableCollection<Zone>()).Add(zone); RefreshComboboxes?.Invoke(this, new ArgumentedEventArgs { Argument = "ZONES" }); });
        public void AddResponsibles(Responsible responsible) => OnUI(() => { __RESPONSIBLES.Add(responsible); RefreshComboboxes?.Invoke(this, new ArgumentedEventArgs { Argument = "RESP" }); });
        public void AddCategory(ObjectFamily category) => OnUI(() => (__CATEGORIES ??= new ObservableCollection<ObjectFamily>()).Add(category));
        public void AddObject(ObjectFamily objectFamily) => OnUI(() => (__OBJECT_FAMILIES ??= new ObservableCollection<ObjectFamily>()).Add(objectFamily));

        /// <summary>One reader report (reader thread).</summary>
        public void AddFastReadEPCsBuffer(ITag tag) { lock (fastReadLock) FastReadEPCsBuffer.Add(tag); }
        public void SimQueueEnque(string tagid) => SimQueue.Enqueue(tagid);
        public void SimQueueAggregatedEnque(HashSet<ITag> tags) => SimQueueAggregated.Enqueue(tags);

        #endregion
    }
}
