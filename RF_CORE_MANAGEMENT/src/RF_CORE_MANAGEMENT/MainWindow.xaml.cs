/*
 * Builds the main window: stored settings fill the login and database fields, the SQL connection
 * settings are set up, and network monitoring starts, whose callback reports LAN and server
 * status. The startup work (model, default values, language, camera) runs in the constructor or
 * later through ResumeStartup. The firstConnInfoReceived and startupPending fields decide which
 * path runs it, and it runs at most once. Until then a remote-database setup leaves the window
 * locked to its database settings tabs. Toast notifications are created once the window has
 * loaded.
 */
namespace RF_CORE_MANAGEMENT
{
    using CS203_CALLBACK_API_DEMO;
    using CSLibrary.Net;    
    using MaterialDesignThemes.Wpf;
    using Microsoft.Win32;
    using RF_CORE_MANAGEMENT;
    using RF_CORE_MANAGEMENT.R6_Main_System;
    using RF_CORE_MANAGEMENT.UI;
    using RFCommon;
    using static RFCommon.GM;
    using RFCommon.Properties;    
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Policy;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Net.NetworkInformation;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Net.Security;
    using TetrFramework;
    using Xceed.Wpf.Toolkit;
    using System.Diagnostics;
    using System.Windows.Documents;
    using System.Windows.Interop;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using ToastNotifications;
    using ToastNotifications.Lifetime;
    using ToastNotifications.Messages;
    using ToastNotifications.Position;

    public partial class MainWindow : Window
    {
        #region Filters
        /// <summary>
        /// Static filter settings, readable without a MainWindow instance. Both filters start
        /// disabled with offset 0, and the mask strings start null.
        /// </summary>
        public static string _PREFILTER_MASK_EPC;
        public static UInt32 _PREFILTER_Offset = 0;
        public static bool _PREFILTER_Enable = false;

        public static string _POSTFILTER_MASK_EPC;
        public static UInt32 _POSTFILTER_MASK_Offset = 0;
        public static bool _POSTFILTER_MASK_MatchNot = false;
        public static bool _POSTFILTER_MASK_Enable = false;
        #endregion
        #region VARIABLES
        /// <summary>
        /// UI prompt texts, discovery state for readers found on the subnet, and the reader API
        /// instance taken in the constructor.
        /// </summary>
        private bool m_start = false;
        private UpdateProgressForm progressform = null;
        public string ConnectIP;
        public string BroadcastIP;
        private CSLibrary.Net.DeviceInfomation currDevice = null;
        private NetFinder netfinder = new NetFinder();
        private List<CSLibrary.Net.DeviceInfomation> foundDeviceList = new List<CSLibrary.Net.DeviceInfomation>();
        private string Info_Search = "Press \"Search\" button to search all Reader in the same subnet.";
        private string Info_Connect = "Press \"Connect\" or \"Assignment\" or other buttons.";
        private string Info_Select = "Select any Reader device on the list.";
        private Notifier notifier;
        private NetworkManager networkManager;
        public UHFAPI uhf;
        private String ___captured = "";
        private bool ___listen_Keyboard = true;
        private bool connIsOk = false;
        /// <summary>
        /// Counts network status callbacks. It is written only through Interlocked and read with
        /// Volatile, because the callback and the constructor touch it without a lock.
        /// </summary>
        private int firstConnInfoReceived = 0;
        /// <summary>
        /// 1 while a deferred startup is still unclaimed. Whichever side exchanges it from 1 to 0
        /// owns the startup.
        /// </summary>
        private int startupPending = 0;
        /// <summary>
        /// Static timestamp and processor-time pairs. Being static, they are shared by every
        /// instance.
        /// </summary>
        public static bool __SQL__IS__OK = false;
        private static DateTime lastTime;
        private static TimeSpan lastTotalProcessorTime;
        private static DateTime curTime;
        private static TimeSpan curTotalProcessorTime;
        private string newLOGINglobal;
        private string newPQglobal;
        #endregion
        #region Camera
        /// <summary>
        /// Camera capture state. mCaptureManager is static, the other fields belong to this
        /// instance, and the four Guid fields are fixed identifiers built from literal parts.
        /// </summary>
        public static CaptureManagerToCSharpProxy.CaptureManager mCaptureManager;
        private CaptureManagerToCSharpProxy.Interfaces.ISampleGrabberCallSinkFactory mSinkFactory;
        private CaptureManagerToCSharpProxy.Interfaces.ISession mISession;
        private CaptureManagerToCSharpProxy.Interfaces.ISampleGrabberCall mISampleGrabber;
        private Guid MFMediaType_Video = new Guid(0x73646976, 0x000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71);
        private Guid MFVideoFormat_RGB32 = new Guid(0x00000016, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71);
        private Guid MFVideoFormat_RGB24 = new Guid(0x00000014, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71);
        private Guid MFVideoFormat_MJPG = new Guid(0x47504a4d, 0x000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71);
        private bool mIsMJPG;
        private UInt32 mVideoWidth;
        private UInt32 mVideoHeight;
        private int mChannels;
        private CaptureManagerToCSharpProxy.Interfaces.IWebCamControl mWebCamControl;
        private Guid mReadMode;
        private CaptureManagerToCSharpProxy.Interfaces.ISampleGrabberCall mISampleGrabberCall = null;
        private UInt32 lsampleByteSize;
        private byte[] mData;
        #endregion

