/*
 * Hosts the borderless main window. On start it picks up the shared GM.gm model, fills in zones
 * and a default user, and joins the model's toast, open-object and drawer events, so controls and
 * alerts raised through GM appear here. When remote DB use is on, the model is loaded only if a
 * host ping succeeds within three tries. A BackgroundWorker then samples the process's private
 * memory and CPU share about once a second into GM.gm, and is restarted whenever its work ends.
 * The language combo box writes the chosen culture to App, GM.Lang and saved settings, which
 * supply the default on the next start.
 */
using MaterialDesignThemes.Wpf;
using RFCommon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TetrFramework;
using ToastNotifications;
using ToastNotifications.Lifetime;
using ToastNotifications.Messages;
using ToastNotifications.Position;



namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>

    public partial class MainWindowUX : Window
    {
        private Notifier notifier;
        #region PROCESSOR

        /// <summary>
        /// Previous CPU sample. default(DateTime) means no sample yet, so the monitor's first pass
        /// only records a baseline. These four fields are static, so all instances of this window
        /// share them.
        /// </summary>
        static DateTime lastTime;
        static TimeSpan lastTotalProcessorTime;
        static DateTime curTime;
        static TimeSpan curTotalProcessorTime;

        #endregion PROCESSOR

        public static bool __SQL__IS__OK;



        public MainWindowUX()
        {
            InitializeComponent();
            // The toast handler below shows every toast through this notifier, anchored to this window.
            notifier = new Notifier(cfg =>
            {
                cfg.PositionProvider = new WindowPositionProvider(this, Corner.BottomCenter, 40d, 300d);
                // Each toast lives three seconds, and at most five are on screen at once.
                cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(TimeSpan.FromSeconds(3d), MaximumNotificationCount.FromCount(5));
                cfg.Dispatcher = Application.Current.Dispatcher;
            });
            // Runs before the connection check, so the version text and language list are filled
            // even when the model is not loaded.
            InitializeLanguage();

            // Проверка подключения к серверу
            if (CheckConnection())
            {
                // When the check fails, InitializeModel is skipped, leaving this window with no
                // DataContext, no GM handlers and no monitor worker.
                InitializeModel();
            }
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MainWindowUX_MouseLeftButtonDown);
        }

        /// <summary>
        /// Returns true at once when the remote DB is not used. Otherwise it pings up to three
        /// times, sleeping 1 s and then 2 s between tries. It is called from the constructor on the
        /// UI thread, so the window waits up to about 3 s plus ping time. A null ping result is not
        /// retried, because null == false is false, and it ends as false.
        /// </summary>
        private bool CheckConnection()
        {
            if (!RFCommon.Properties.Settings.Default.UseRemoteDB)
                return true;


            bool? result = false;

            result = Actions.PingHost();
            if (result == false)
            {
                System.Threading.Thread.Sleep(1000);
                result = Actions.PingHost();
            }
            if (result == false)
            {
                System.Threading.Thread.Sleep(2000);
                result = Actions.PingHost();
            }
            // True and false pass through as they are; only null reaches the else branch.
            if (result == false || result == true)
            {
                return (bool)result;
            }
            else return false;

        }

        void MainWindowUX_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) { DragMove(); }

        private void CloseApp_Click(object sender, RoutedEventArgs e) => this.Close();

        // Maximize/Normalizes the window.
        private void MaxNormApp_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == WindowState.Normal)
            {
                WindowState = WindowState.Maximized;
                // A maximized window drops the rounded corners and the outer margin; the else
                // branch restores them along with a fixed 1200 x 840 size.
                MainTopGrid.CornerRadius = new CornerRadius(0);
                SideBorder.CornerRadius = new CornerRadius(0, 0, 0, 0);
                MainWindowGrid.Margin = new Thickness(0);
                WindowStartupLocation = WindowStartupLocation.Manual;
            }
            else
            {
                WindowState = WindowState.Normal;

                MainTopGrid.CornerRadius = new CornerRadius(20);
                SideBorder.CornerRadius = new CornerRadius(20, 0, 0, 0);
                MainWindowGrid.Margin = new Thickness(17, 17, 17, 52);
                this.Width = 1200;
                this.Height = 840;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }
        private void MinimizemApp_Click(object sender, RoutedEventArgs e) => this.WindowState = WindowState.Minimized;

        private void UserApp_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// This is async void, so the constructor does not wait for it. The handlers below are
        /// attached only after any zone fetch completes and control returns to the UI thread.
        /// </summary>
        private async void InitializeModel()
        {
            

                // Reuses a model already created elsewhere. Zones are fetched only when the list
                // is null or empty.
                if (GM.gm == null)
                    GM.gm = new GM();
                DataContext = GM.gm;

                if (GM.gm.__ZONES == null || GM.gm.__ZONES.Count() == 0) { GM.gm.__ZONES = await Fetcher.GetZones(); }

                // Загрузка данных о текущем пользователе
                if (GM.gm.__CURRENT_USER == null)
                {
                    Fetcher.GetStaffList();

                    // With no current user, a superadmin with IsAdmin set and default rights
                    // becomes the current user.
                    GM.gm.__CURRENT_USER = new User() { UserName = "superadmin", Name = "Super Admin", IsAdmin = true, UserRights = new UserRights() };
                }
            
            // Прослушивание событий
            GM.gm.RefreshComboboxes += Gm_RefreshComboboxes;
            GM.gm.NotifyItemsControls += Gm_NotifyItemsControls;
            GM.gm.NeedFilterEvent += Gm_NeedFilterEvent;
            GM.gm.OnPlaceAControlIntoDrawerEvent += Gm_OnPlaceAControlIntoDrawerEvent;
            GM.gm.OnRemoveAControlFromDrawerEvent += Gm_OnRemoveAControlFromDrawerEvent;

            // Обновление данных
            Fetcher.GetStaffList();

            // Язык по умолчанию
            MENU_APP_LANGUAGES.SelectedValue = System.Globalization.CultureInfo.GetCultureInfo(RFCommon.Properties.Settings.Default.Lng).TwoLetterISOLanguageName;
            GM.gm.OnToastEvent += Gm_OnToastEvent;
            GM.gm.OnOpenOneObjectEvent += Gm_OnOpenOneObjectEvent;
            // MainWindow goes on with the same GM.gm once this window is closed, so these handlers leave it then.
            Closed += (s, a) =>
            {
                GM.gm.OnPlaceAControlIntoDrawerEvent -= Gm_OnPlaceAControlIntoDrawerEvent;
                GM.gm.OnRemoveAControlFromDrawerEvent -= Gm_OnRemoveAControlFromDrawerEvent;
                GM.gm.OnToastEvent -= Gm_OnToastEvent;
                GM.gm.OnOpenOneObjectEvent -= Gm_OnOpenOneObjectEvent;
            };


            // Started here from the UI thread, so its ProgressChanged and RunWorkerCompleted
            // handlers run back on the UI thread. WorkerReportsProgress permits ReportProgress
            // calls.
            BackgroundWorker BW_SERVER = new BackgroundWorker();
            BW_SERVER.DoWork += BW_SERVER_DoWork;
            BW_SERVER.WorkerReportsProgress = true;
            BW_SERVER.RunWorkerCompleted += BW_SERVER_RunWorkerCompleted;
            BW_SERVER.ProgressChanged += BW_SERVER_ProgressChanged;
            BW_SERVER.RunWorkerAsync();
        }

        private void OneEPC_SEARCH_Click(object sender, RoutedEventArgs e)
        {

        }
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e) { }

        private void Button_Clean_Search_Click(object sender, RoutedEventArgs e)
        {

        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
        }

        private void Gm_OnToastEvent(object sender, object e)
        {
            // Invoke blocks the raising thread until the toast is queued on the UI thread, so the
            // event can be raised from worker threads.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var r_alert = e as RFAlert;
                // A non-empty MessageResource wins and is looked up as a resource key from this
                // window. If the key is not found, TryFindResource yields null and so does msg.
                string msg = string.IsNullOrEmpty(r_alert.MessageResource) ? r_alert.Message : TryFindResource(r_alert.MessageResource) as string;
                // LimeGreen shows success, Red shows an error and Yellow a warning; White,
                // DarkGray and any other color show information.
                switch (r_alert.Color)
                {

                    case ColorEnum.LimeGreen:
                        notifier.ShowSuccess(msg);
                        break;
                    case ColorEnum.Red:
                        notifier.ShowError(msg);
                        break;
                    case ColorEnum.White:
                        notifier.ShowInformation(msg);
                        break;
                    case ColorEnum.Yellow:
                        notifier.ShowWarning(msg);
                        break;
                    case ColorEnum.DarkGray:
                        notifier.ShowInformation(msg);
                        break;
                    default:
                        notifier.ShowInformation(msg);
                        break;
                }
            });
        }

        private void Gm_OnOpenOneObjectEvent(object sender, object e)
        {
            // The object is stored on the model before the view is raised, so the drawer handlers
            // receive the control with __CURRENT_INDIVIDUAL_OBJECT already set.
            GM.gm.__CURRENT_INDIVIDUAL_OBJECT = e as IndividualObject;
            GM.gm.OnPlaceAControlIntoDrawer(new OneObjectUI());
        }

        private void Gm_RefreshComboboxes(object sender, ArgumentedEventArgs e)
        {
           
        }
        private void Gm_OnRemoveAControlFromDrawerEvent(object sender, object e)
        {
            this.DRAWER_GRID.Children.Remove(e as UserControl);
        }

        private void Gm_OnPlaceAControlIntoDrawerEvent(object sender, object e)
        {
            // MainWindow hosts the same GM drawer event and has already placed the control in its own
            // drawer; while the user works in this window the control is moved over here.
            if (!IsActive)
                return;
            ((e as FrameworkElement)?.Parent as Panel)?.Children.Remove(e as UIElement);
            // The control was detached from its previous parent just above, because a WPF element
            // can have only one logical parent.
            PlaceXControlExclusive(e as UserControl);
        }

        /// <summary>
        /// Keeps at most one control per exact runtime type in the drawer. Existing children whose
        /// type equals the control's type are removed (subclasses are not matched), then the
        /// control is added. ToList snapshots the children so removal does not change the
        /// collection being enumerated. control must not be null, since its GetType is called.
        /// </summary>
        public void PlaceXControlExclusive(object control)
        {
            // Уничтожаем предыдущие контролы с этим типом
            foreach (var obj in this.DRAWER_GRID.Children
                .OfType<FrameworkElement>()
                .ToList()
                .Where(o => o.GetType() == control.GetType()))
            {
                this.DRAWER_GRID.Children.Remove(obj);
            }
            // И помещаем на его место новый
            this.DRAWER_GRID.Children.Add(control as FrameworkElement);

        }

        private void Gm_NotifyItemsControls(object sender, string e)
        {
        }

        private void Gm_NeedFilterEvent(object sender, EventArgs e)
        {

        }
        // Language selection ---------------------------------------------------------------------
        private void MENU_APP_LANGUAGES_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only CultureInfo items are handled; any other selection is ignored.
            if ((sender as ComboBox).SelectedItem is System.Globalization.CultureInfo ci)
            {
                App.Language = ci;
                string s = ci.TwoLetterISOLanguageName.ToUpper();

                // The ISO code for Armenian, hy, is stored in GM.Lang as AM. For example, hy-AM
                // gives HY and then AM, while fr-FR gives FR.
                if (s == "HY")
                    s = "AM";

                GM.Lang = s;
            }
        }

        private void InitializeLanguage()
        {
            VERSION_PLACE.Text = getRunningVersion().ToString();
            MENU_APP_LANGUAGES.ItemsSource = App.Languages;
            // LanguageChangedInMain then saves each later change to settings.
            App.LanguageChangedEvent += LanguageChangedInMain;
        }


        /// <summary>
        /// Returns the ClickOnce deployment version only when the app runs network-deployed without
        /// a debugger; otherwise it returns the fixed DebugMode text.
        /// </summary>
        private string getRunningVersion()
        {
            string v = "DebugMode 0.0.0.0";
            if (!System.Diagnostics.Debugger.IsAttached && System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
            {
                System.Deployment.Application.ApplicationDeployment ad = System.Deployment.Application.ApplicationDeployment.CurrentDeployment;
                v = "Version: " + ad.CurrentVersion.ToString();
            }
            return v;
        }


        private void LanguageChangedInMain(object sender, EventArgs e)
        {
            var ci = App.Language;
            if (MENU_APP_LANGUAGES.SelectedItem != null)
            {
                // The saved two-letter name is what InitializeModel selects in the menu on the
                // next start.
                RFCommon.Properties.Settings.Default.Lng = (MENU_APP_LANGUAGES.SelectedItem as System.Globalization.CultureInfo).TwoLetterISOLanguageName;
                RFCommon.Properties.Settings.Default.Save();
            }

        }

        /// <summary>
        /// Loops forever, once a second. It reads the process's private working set in bytes and
        /// stores it in whole MB (e.g. 52,428,800 / 1,048,576 = 50), then computes the CPU share
        /// from the change in TotalProcessorTime.
        /// </summary>
        private void BW_SERVER_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {

            while (true)
            {

                Process proc = Process.GetCurrentProcess();
                long memory = 0;
                // A new counter is created and disposed on every pass, using the process name as
                // the instance name.
                PerformanceCounter ramCounter = new PerformanceCounter("Process", "Working Set - Private", proc.ProcessName);
                memory = Convert.ToInt64(ramCounter.NextValue()) / 1048576;
                GM.gm.__MEMORY_USED = memory;

                if (!(lastTime == default(DateTime)))
                {
                    curTime = DateTime.Now;
                    curTotalProcessorTime = proc.TotalProcessorTime;

                    // Processor time gained divided by wall time elapsed, spread over all cores.
                    // For example, 400 ms gained in 1000 ms on 4 cores gives 400 / 1000 / 4 = 0.1,
                    // stored as "10.0".
                    var CPUUsage = (curTotalProcessorTime.TotalMilliseconds - lastTotalProcessorTime.TotalMilliseconds) / curTime.Subtract(lastTime).TotalMilliseconds / Convert.ToDouble(Environment.ProcessorCount);
                    GM.gm.__CPU_USED = string.Format("{0:0.0}", CPUUsage * 100);

                    // The current sample becomes the baseline for the next pass.
                    lastTime = curTime;
                    lastTotalProcessorTime = curTotalProcessorTime;
                }
                else
                {
                    lastTime = DateTime.Now;
                    lastTotalProcessorTime = proc.TotalProcessorTime;
                }

                ramCounter.Close();
                ramCounter.Dispose();

                // Sets the sampling interval: about one second plus the time taken to read the
                // counter.
                System.Threading.Thread.Sleep(1000);
            }

        }

        private void BW_SERVER_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress 0 disables the window, paints it red and raises an error toast. Progress
            // 100 sets the connection status, raises a success toast and re-enables the window
            // with a DarkViolet background. Any other value does nothing.
            if (e.ProgressPercentage == 0)
            {
                this.IsEnabled = false;
                this.Background = new SolidColorBrush(Colors.Red);
                GM.gm.OnToast(new RFAlert { Message = "SQL conn is lost", Color = ColorEnum.Red });
            }
            else if (e.ProgressPercentage == 100)
            {
                GM.gm.Set_CONN_STATUS("SQL conn is OK!", "LimeGreen", true);
                GM.gm.OnToast(new RFAlert { Message = "SQL OK", Color = ColorEnum.LimeGreen });
                this.IsEnabled = true;
                this.Background = new SolidColorBrush(Colors.DarkViolet);
            }
        }

        /// <summary>
        /// Restarts the worker whenever DoWork ends, including when it throws, since the completed
        /// event fires in that case too.
        /// </summary>
        private void BW_SERVER_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        { (sender as BackgroundWorker).RunWorkerAsync(); }
    }
}
