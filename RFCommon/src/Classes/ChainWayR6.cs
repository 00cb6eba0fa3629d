/*
 * Talks to a reader over classic Bluetooth. One method lists discoverable devices as "name
 * |address" strings. The other connects to a given address over the serial-port service and shows
 * the first line it receives. Both create a fresh BluetoothClient in the shared field, replacing
 * whatever the previous call left there.
 */
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.IO;
using System.Windows;

namespace RFCommon.Classes
{
    public class ChainWayR6
    {
        private BluetoothClient _bluetoothClient;

        public List<string> ListNearbyBluetoothDevices()
        {
            _bluetoothClient =  new BluetoothClient();
            var devices = _bluetoothClient.DiscoverDevices().ToArray();
            List<string> devicestrings = new List<string>();
            foreach (var device in devices)
            {
                devicestrings.Add(string.Format("{0} |{1}", device.DeviceName, device.DeviceAddress));
            }
            return devicestrings;

        }




        public void ConnectToRFIDReader(string mac)
        {

            var macAddress = BluetoothAddress.Parse(mac); 

            _bluetoothClient = new BluetoothClient(); 
            // A new discovery runs on every call, and the connection is attempted only when the
            // given address is among the devices found; otherwise the method returns without doing
            // anything.
            var devices = _bluetoothClient.DiscoverDevices();

            foreach (var device in devices)
            {
                if (device.DeviceAddress == macAddress)
                {
                    _bluetoothClient.Connect(macAddress, BluetoothService.SerialPort);
                    // Get the stream for communication
                    using (NetworkStream stream = _bluetoothClient.GetStream())
                    {
                        // Assuming the reader sends data lines
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            
                                // ReadLine blocks until a full line arrives, and only that one
                                // line is read before the stream is disposed.
                                string data = reader.ReadLine();
                                // The message box has to be shown on the UI thread, so the call is
                                // marshalled through the dispatcher; Invoke waits until the box is
                                // closed.
                                Application.Current.Dispatcher.Invoke(() =>
                                { 
                                    DisplayData(data);
                                });
                            
                        }
                    }
                }
            }
        }

        private void DisplayData(string data)
        {
            MessageBox.Show(data);
        }

    }
}