        #region Connection Properties
        private string localDBstring;
        private string remoteDBstring;
        #endregion

        #region for Sync
        private DateTime startedSyncMain;
        #endregion

        #region FOR OPTIMIZE IMAGES 
        /// <summary>
        /// Image optimization options. By default only pixel-based optimization is on, with a size
        /// limit of 0 KB.
        /// </summary>
        private bool OPT_Is_for_all = false;
        private bool OPT_OptimizeToTotalSize = false;
        private bool OPT_OptimizeToPixels = true;
        private bool OPT_ConvertTo8Bit = false;
        private int OPT_Max_KB = 0;
        #endregion
        private string imagesImportPath;

        public MainWindow()
        {
            // Loaded is subscribed here, so toast setup waits until the window is loaded and not
            // merely constructed.
            this.Loaded += MainWindow_Loaded;
            // Raising these WPF trace sources to Critical hides binding, markup, animation and
            // resource messages below that level.
            PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Critical;
            PresentationTraceSources.DependencyPropertySource.Switch.Level = SourceLevels.Critical;
            PresentationTraceSources.MarkupSource.Switch.Level = SourceLevels.Critical;
            PresentationTraceSources.AnimationSource.Switch.Level = SourceLevels.Critical;
            PresentationTraceSources.ResourceDictionarySource.Switch.Level = SourceLevels.Critical;

            // Monitoring starts before InitializeComponent, so a status callback can arrive before
            // the controls exist. The handler's null-conditional calls and its empty catch absorb
            // that.
            networkManager = NetworkManager.Instance;
            networkManager.NetworkManagerConnectionStatusChangedEvent += NetworkManager_NetworkManagerConnectionStatusChangedEvent1;
            networkManager.StartMonitoring();

            // Sets en-GB as the default culture for threads in the application domain.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-GB");
            uhf = UHFAPI.getInstance();
            InitializeComponent();

            // The antenna power choices are the integers 1 to 30, 30 values in all.
            List<int> powerLevels = Enumerable.Range(1, 30).ToList();
            cmbPower_ANT1.ItemsSource = powerLevels;
            connIsOk = false;

            SET_SERVER.Text = Settings.Default.Server;
            SET_PQ.Password = Settings.Default.Pq;
            SET_SA.Text = Settings.Default.User;
            SET_DB.Text = Settings.Default.DB;
            CKB_USE_INTEGRATED_SECURITY.IsChecked = Settings.Default.UseWindowsIntegratedSecurity;

            // Server comes from the remote Server setting when UseRemoteDB is true, and from
            // LocalDBHost otherwise. The other fields come straight from settings.
            TetrServerActions.sqlsett = new SqlConnectionSettings(Settings.Default.UseRemoteDB)
            {
                DB = Settings.Default.DB,
                Server = Settings.Default.UseRemoteDB ? Settings.Default.Server : Settings.Default.LocalDBHost,
                Pq = Settings.Default.Pq,
                User = Settings.Default.User,
                UseWindowsIntegratedSecurity = Settings.Default.UseWindowsIntegratedSecurity
            };

            if (Settings.Default.RememberMe)
            {
                LOG_User.Text = Settings.Default.MyNick;
                // The stored password is encrypted for this Windows user. One saved before that was
                // kept reversed, and ReverseString restores it until the next login stores it encrypted.
                try
                {
                    // Unprotect only works for the same Windows user who protected the value. The
                    // bytes are decoded as UTF-8 to form the password.
                    LOG_Pq.Password = System.Text.Encoding.UTF8.GetString(System.Security.Cryptography.ProtectedData.Unprotect(
                        Convert.FromBase64String(Settings.Default.MyPwd), null, System.Security.Cryptography.DataProtectionScope.CurrentUser));
                }
                catch (Exception ex) when (ex is FormatException || ex is System.Security.Cryptography.CryptographicException)
                {
                    LOG_Pq.Password = UsefulExtensions.ReverseString(Settings.Default.MyPwd);
                }
            }

            // With the remote database, startup completes once the network status handler has run
            // twice. The handler increments firstConnInfoReceived last, even when its body throws,
            // so two callbacks, not two successful ones, count. If fewer than two have arrived, the
            // window opens locked and ResumeStartup finishes the work when the second one arrives.
            if (Settings.Default.UseRemoteDB)
            {
                // The flag is set before firstConnInfoReceived is read, so a callback that reaches
                // its exchange after this point finds 1 and can claim startup.
                Volatile.Write(ref startupPending, 1);
            }
            // Example trace: if two callbacks have already arrived and neither claimed the flag,
            // Exchange returns 1 and the constructor starts up, so startupDeferred is false. If a
            // callback already swapped the flag to 0, Exchange returns 0, startupDeferred is true,
            // and ResumeStartup has already been queued. With fewer than two callbacks, the flag
            // stays 1 for the second callback to claim.
            bool startupDeferred = Settings.Default.UseRemoteDB && (Volatile.Read(ref firstConnInfoReceived) < 2 || Interlocked.Exchange(ref startupPending, 0) == 0);

            if (!Settings.Default.UseRemoteDB)
            {
                // In local mode nothing waits for the network, so the window starts up at once.
                connIsOk = true;
            }

            // The model, default values, language and camera are set up on this path, or later by
            // ResumeStartup. The locked path below leaves them uninitialized.
            if (connIsOk && !startupDeferred)
            {
                // Returning here skips the tab locking below.
                InitializeConnected();
                return;
            }

            // Locked path. The settings tab is shown, and every other top-level tab is disabled.
            // Each item must be a TabItem, because a null from the as cast would throw on
            // IsEnabled.
            GRAND_TAB.SelectedItem = TABITEM_SETTINGS;
            foreach (object item in GRAND_TAB.Items)
            {
                if (item != TABITEM_SETTINGS)
                {
                    (item as TabItem).IsEnabled = false;
                }
            }

            // Inside settings, only the current database tab and the tab for creating a new
            // database stay usable.
            TABCONTROL_SETTINGS.SelectedItem = TAB_CURRENT_DATABASE_SETTINGS;
            foreach (object item in TABCONTROL_SETTINGS.Items)
            {
                if (item != TAB_CURRENT_DATABASE_SETTINGS && item != TABITEM_CREATE_NEW_DB)
                {
                    (item as TabItem).IsEnabled = false;
                }
            }
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Toasts are created at Loaded so that the position provider is given
            // Application.Current.MainWindow once a window is up.
            InitializeToastNotifications();
        }

