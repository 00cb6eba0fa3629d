// Stand-in for 32feet.NET (InTheHand.Net, .Bluetooth, .Sockets): Bluetooth addresses, service
// ids and a client whose radio finds no device in range. Discovery returns nothing, a connection
// is refused and a client that never connected has no stream, so the callers' "no devices
// found" / error paths run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Sockets;

namespace InTheHand.Net
{
    /// <summary>A 48-bit Bluetooth device address.</summary>
    public sealed class BluetoothAddress : IEquatable<BluetoothAddress>
    {
        private readonly ulong value;

        public BluetoothAddress(ulong address)
        {
            value = address & 0xFFFFFFFFFFFFUL;
        }

        /// <summary>
        /// Reads twelve hex digits, written together or in six pairs separated by ':' or '-'
        /// (for example 00:11:22:AA:BB:CC). Anything else throws FormatException.
        /// </summary>
        public static BluetoothAddress Parse(string bluetoothString)
        {
            if (bluetoothString == null)
            {
                throw new ArgumentNullException(nameof(bluetoothString));
            }
            string s = bluetoothString.Trim();
            if (s.Length == 17)
            {
                char sep = s[2];
                if (sep != ':' && sep != '-')
                {
                    throw new FormatException("Bluetooth address is not in a known format.");
                }
                for (int i = 2; i < 17; i += 3)
                {
                    if (s[i] != sep)
                    {
                        throw new FormatException("Bluetooth address is not in a known format.");
                    }
                }
                s = s.Replace(sep.ToString(), "");
            }
            ulong parsed;
            if (s.Length != 12 || !ulong.TryParse(s, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out parsed))
            {
                throw new FormatException("Bluetooth address is not in a known format.");
            }
            return new BluetoothAddress(parsed);
        }

        public bool Equals(BluetoothAddress other) => !(other is null) && other.value == value;

        public override bool Equals(object obj) => Equals(obj as BluetoothAddress);

        public override int GetHashCode() => value.GetHashCode();

        public static bool operator ==(BluetoothAddress a, BluetoothAddress b) => a is null ? b is null : a.Equals(b);

        public static bool operator !=(BluetoothAddress a, BluetoothAddress b) => !(a == b);

        /// <summary>Twelve upper-case hex digits, no separators.</summary>
        public override string ToString() => value.ToString("X12");
    }
}

namespace InTheHand.Net.Bluetooth
{
    /// <summary>Bluetooth service class ids.</summary>
    public static class BluetoothService
    {
        /// <summary>Serial Port Profile (SPP).</summary>
        public static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
    }
}

namespace InTheHand.Net.Sockets
{
    /// <summary>A device found by discovery.</summary>
    public class BluetoothDeviceInfo
    {
        public BluetoothDeviceInfo(BluetoothAddress address, string deviceName)
        {
            DeviceAddress = address;
            DeviceName = deviceName;
        }

        public BluetoothAddress DeviceAddress { get; }

        public string DeviceName { get; }
    }

    public class BluetoothClient
    {
        /// <summary>No Bluetooth device is in range: returns an empty list.</summary>
        public IReadOnlyCollection<BluetoothDeviceInfo> DiscoverDevices()
        {
            return new List<BluetoothDeviceInfo>();
        }

        /// <summary>No device answers: the connection is refused.</summary>
        public void Connect(BluetoothAddress address, Guid service)
        {
            throw new SocketException((int)SocketError.ConnectionRefused);
        }

        /// <summary>The client never connected, so there is no stream: throws.</summary>
        public NetworkStream GetStream()
        {
            throw new InvalidOperationException("The client is not connected.");
        }
    }
}
