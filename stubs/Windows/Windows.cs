// Stand-in for the WinRT APIs the code calls from .NET Framework (Windows.Devices.Bluetooth,
// Windows.Devices.Enumeration, Windows.ApplicationModel). No Bluetooth LE device is present, so
// enumeration finds nothing; the desktop program has no package identity, so Package.Current
// throws as it does for an unpackaged app.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Windows.Devices.Bluetooth
{
    public sealed class BluetoothLEDevice
    {
        private BluetoothLEDevice()
        {
        }

        /// <summary>The query string that selects Bluetooth LE devices.</summary>
        public static string GetDeviceSelector()
        {
            return "System.Devices.Aep.ProtocolId:=\"{bb7bb05e-5972-42b5-94fc-76eaa7084d49}\"";
        }
    }
}

namespace Windows.Devices.Enumeration
{
    public sealed class DeviceInformation
    {
        private DeviceInformation()
        {
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        /// <summary>No device matching the selector is present: completes with an empty collection.</summary>
        public static Task<DeviceInformationCollection> FindAllAsync(string aqsFilter)
        {
            return Task.FromResult(new DeviceInformationCollection(new List<DeviceInformation>()));
        }
    }

    public sealed class DeviceInformationCollection : IReadOnlyList<DeviceInformation>
    {
        private readonly List<DeviceInformation> items;

        internal DeviceInformationCollection(List<DeviceInformation> items)
        {
            this.items = items;
        }

        public DeviceInformation this[int index] => items[index];

        public int Count => items.Count;

        public IEnumerator<DeviceInformation> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}

namespace Windows.ApplicationModel
{
    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
    }

    public sealed class PackageId
    {
        private PackageId()
        {
        }

        public PackageVersion Version { get; private set; }
    }

    public sealed class Package
    {
        private Package()
        {
        }

        public PackageId Id { get; private set; }

        /// <summary>A desktop program installed without a package has no identity: throws.</summary>
        public static Package Current
        {
            get { throw new InvalidOperationException("The process has no package identity."); }
        }
    }
}