        private void ResumeStartup()
        {
            // If neither LAN nor server has reported success, the window stays locked, and no
            // later callback tries again because the flag is already consumed.
            if (!connIsOk)
            {
                return;
            }
            // Every tab in both tab controls is re-enabled, undoing the constructor's locked path.
            foreach (object item in GRAND_TAB.Items)
            {
                (item as TabItem).IsEnabled = true;
            }
            foreach (object item in TABCONTROL_SETTINGS.Items)
            {
                (item as TabItem).IsEnabled = true;
            }
            InitializeConnected();
        }

        /// <summary>
        /// Runs the startup steps in a fixed order: the model, then default values, language and
        /// camera.
        /// </summary>
        private void InitializeConnected()
        {
            InitializeModel();
            new RFCommon.Methods().WRITE_DEFAULT_VALUES();
            InitializeLanguage();
            InitializeCamera();
        }

        private void NetworkManager_NetworkManagerConnectionStatusChangedEvent1(object sender, NetConnectionResult earg)
        {
            try
            {
                NetConnectionStatus lanStatus = earg.NetConnectionStatus;
                NetConnectionStatus serverStatus = earg.ServerConnectionStatus;
                string deviceName = earg.NetworkInfo.DeviceName;

                // Transitional LAN states show yellow and failure states show red. Connected
                // states show green and set connIsOk.
                switch (lanStatus)
                {
                    case NetConnectionStatus.Connecting:
                    case NetConnectionStatus.Limited:
                    case NetConnectionStatus.Reconnecting:
                        gm?.Set_CONN_LAN_STATUS(string.Format("LAN {0} {1} ", lanStatus, deviceName), "yellow", false);
                        break;
                    case NetConnectionStatus.Unknown:
                    case NetConnectionStatus.Disconnected:
                    case NetConnectionStatus.NetworkUnavailable:
                    case NetConnectionStatus.CableUnplugged:
                    case NetConnectionStatus.AdapterDisabled:
                    case NetConnectionStatus.Error:
                    case NetConnectionStatus.Timeout:
                    case NetConnectionStatus.NoInternet:
                    case NetConnectionStatus.Failed:
                        gm?.Set_CONN_LAN_STATUS(string.Format("LAN {0} {1} ", lanStatus, deviceName), "red", false);
                        break;
                    case NetConnectionStatus.Connected:
                    case NetConnectionStatus.ConnectedWireless:
                    case NetConnectionStatus.Ok:
                        gm?.Set_CONN_LAN_STATUS(string.Format("LAN {0} {1} ", lanStatus, deviceName), "LimeGreen", true);
                        // connIsOk is only ever set to true in this handler and never reset. A
                        // later disconnect changes the status display but does not relock the
                        // window.
                        connIsOk = true;
                        break;
                    default:
                        // Unlisted states are shown without the device name.
                        gm?.Set_CONN_LAN_STATUS(string.Format("LAN {0}", lanStatus), "red", false);
                        break;
                }

                switch (serverStatus)
                {
                    case NetConnectionStatus.ServerConnected:
                    case NetConnectionStatus.ServerReconnected:
                    case NetConnectionStatus.ServerAvailable:
                    case NetConnectionStatus.Ok:
                        // The number shown is the count of callbacks before this one, for example
                        // 0 on the first. The increment happens only after the switch.
                        gm?.Set_CONN_STATUS(string.Format("Server {0} ", firstConnInfoReceived) + serverStatus.ToString(), "LimeGreen", true);
                        connIsOk = true;
                        break;
                    case NetConnectionStatus.ServerUnreachable:
                    case NetConnectionStatus.ServerTimeout:
                    case NetConnectionStatus.ServerRefused:
                    case NetConnectionStatus.ServerError:
                        gm?.Set_CONN_STATUS(string.Format("Server {0}", firstConnInfoReceived) + serverStatus.ToString(), "Red", false);
                        break;
                    default:
                        gm?.Set_CONN_STATUS(string.Format("Server {0}", firstConnInfoReceived) + serverStatus.ToString(), "red", false);
                        break;
                }
            }
            catch
            {
            }
            // This runs after the try block even when it throws, so every callback counts. In
            // local mode startupPending is never 1, so nothing is posted. BeginInvoke queues
            // ResumeStartup on the window's dispatcher, where the tab updates have to happen.
            if (Interlocked.Increment(ref firstConnInfoReceived) >= 2 && Interlocked.Exchange(ref startupPending, 0) == 1)
            {
                Dispatcher.BeginInvoke(new Action(ResumeStartup));
            }
        }

