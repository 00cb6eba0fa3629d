using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;

namespace TetrFramework
{
    /// <summary>
    /// Watches the network and the database server on a background thread and reports both every
    /// few seconds through NetworkManagerConnectionStatusChangedEvent, raised on that thread. The
    /// first two reports come right after StartMonitoring, since the main window waits for them.
    /// </summary>
    public class NetworkManager
    {
        public static NetworkManager Instance { get; } = new NetworkManager();

        public event EventHandler<NetConnectionResult> NetworkManagerConnectionStatusChangedEvent;

        private const int IntervalMs = 10000;
        private readonly ManualResetEvent stop = new ManualResetEvent(false);
        private Thread worker;
        private NetConnectionStatus lastServerStatus = NetConnectionStatus.Unknown;

        public void StartMonitoring()
        {
            if (worker != null) return;
            stop.Reset();
            worker = new Thread(Monitor) { IsBackground = true, Name = "NetworkManager" };
            worker.Start();
        }

        /// <summary>Stops the monitoring thread.</summary>
        public void Destory()
        {
            stop.Set();
            worker = null;
        }

        private void Monitor()
        {
            // The connection settings are usually assigned just after monitoring starts; the first
            // server check waits up to 3 s for them.
            for (int i = 0; i < 30 && TetrServerActions.sqlsett == null; i++)
                if (stop.WaitOne(100)) return;
            int reports = 0;
            do
            {
                NetConnectionResult result = Check();
                try
                {
                    NetworkManagerConnectionStatusChangedEvent?.Invoke(this, result);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("NETWORKMANAGER: " + ex.Message);
                }
                reports++;
            }
            while (!stop.WaitOne(reports < 2 ? 0 : IntervalMs));
        }

        private NetConnectionResult Check()
        {
            var result = new NetConnectionResult { NetworkInfo = new NetworkInfo() };
            try
            {
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                    .OrderByDescending(n => n.OperationalStatus == OperationalStatus.Up)
                    .FirstOrDefault();
                result.NetworkInfo.DeviceName = nic?.Name ?? "";
                if (nic == null)
                    result.NetConnectionStatus = NetConnectionStatus.NetworkUnavailable;
                else if (nic.OperationalStatus != OperationalStatus.Up || !NetworkInterface.GetIsNetworkAvailable())
                    result.NetConnectionStatus = NetConnectionStatus.Disconnected;
                else
                    result.NetConnectionStatus = nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? NetConnectionStatus.ConnectedWireless : NetConnectionStatus.Connected;
            }
            catch (Exception)
            {
                result.NetConnectionStatus = NetConnectionStatus.Error;
            }

            result.ServerConnectionStatus = CheckServer();
            if (result.ServerConnectionStatus == NetConnectionStatus.ServerConnected && lastServerStatus != NetConnectionStatus.Unknown && lastServerStatus != NetConnectionStatus.ServerConnected && lastServerStatus != NetConnectionStatus.ServerReconnected)
                result.ServerConnectionStatus = NetConnectionStatus.ServerReconnected;
            lastServerStatus = result.ServerConnectionStatus;
            return result;
        }

        /// <summary>Opens and closes a connection with the current settings and a 3 s timeout.</summary>
        private static NetConnectionStatus CheckServer()
        {
            SqlConnectionSettings settings = TetrServerActions.sqlsett;
            if (settings == null) return NetConnectionStatus.ServerError;
            try
            {
                var builder = new SqlConnectionStringBuilder(settings.ConnString) { ConnectTimeout = 3, Pooling = false };
                using (var conn = new SqlConnection(builder.ConnectionString))
                {
                    conn.Open();
                }
                return NetConnectionStatus.ServerConnected;
            }
            catch (SqlException ex)
            {
                // -2 is a timeout; 18456 and 4060 mean the server answered but refused the login or the database.
                if (ex.Number == -2) return NetConnectionStatus.ServerTimeout;
                if (ex.Number == 18456 || ex.Number == 4060) return NetConnectionStatus.ServerRefused;
                return NetConnectionStatus.ServerUnreachable;
            }
            catch (Exception)
            {
                return NetConnectionStatus.ServerError;
            }
        }
    }

    /// <summary>One report of the network monitor.</summary>
    public class NetConnectionResult : EventArgs
    {
        public NetConnectionStatus NetConnectionStatus { get; set; }
        public NetConnectionStatus ServerConnectionStatus { get; set; }
        public NetworkInfo NetworkInfo { get; set; }
    }

    /// <summary>The network adapter the report is about.</summary>
    public class NetworkInfo
    {
        public string DeviceName { get; set; }
    }

    /// <summary>States of the network (first group) and of the database server (Server*).</summary>
    public enum NetConnectionStatus
    {
        Unknown,
        Connecting,
        Limited,
        Reconnecting,
        Disconnected,
        NetworkUnavailable,
        CableUnplugged,
        AdapterDisabled,
        Error,
        Timeout,
        NoInternet,
        Failed,
        Connected,
        ConnectedWireless,
        Ok,
        ServerConnected,
        ServerReconnected,
        ServerAvailable,
        ServerUnreachable,
        ServerTimeout,
        ServerRefused,
        ServerError,
    }
}
