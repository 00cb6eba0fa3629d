// Stand-in for the CSL reader SDK (CSLibrary): only the members the program calls.
// No CSL reader is reachable from here, so a search finds nothing and raises no
// OnSearchCompleted; the program's "no device found" path runs.
using System;

namespace CSLibrary
{
    /// <summary>The SDK's reader handle; the program only creates one.</summary>
    public class HighLevelInterface
    {
    }
}

namespace CSLibrary.Net
{
    /// <summary>What the finder is doing now.</summary>
    public enum RecvOperation
    {
        Idle,
        Search,
    }

    /// <summary>How a found device is set up on the network.</summary>
    public enum Mode
    {
        TcpServer,
        TcpClient,
        UdpClient,
    }

    /// <summary>Outcome of assigning network settings to a device.</summary>
    public enum AssignResult
    {
        Success,
        Failed,
    }

    /// <summary>An address as raw bytes, as the SDK hands it out.</summary>
    public class DeviceAddress
    {
        public DeviceAddress(byte[] address)
        {
            Address = address;
        }

        public byte[] Address { get; }
    }

    /// <summary>One device answering a search (the SDK's own spelling).</summary>
    public class DeviceInfomation
    {
        public Mode Mode { get; set; }
        public DeviceAddress IPAddress { get; set; }
        public DeviceAddress MACAddress { get; set; }
        public DeviceAddress SubnetMask { get; set; }
        public bool TrustedServerEnabled { get; set; }
        public DeviceAddress TrustedServer { get; set; }
        public string DeviceName { get; set; }
    }

    public class DeviceFinderArgs : EventArgs
    {
        public DeviceFinderArgs(DeviceInfomation found)
        {
            Found = found;
        }

        public DeviceInfomation Found { get; }
    }

    public class ResultArgs : EventArgs
    {
    }

    public class UpdateResultArgs : EventArgs
    {
    }

    public class UpdatePercentArgs : EventArgs
    {
    }

    /// <summary>
    /// Searches the subnet for readers. With no reader present no device answers, so
    /// OnSearchCompleted is never raised; the search runs until Stop.
    /// </summary>
    public class NetFinder
    {
        public event EventHandler<DeviceFinderArgs> OnSearchCompleted;
        public event EventHandler<ResultArgs> OnAssignCompleted;
        public event EventHandler<UpdateResultArgs> OnUpdateCompleted;
        public event EventHandler<UpdatePercentArgs> OnUpdatePercent;

        public RecvOperation Operation { get; private set; } = RecvOperation.Idle;

        public void SearchDevice()
        {
            Operation = RecvOperation.Search;
        }

        public void SearchDevice(System.Net.IPAddress address)
        {
            Operation = RecvOperation.Search;
        }

        public void Stop()
        {
            Operation = RecvOperation.Idle;
        }
    }
}