        private bool CheckRendered()
        {
            // Attaches the window to a temporary HwndSource only when it has no visual parent. The
            // using block disposes the source afterwards.
            using (HwndSource source = new HwndSource(default(HwndSourceParameters))
            {
                RootVisual = VisualTreeHelper.GetParent(this) == null ? this : null
            })
            {
                // Waits until the dispatcher reaches SystemIdle priority so that pending layout
                // and render work is done before drawing.
                Dispatcher.Invoke(DispatcherPriority.SystemIdle, new Action(() => { }));
                // Renders the window into a frozen 100 by 100 bitmap at 96 DPI. The method reaches
                // its return only if rendering did not throw.
                RenderTargetBitmap bitmap = new RenderTargetBitmap(100, 100, 96d, 96d, PixelFormats.Default);
                bitmap.Render(this);
                bitmap.Freeze();
                return true;
            }
        }

        private void InitializeToastNotifications()
        {
            // The notifier is built on the application dispatcher. Toasts sit at the bottom centre
            // of the main window with offsets of 40 and 300, each lasts 3 seconds, and at most 5
            // are shown at a time.
            Application.Current.Dispatcher.Invoke(() => notifier = new Notifier(cfg =>
            {
                cfg.PositionProvider = new WindowPositionProvider(Application.Current.MainWindow, Corner.BottomCenter, 40d, 300d);
                cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(TimeSpan.FromSeconds(3d), MaximumNotificationCount.FromCount(5));
                cfg.Dispatcher = Application.Current.Dispatcher;
            }));
        }
    }
}
