/*
 * Finds Bluetooth LE devices through the Windows device enumeration API and returns each one as
 * "name|id". Unlike the classic Bluetooth listing, there is no space before the separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth; 
using Windows.Devices.Enumeration;

namespace RFCommon.Classes
{
    public class ChainWay_R6_LE_UWP
    {

        public async Task<List<string>> DiscoverBLEDevicesAsync()
        {
            // Get the selector for Bluetooth LE devices
            var selector = BluetoothLEDevice.GetDeviceSelector();
             
            var devices = await DeviceInformation.FindAllAsync(selector);

            var devicestrings = devices.Select(device => $"{device.Name}|{device.Id}").ToList();

            return devicestrings;
        }
    }


    
    
}
