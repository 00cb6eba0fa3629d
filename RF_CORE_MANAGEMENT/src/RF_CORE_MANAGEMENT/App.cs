/*
 * WPF application class that reports unhandled exceptions in message boxes, keeps the list of
 * supported cultures, and swaps the language resource dictionary when the UI culture changes. It
 * also handles events from shared templates: row headers, row clicks that open a detail view, and
 * a debounced search filter for combo boxes. The search handlers share the fields _searchstr,
 * currcombobox and searchprogressbar. TextChanged and the popup handlers set these fields, and
 * OnUserFinish and filter read them. A one-shot timer runs OnUserFinish once typing pauses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Deployment.Application;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Policy;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using RF_CORE_MANAGEMENT;

using RFCommon;

using TetrFramework;

using Xceed.Wpf.AvalonDock.Controls;

using Timer = System.Timers.Timer;

namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            // The handler is subscribed first, so exceptions thrown during the rest of startup are
            // also reported.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            // m_Languages is static, so it is cleared to stop the three cultures piling up if this
            // constructor runs again.
            m_Languages.Clear();
            m_Languages.Add(new CultureInfo("en"));
            m_Languages.Add(new CultureInfo("ru"));
            m_Languages.Add(new CultureInfo("hy"));

            // With AutoReset false the timer fires only once per Start. Elapsed is raised on a
            // thread-pool thread, which is why OnUserFinish goes through the Dispatcher.
            aTimer = new System.Timers.Timer(500);
            aTimer.Elapsed += OnUserFinish;
            aTimer.AutoReset = false;
        }

        public event EventHandler DataRowLoadingEvent;

        /// <summary>
        /// Shows up to three boxes: the exception itself, then its inner exception, then the
        /// inner's inner exception. The last two also show the database name, server and user from
        /// GM.
        /// </summary>
        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            var e = (Exception)args.ExceptionObject;
            var trace = new StackTrace();
            string stackTrace = e.StackTrace;
            // Long traces are cut to their first 999 characters followed by " ... ". A
            // 1500-character trace therefore shows 999 characters and the marker.
            if (stackTrace.Length > 1000)
            {
                stackTrace = stackTrace.Substring(0, 999) + " ... ";
            }

            MessageBox.Show(
                "GLB0001: " + e.Message
                + "\r\n Runtime terminating:" + args.IsTerminating.ToString()
                + "\r\n Stack: " + stackTrace);
            if (e.InnerException != null)
            {
                MessageBox.Show(
                    "GLB-INNER: "
                    + "\r\n" + GM._DB_
                    + " [" + GM.DBSettings.DB
                        + ":" + GM.DBSettings.Server
                        + ":" + GM.DBSettings.User
                        + "]"
                    + "\r\n" + e.InnerException.Message
                    + "\r\n Stack: " + e.InnerException.StackTrace);
            }
            if (e.InnerException?.InnerException != null)
            {
                MessageBox.Show(
                    "GLB-INNER: "
                    + "\r\n" + GM._DB_
                    + " [" + GM.DBSettings.DB
                        + ":" + GM.DBSettings.Server
                        + ":" + GM.DBSettings.User
                        + "]"
                    + "\r\n" + e.InnerException.InnerException.Message
                    + "\r\n Stack: " + e.InnerException.InnerException.StackTrace);
            }
        }

        /// <summary>
        /// Явное задание языка культуры.
        /// </summary>
        public static List<CultureInfo> Languages => m_Languages;

        private void DataGrid_LoadingRow(object? sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row's header reads "0".
            e.Row.Header = e.Row.GetIndex().ToString();
        }

        public static event EventHandler LanguageChangedEvent;

        public static CultureInfo Language
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                // CultureInfo does not overload ==, so this compares references. An equal culture
                // held in a different instance still goes through the reload and raises the event.
                if (value == Thread.CurrentThread.CurrentUICulture) return;
                //1. Меняем язык приложения:
                Thread.CurrentThread.CurrentUICulture = value;

                //2. Создаём ResourceDictionary для новой культуры
                var dict = new ResourceDictionary();
                // "ru" and "hy" load lang.ru.xaml and lang.hy.xaml. Any other name, including
                // "en", loads lang.xaml, whose format string has no placeholder, so value.Name is
                // ignored there.
                switch (value.Name)
                {
                    case "ru":
                        dict.Source = new Uri(String.Format("pack://application:,,,/Tetrframework;component/Resources/lang.{0}.xaml", value.Name),
                        UriKind.Absolute);
                        break;
                    case "hy":
                        dict.Source = new Uri(String.Format("pack://application:,,,/Tetrframework;component/Resources/lang.{0}.xaml", value.Name),
                            UriKind.Absolute);
                        break;

                    default:
                        dict.Source = new Uri(String.Format("pack://application:,,,/Tetrframework;component/Resources/lang.xaml", value.Name),
                        UriKind.Absolute);
                        break;
                }

                //3. Находим старую ResourceDictionary и удаляем его и добавляем новую ResourceDictionary
                ResourceDictionary? oldDict = new ResourceDictionary();
                try
                {
                    // The old language dictionary is the merged dictionary whose source contains
                    // "Resources/lang." (the pack URIs below and App.xaml's English entry). First
                    // throws when there is none, and the catch turns that into null.
                    oldDict = Application.Current.Resources.MergedDictionaries.Where(d => d.Source != null && d.Source.OriginalString.Contains("Resources/lang.")).First();
                }
                catch
                {
                    oldDict = null;
                }
                if (oldDict != null)
                {
                    // Inserting at the old index keeps the dictionary's place in merge order,
                    // which matters because later merged dictionaries win key lookups.
                    int ind = Application.Current.Resources.MergedDictionaries.IndexOf(oldDict);
                    Application.Current.Resources.MergedDictionaries.Remove(oldDict);
                    Application.Current.Resources.MergedDictionaries.Insert(ind, dict);
                }
                else
                {
                    Application.Current.Resources.MergedDictionaries.Add(dict);
                }

                //4. Вызываем евент для оповещения всех окон.
                LanguageChangedEvent?.Invoke(Application.Current, new EventArgs());
            }
        }

        public bool IsSearching { get; set; }

        /// <summary>
        /// Finds the ComboBox that owns the edited TextBox and the first ProgressBar under the
        /// TextBox's parent Grid. It then records the text, shows the busy state and restarts the
        /// countdown. Any exception is swallowed.
        /// </summary>
        private void SearchBoxADDCOMBO_TextChanged(object? sender, TextChangedEventArgs e)
        {
            try
            {
                textbox = sender as TextBox;
                currcombobox = Extentions.FindLogicalAncestor<ComboBox>(textbox);
                searchprogressbar = TetrVisualHelper.FindVisualChildren<ProgressBar>(TetrVisualHelper.FindParent<Grid>(textbox)).FirstOrDefault();

                if (textbox != null && textbox.Text != null)
                {
                    _searchstr = textbox.Text;
                    IsSearching = true;
                    if (searchprogressbar != null) { searchprogressbar.IsIndeterminate = true; };
                }

                // Stop followed by Start resets the 500 ms countdown, so filtering happens only
                // after 500 ms without a keystroke.
                aTimer.Stop();
                aTimer.Start();

            }
            catch
            {
            }
        }

        /// <summary>
        /// Called by the timer, and directly from the popup handlers with null arguments. Both
        /// paths run on the UI thread through Dispatcher.Invoke. A null _searchstr removes the
        /// filter, and any other value installs filter on the ComboBox's default collection view.
        /// </summary>
        private void OnUserFinish(Object source, ElapsedEventArgs e)
        {

            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    ICollectionView cv = CollectionViewSource.GetDefaultView(
                                        currcombobox?.ItemsSource);
                    if (_searchstr != null)
                    {
                        cv.Filter = new Predicate<object>(filter);
                    }
                    else
                    {
                        cv.Filter = null;
                    }

                    if (searchprogressbar != null) { searchprogressbar.IsIndeterminate = false; };
                    IsSearching = false;

                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// An item matches when any of its public string properties contains the search text,
        /// ignoring case. For example, "ab" matches an item whose Name is "LAB1". An empty search
        /// matches every item.
        /// </summary>
        private bool filter(object item)
        {

            if (_searchstr.Length < 1)
                return true;

            foreach (var prop in item.GetType().GetProperties().
                            Where(o => o.PropertyType == typeof(string)))
            {
                var val = prop.GetValue(item)?.ToString();
                if (val != null && val.IndexOf(_searchstr, StringComparison.OrdinalIgnoreCase) != -1)
                {
                    return true;
                }
            }

            return false;
        }

        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Checks the element itself first, then walks up the visual tree. Returns null once it
        /// reaches the root.
        /// </summary>
        private static T? FindVisualParent<T>(UIElement element) where T : UIElement
        {
            UIElement parent = element;
            while (parent != null)
            {
                if (parent is T correctlyTyped)
                {
                    return correctlyTyped;
                }

                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }

            return null;
        }
        private void DataGridRow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Rows outside a DataGrid are ignored.
            if (TetrVisualHelper.FindParent<DataGrid>((DataGridRow)sender) == null)
            {
                return;
            }

            // Only IndividualObject rows react. The object is flagged as opening, stored as
            // GM.gm's current individual object, and a new OneObjectUI is placed into the drawer.
            if ((sender as DataGridRow).Item is IndividualObject)
            {
                (((sender as DataGridRow).Item) as IndividualObject).IsOpeningOneObject = true;
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT = ((sender as DataGridRow).Item as IndividualObject);
                GM.gm.OnPlaceAControlIntoDrawer(new OneObjectUI());
            }
        }

        private void PleaseAddItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops the mouse-down from bubbling to parent elements.
            e.Handled = true;
        }

        private void PART_Popup_Closed(object sender, EventArgs e)
        {
            // On close the search property is blanked and the filter is cleared at once, without
            // waiting for the timer.
            FindVisualParent<ComboBox>(
                sender as System.Windows.Controls.Primitives.Popup)
                ?.SetValue(TetrComboBox.Biz_PopupSearchProperty, string.Empty);

            _searchstr = null;
            OnUserFinish(null, null);
        }

        private void PART_Popup_Opened(object sender, EventArgs e)
        {
            ComboBox? comboBox = FindVisualParent<ComboBox>(
                            sender as System.Windows.Controls.Primitives.Popup);
            // Opening resets the search the same way and makes this ComboBox current, so
            // OnUserFinish clears the filter on this box's items.
            comboBox.SetValue(TetrComboBox.Biz_PopupSearchProperty, string.Empty);
            _searchstr = null;
            currcombobox = comboBox;
            OnUserFinish(null, null);
        }

        /// <summary>
        /// null means no filter at all, while an empty string installs a filter that accepts every
        /// item.
        /// </summary>
        public string _searchstr;

        private TextBox? textbox;
        private ComboBox? currcombobox;
        private ProgressBar searchprogressbar;
        /// <summary>
        /// One-shot debounce timer shared by every templated search box.
        /// </summary>
        public System.Timers.Timer aTimer;

        /// <summary>
        /// Static backing list behind Languages, filled by the constructor.
        /// </summary>
        private static List<CultureInfo> m_Languages = new List<CultureInfo>();
    }
}
