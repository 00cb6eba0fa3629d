/*
 * A WPF user control for editing, testing and optionally storing the settings of a database
 * connection. Its dependency properties hold server, user, password, database, port, timeout and
 * database type. A saved connection chosen from the combo box fills those properties. The check
 * button opens a SQL Server connection built from them and can then write them to the shared
 * application settings. For the main connection, the stored settings are copied back into the
 * properties when the control loads. Each check click ends by raising two bubbling routed events
 * for the containers around the control.
 */
namespace RF_CORE_MANAGEMENT
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    using TetrFramework;
    using Microsoft.Win32;
    using RFCommon;
    using System.Collections.ObjectModel;
    using System.Diagnostics;

    public partial class RFSQLConnection : UserControl
    {
        /// <summary>
        /// Static, so every instance's type combo shows this same list; ID holds the byte that
        /// BizDBType is compared against in the check handler.
        /// </summary>
        public static List<Combo_Item_Byte> DBTypes = new List<Combo_Item_Byte>
        {
            new Combo_Item_Byte{ ID=0, VALUETEXT = "Microsoft SQL server" },
            new Combo_Item_Byte{ ID=1, VALUETEXT = "MySQL" }
        };

        /// <summary>
        /// Set only in tryConnection, after a successful connection whose settings the user chose
        /// to save; until then it stays null.
        /// </summary>
        public string _DB_;

        /// <summary>
        /// Registered without metadata, so defaults are null for strings and collections, 0 for the
        /// numbers and false for the flag until XAML, a binding or code sets them.
        /// </summary>
        public static readonly DependencyProperty BizLinkedServerProperty = DependencyProperty.Register("BizLinkedServer", typeof(string), typeof(RFSQLConnection));
        public static readonly DependencyProperty BizDBTypeProperty = DependencyProperty.Register("BizDBType", typeof(byte), typeof(RFSQLConnection));
        public static readonly DependencyProperty BizLinkedServersProperty = DependencyProperty.Register("BizLinkedServers", typeof(ObservableCollection<Combo_ITEMS>), typeof(RFSQLConnection));
        public static readonly DependencyProperty BizSavedConnectionsProperty = DependencyProperty.Register("BizSavedConnections", typeof(ObservableCollection<CLASS_SQL_CONNECTION>), typeof(RFSQLConnection));
        public static readonly DependencyProperty Biz_IsUsingLinkedServerProperty = DependencyProperty.Register("Biz_IsUsingLinkedServer", typeof(Boolean), typeof(RFSQLConnection));
        public static readonly DependencyProperty BizServerPathProperty = DependencyProperty.Register("BizServerPath", typeof(string), typeof(RFSQLConnection));
        public static readonly DependencyProperty BizServerPortProperty = DependencyProperty.Register("BizServerPort", typeof(ushort), typeof(RFSQLConnection));
        public static readonly DependencyProperty BizServerUserProperty = DependencyProperty.Register("BizServerUser", typeof(string), typeof(RFSQLConnection));
        public static readonly DependencyProperty BizServerPswdProperty = DependencyProperty.Register("BizServerPswd", typeof(string), typeof(RFSQLConnection));
        public static readonly DependencyProperty BizServerDatabaseProperty = DependencyProperty.Register("BizServerDatabase", typeof(string), typeof(RFSQLConnection));
        public static readonly DependencyProperty BizServerTimeoutProperty = DependencyProperty.Register("BizServerTimeout", typeof(int), typeof(RFSQLConnection));

        /// <summary>
        /// The bubbling event behind Biz_CheckDatabaseClicked.
        /// </summary>
        public static readonly RoutedEvent __Biz_CheckDatabaseClickEvent = EventManager.RegisterRoutedEvent("__Biz_CheckDatabaseClickEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFSQLConnection));

        /// <summary>
        /// When false, the check button raises its events without testing the connection itself.
        /// </summary>
        public bool FireFromControl { get; set; }
        public bool ShowTableName { get; set; }

        /// <summary>
        /// Controls both the load of stored settings when the control loads and the offer to save
        /// them after a successful test.
        /// </summary>
        public bool IsMainConnection { get; set;  }

        public string BizLinkedServer 
        {
            get { return (string)GetValue(BizLinkedServerProperty); }
            set { SetValue(BizLinkedServerProperty, value); }
        }

        public Byte BizDBType
        {
            get { return (Byte)GetValue(BizDBTypeProperty); }
            set { SetValue(BizDBTypeProperty, value); }
        }

        public ObservableCollection<Combo_ITEMS> BizLinkedServers
        {
            get { return (ObservableCollection<Combo_ITEMS>)GetValue(BizLinkedServersProperty); }
            set { SetValue(BizLinkedServersProperty, value); }
        }

        public ObservableCollection<CLASS_SQL_CONNECTION> BizSavedConnections
        {
            get { return (ObservableCollection<CLASS_SQL_CONNECTION>)GetValue(BizSavedConnectionsProperty); }
            set { SetValue(BizSavedConnectionsProperty, value); }
        }

        public Boolean Biz_IsUsingLinkedServer
        {
            get { return (Boolean)GetValue(Biz_IsUsingLinkedServerProperty); }
            set { if (Debugger.IsAttached) Debugger.Break(); SetValue(Biz_IsUsingLinkedServerProperty, value); }
        }

        public string BizServerPath
        {
            get { return (string)GetValue(BizServerPathProperty); }
            set { SetValue(BizServerPathProperty, value); }
        }

        public ushort BizServerPort
        {
            get { return (ushort)GetValue(BizServerPortProperty); }
            set { SetValue(BizServerPortProperty, value); }
        }

        public string BizServerUser
        {
            get { return (string)GetValue(BizServerUserProperty); }
            set { SetValue(BizServerUserProperty, value); }
        }

        public string BizServerPswd
        {
            get { return (string)GetValue(BizServerPswdProperty); }
            set { SetValue(BizServerPswdProperty, value); }
        }

        public string BizServerDatabase
        {
            get { return (string)GetValue(BizServerDatabaseProperty); }
            set { SetValue(BizServerDatabaseProperty, value); }
        }

        public Int32 BizServerTimeout
        {
            get { return (Int32)GetValue(BizServerTimeoutProperty); }
            set { SetValue(BizServerTimeoutProperty, value); }
        }

        /// <summary>
        /// Wrapper over the routed event, so handlers can be attached from XAML or code like a
        /// plain CLR event.
        /// </summary>
        public event RoutedEventHandler Biz_CheckDatabaseClicked
        {
            add { AddHandler(__Biz_CheckDatabaseClickEvent, value); }
            remove { RemoveHandler(__Biz_CheckDatabaseClickEvent, value); }
        }
        /// <summary>
        /// Raised from the control itself, so it bubbles from here up through the ancestors.
        /// </summary>
        protected virtual void RaiseClickEvent()
        {
            var __newEventArgs = new RoutedEventArgs(__Biz_CheckDatabaseClickEvent);
            RaiseEvent(__newEventArgs);
        }

        /// <summary>
        /// Raises Button.ClickEvent with this control as source, so ancestors that handle
        /// Button.Click treat the check as a button click.
        /// </summary>
        protected virtual void RaiseENTERClickEvent()
        {
            var __newEventArgs = new RoutedEventArgs(Button.ClickEvent);
            RaiseEvent(__newEventArgs);
        }

        public RFSQLConnection()
        {
            InitializeComponent();
            // IsMainConnection is a plain property set from XAML or code after the constructor, so
            // it is read when the control is loaded; the saved settings are then shown.
            Loaded += (s, e) => {
            // Runs on every Loaded, so a control that is unloaded and loaded again gets back the
            // stored values over any unsaved edits. The port is not read back here, though
            // tryConnection saves it.
            if(IsMainConnection)
            {
                BizServerPath = RFCommon.Properties.Settings.Default.Server;
                BizServerUser = RFCommon.Properties.Settings.Default.User;
                BizServerPswd = RFCommon.Properties.Settings.Default.Pq;
                BizServerDatabase = RFCommon.Properties.Settings.Default.DB;
                BizServerTimeout = RFCommon.Properties.Settings.Default.TimeOut;
            }
            };

            // Done after InitializeComponent, since DBT exists only once the XAML is loaded.
            DBT.ItemsSource = DBTypes;
        }

        private void SETTINGS_SERVER_BTN_CHECK_CONNECTION_Click(object sender, RoutedEventArgs e)
        {
            // The test runs only when FireFromControl is set and the chosen type is Microsoft SQL
            // Server; MySQL is never tested here. The click events below are raised in every case.
            if (FireFromControl)
            {
                if(BizDBType == Convert.ToByte(DBType.MSSQL))
                {
                    tryConnection(0);
                }
            }


            // The generic click goes out before Biz_CheckDatabaseClicked, and both follow any
            // message box that tryConnection shows.
            this.RaiseENTERClickEvent();
            // Subscribers of Biz_CheckDatabaseClicked are told of the check.
            this.RaiseClickEvent();
        }

        private void SETTINGS_SERVER_BTN_CONNECT_TO_TRIAL_DATABASE_Click(object sender, RoutedEventArgs e)
        {
            // Fills the fields with fixed trial values and tests them at once. FireFromControl and
            // BizDBType are not checked, and no routed events are raised.
            BizServerPath = "trial-db.example,61433";
            BizServerUser = "sa";
            BizServerPswd = "<TRIAL_DATABASE_PASSWORD>";
            BizServerDatabase = "TRIAL";

            tryConnection(1);
        }

        /// <summary>
        /// The argument picks which button is recoloured: 0 for the check button, 1 for the trial
        /// button; any other value changes no colour. Success turns the button lime green, and any
        /// exception in the try block turns it red after a "No connection" box.
        /// </summary>
        void tryConnection(int _senderButton)
        {
            try
            {
                System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand();
                System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection();

                // Only the command gets this timeout; the connection opened below keeps the
                // default connect timeout of the connection string.
                sqlCommand.CommandTimeout = this.BizServerTimeout;

                System.Data.SqlClient.SqlConnectionStringBuilder builder = new System.Data.SqlClient.SqlConnectionStringBuilder();
                // A null property goes into the builder as an empty string. An empty data source
                // or login then fails in Open and lands in the catch.
                builder.DataSource = this.BizServerPath ?? String.Empty;
                builder.InitialCatalog = this.BizServerDatabase ?? String.Empty;
                builder.UserID = this.BizServerUser ?? String.Empty;
                builder.Password = this.BizServerPswd ?? String.Empty;

                // The port is not part of this string; it is only written to the settings on save.
                conn.ConnectionString = builder.ConnectionString;

                sqlCommand.Connection = conn;
                // Open either throws, which the catch turns into the red state, or returns with
                // the connection open. Reaching the next line means the test passed.
                conn.Open();

                if (conn != null)
                {
                    if (_senderButton == 0)
                    {
                        SETTINGS_SERVER_BTN_CHECK_CONNECTION.Foreground = new SolidColorBrush(System.Windows.Media.Colors.LimeGreen);                                                
                    }

                    if (_senderButton == 1)
                    {
                        SETTINGS_SERVER_BTN_CONNECT_TO_TRIAL_DATABASE.Foreground = new SolidColorBrush(System.Windows.Media.Colors.LimeGreen);
                    }

                    if (IsMainConnection)
                    {
                        // Asked only for the main connection. Answering No leaves the settings and
                        // _DB_ unchanged, but the button has already turned green.
                        if (MessageBox.Show("Do you want to save this settings for the connection?", "Save settings", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            RFCommon.Properties.Settings.Default.Server = this.BizServerPath;
                            RFCommon.Properties.Settings.Default.User = this.BizServerUser;
                            RFCommon.Properties.Settings.Default.Pq = this.BizServerPswd;
                            RFCommon.Properties.Settings.Default.DB = this.BizServerDatabase;
                            // Converts the ushort port to the int the settings store; every ushort
                            // value fits.
                            RFCommon.Properties.Settings.Default.Port = Convert.ToInt32(this.BizServerPort);
                            RFCommon.Properties.Settings.Default.TimeOut = this.BizServerTimeout;
                            // Persists all six values together. An exception from Save is caught
                            // below and reported as "No connection", even though the connection
                            // opened.
                            RFCommon.Properties.Settings.Default.Save();
                            // The running program takes the saved server, user, password and
                            // database at once through its one connection holder.
                            GM.gm?.RefreshDBSettings();

                            _DB_ = RFCommon.Properties.Settings.Default.DB;
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show("No connection");
                if (_senderButton == 0)
                {
                    SETTINGS_SERVER_BTN_CHECK_CONNECTION.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                }

                if (_senderButton == 1)
                {
                    SETTINGS_SERVER_BTN_CONNECT_TO_TRIAL_DATABASE.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                }
            }
        }

        private void BizComboBoxWithLabel_Biz_ComboSelectionChanged(object sender, RoutedEventArgs e)
        {

        }

        private void MyCustomComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Assumes the combo is bound to CLASS_SQL_CONNECTION items; any other item type makes
            // the cast below throw.
            ComboBox cboSender = (ComboBox)sender;
            // Skips the case where the selection is cleared, so the fields keep their last values.
            if(cboSender.SelectedValue != null)
            {
                CLASS_SQL_CONNECTION selectedItem = (CLASS_SQL_CONNECTION)cboSender.SelectedItem;

                // Only these five fields are copied; port and database type keep their current
                // values.
                this.BizServerDatabase = selectedItem.Database;
                this.BizServerPath = selectedItem.ServerPath;
                this.BizServerUser = selectedItem.ServerUser;
                this.BizServerPswd = selectedItem.ServerPq;
                this.BizServerTimeout = selectedItem.TimeOut;
            }            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
