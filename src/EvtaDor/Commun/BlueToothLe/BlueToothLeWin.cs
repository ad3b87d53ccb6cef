/*
 * Wraps the Windows Bluetooth LE APIs in static methods that share one adapter, one advertisement
 * watcher and one connected device, and report through the callbacks and State field of
 * BlueToothLeMain. Scan and Connect both run Init first, which caches the default adapter and
 * checks that it supports LE. Scan runs the watcher for a countdown of seconds and passes each
 * advertisement to OnAdvsPacket until that callback, ScanStop or the timeout ends it. Connect
 * stops any watcher, opens the device by its hex address and binds the GATT services and
 * characteristics that ExtDevServsCharsBLE lists by UUID. ReadBytes and WriteBytes find those
 * bound characteristics by name, and Disconnect releases them together with the device.
 */
using System.Runtime.InteropServices.WindowsRuntime;
using System.Xml.Serialization;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace EvtaDor.Commun.BlueToothLe;

internal class BlueToothLeWin
{
    /// <summary>
    /// Cached by the first Init that succeeds in getting it, so later calls skip the async lookup.
    /// </summary>
    static BluetoothAdapter btAdapter;

    /// <summary>
    /// Shared by Scan and Connect: Connect stops and clears it so a pending Scan loop finds nothing
    /// left to stop.
    /// </summary>
    static BluetoothLEAdvertisementWatcher watcher;

    /// <summary>
    /// The device opened by the latest Connect; WriteBytes treats null as "not connected".
    /// </summary>
    static BluetoothLEDevice btLeDevice;

    /// <summary>
    /// Initialize the bluetooth
    /// </summary>
    /// <returns></returns>
    public static async Task<(CommunConsts.EnDone done, string msg)> Init()
    {
        // Both failure paths return NotSupporetd with a null message; only a thrown exception
        // fills the message, prefixed with "[Exp]".
        try
        {
            if (btAdapter == null)
            {
                // A failed lookup leaves the field null, so the next call tries again.
                btAdapter = await BluetoothAdapter.GetDefaultAsync();
            }

            if (btAdapter == null)
            {
                return (CommunConsts.EnDone.NotSupporetd, null);
            }

            if (!btAdapter.IsLowEnergySupported)
            {
                return (CommunConsts.EnDone.NotSupporetd, null);
            }

            return (CommunConsts.EnDone.Ok, null);
        }
        catch (Exception ex)
        {
            return (CommunConsts.EnDone.Exception, $"[Exp] {ex.ToString()}");
        }
    }

    /// <summary>
    /// Will return on Stop from main
    /// </summary>
    /// <param name="timeOut"></param>
    /// <param name="delCountDown"></param>
    /// <returns></returns>
    public static async Task<(CommunConsts.EnDone code, string msg)> Scan(int timeOut = 0, BLEConsts.DelCountDown delCountDown = null)
    {
        var done = CommunConsts.EnDone.None;
        string msg = null;

        // Adapter problems end the scan at once and pass Init's code and message straight back to
        // the caller.
        var (code, msgInit) = await Init();
        if(code != CommunConsts.EnDone.Ok)
        {
            return (code, msgInit);
        }

        // A timeout of 0 means 30 seconds, giving a countdown of 30, 29 ... 1 through
        // delCountDown.
        if (timeOut == 0)
        {
            timeOut = 30;
        }

        // Set from the last OnAdvsPacket result; false means the callback asked to stop, and it
        // also chooses the returned code.
        bool doneExt = false;

        if(watcher == null)
        {
            watcher = new BluetoothLEAdvertisementWatcher();
        }
        // A handler is added to every watcher in use, but each Scan ends by dropping the watcher,
        // so a new Scan's handlers go on a fresh object.
        watcher.Received += (o, e) =>
        {
            if (BlueToothLeMain.OnAdvsPacket != null)
            {
                List<AdvsSection> sections = null;
                // An advertisement with no data sections reaches the callback with sections as
                // null, not as an empty list.
                if (e.Advertisement.DataSections.Count > 0)
                {
                    sections = new List<AdvsSection>();

                    foreach (var section in e.Advertisement.DataSections)
                    {
                        var sec = new AdvsSection
                        {
                            DataType = section.DataType,
                            DataValues = section.Data.ToArray(),
                        };

                        sections.Add(sec);
                    }
                }

                // The address is sent as hex with at least 8 digits; Connect parses the same form
                // back with base 16.
                var (ext, msgAdv) = BlueToothLeMain.OnAdvsPacket(e.BluetoothAddress.ToString("X8"), e.Advertisement.LocalName, sections);
                doneExt = ext;
                msg = msgAdv;

                // Returning false from OnAdvsPacket sets the shared stop flag, so the countdown
                // breaks after its next one-second delay.
                if (!doneExt)
                {
                    BlueToothLeMain.scanStop = true;
                }
            }
        };

        watcher.ScanningMode = BluetoothLEScanningMode.Active;
        // Active mode asks devices for scan responses as well, and extended advertisements are
        // also delivered to Received.
        watcher.AllowExtendedAdvertisements = true;
        BlueToothLeMain.State = BLEConsts.EnState.Searching;
        watcher.Start();

        var i = timeOut;
        // Each pass waits one second before reporting and checking the stop flag, so a stop is
        // noticed up to a second late.
        while (i > 0) //countDown done in Delay
        {
            await Task.Delay(1000);
            if (delCountDown != null)
            {
                delCountDown(i);
            }

            if (BlueToothLeMain.scanStop)
            {
                break;
            }

            i--;
        }

        // Connect may have stopped and dropped the watcher meanwhile.
        watcher?.Stop();
        watcher = null; // to support multi-scan
        BlueToothLeMain.State = BLEConsts.EnState.None;

        // Ok only when the last callback said to go on and the loop ran out; a callback stop, or
        // no packet seen at all, gives Stop.
        if (!doneExt)
        {
            done = CommunConsts.EnDone.Stop;
        }
        else
        {
            done = CommunConsts.EnDone.Ok;
        }

        return (done, msg);
    }

    public static void ScanStop()
    {
        // Only sets the flag; the Scan loop sees it after its current one-second delay and does
        // the teardown itself.
        BlueToothLeMain.scanStop = true;
    }

    /// <summary>
    /// Connect to device
    /// Can run repeatedly before a Disconnect
    /// </summary>
    /// <param name="address"></param>
    /// <returns></returns>
    public static async Task<(CommunConsts.EnDone done, string msg)> Connect(string address)
    {
        var (code, msgInit) = await Init();
        if(code != CommunConsts.EnDone.Ok)
        {
            return (code, msgInit);
        }

        // Scanning is stopped before connecting; a running Scan loop keeps counting and then finds
        // no watcher to stop.
        if (watcher != null)
        {
            watcher.Stop();
            watcher = null;
        }

        BlueToothLeMain.State = BLEConsts.EnState.Connecting;

        // A device from an earlier Connect is released first.
        if (btLeDevice != null)
        {
            btLeDevice.ConnectionStatusChanged -= OnConnectionStatusChanged;
            btLeDevice.Dispose();
        }

        // The address is read as base-16, so "A1B2" opens device 41394; a string that is not hex
        // makes Convert throw, and that exception is not caught here.
        btLeDevice = await BluetoothLEDevice.FromBluetoothAddressAsync(Convert.ToUInt64(address, 16));
        if (btLeDevice == null)
        {
            return (CommunConsts.EnDone.AppErr, "Device not found!");
        }
        btLeDevice.ConnectionStatusChanged += OnConnectionStatusChanged;

        //Get List of services and into View.When connected.
        //Cache mode to get data
        var resultServs = await btLeDevice.GetGattServicesAsync(BluetoothCacheMode.Uncached);
        // Uncached mode reads the services from the device itself and not from the system cache.
        if (resultServs.Status != GattCommunicationStatus.Success)
        {
            return (CommunConsts.EnDone.OsErr, "Services discovery failed!");
        }

        foreach (var service in resultServs.Services)
        {
            // Guid.ToString gives lowercase hyphenated text, so guidStr entries must be written
            // that way to match.
            var guidStr = service.Uuid.ToString();

            var servExt = BlueToothLeMain.ExtDevServsCharsBLE.services.FirstOrDefault(item => item.guidStr == guidStr);
            if (servExt == null)
            {
                // Services the device offers but the configuration does not list are skipped and
                // stay unbound.
                continue;
            }

            servExt.bleService = service;

            GattCharacteristicsResult resultChars = await service.GetCharacteristicsAsync(BluetoothCacheMode.Uncached);
            if (resultChars.Status != GattCommunicationStatus.Success)
            {
                // A failure on any one service aborts the whole Connect, leaving services bound so
                // far in place.
                return (CommunConsts.EnDone.OsErr, "Characteristics discovery failed!");
            }

            foreach(var bleChar in resultChars.Characteristics)
            {
                var charactUuid = bleChar.Uuid.ToString();

                var charExt = servExt.chars.FirstOrDefault(item => item.guidStr == charactUuid);
                if(charExt == null)
                {
                    continue;
                }

                charExt.bleChar = bleChar;

                var charactProps = bleChar.CharacteristicProperties;

                // A subscription is written only when the configuration asks for it and the device
                // supports it; if both Notify and Indicate apply, the Indicate write comes second
                // and replaces the Notify value.
                if (charExt.type.HasFlag(DevCharacteristic.EnType.Notify) && 
                    (charactProps & GattCharacteristicProperties.Notify) == GattCharacteristicProperties.Notify)
                {
                    await bleChar.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.Notify);
                }

                if (charExt.type.HasFlag(DevCharacteristic.EnType.Indicate) && 
                    (charactProps & GattCharacteristicProperties.Indicate) == GattCharacteristicProperties.Indicate)
                {
                    await bleChar.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.Indicate);
                }

                // Finds the configured characteristic by reference to the sender, then calls its
                // own OnReceiveData before the global OnServCharReceiveData; the first match ends
                // the search.
                bleChar.ValueChanged += (GattCharacteristic sender, GattValueChangedEventArgs args) =>
                {
                    foreach (var serv in BlueToothLeMain.ExtDevServsCharsBLE.services)
                    {
                        foreach(var devChar in serv.chars)
                        {
                            if (sender == devChar.bleChar)
                            {
                                if(devChar.OnReceiveData != null)
                                {
                                    devChar.OnReceiveData(args.CharacteristicValue.ToArray());
                                }

                                if(BlueToothLeMain.OnServCharReceiveData != null)
                                {
                                    BlueToothLeMain.OnServCharReceiveData(serv.Name, devChar.Name, args.CharacteristicValue.ToArray());
                                }

                                return;
                            }
                        }
                    }
                };
            }
        }

        // ServsCharsDiscovered is reported separately from Connected, which arrives through
        // OnConnectionStatusChanged.
        if (BlueToothLeMain.OnDeviceState != null)
        {
            BlueToothLeMain.OnDeviceState(BLEConsts.EnState.ServsCharsDiscovered);
        }

        return (CommunConsts.EnDone.Ok, null);
    }

    private static void OnConnectionStatusChanged(BluetoothLEDevice sender, object args)
    {
        if (sender.ConnectionStatus == BluetoothConnectionStatus.Connected)
        {
            BlueToothLeMain.State = BLEConsts.EnState.Connected;
            if (BlueToothLeMain.OnDeviceState != null)
            {
                BlueToothLeMain.OnDeviceState(BlueToothLeMain.State);
            }
        }

        // On disconnection the handler removes itself, so this device object raises no further
        // status events here.
        if (sender.ConnectionStatus == BluetoothConnectionStatus.Disconnected)
        {
            BlueToothLeMain.State = BLEConsts.EnState.Disconnected;
            sender.ConnectionStatusChanged -= OnConnectionStatusChanged;
            if (BlueToothLeMain.OnDeviceState != null)
            {
                BlueToothLeMain.OnDeviceState(BlueToothLeMain.State);
            }
        }
    }

    private static async Task<string> GetCharDescriptor(GattCharacteristic character, ushort uuid16)
    {
        // The 16-bit id is expanded to a full 128-bit UUID on the Bluetooth base before the
        // lookup.
        var resultDescs = await character.GetDescriptorsForUuidAsync(GattDeviceService.ConvertShortIdToUuid(uuid16));
        if (resultDescs == null)
        {
            return null;
        }

        var descriptors = resultDescs.Descriptors;
        if (descriptors == null || descriptors.Count == 0)
        {
            return null;
        }

        // Only the first descriptor matching the UUID is read.
        var attrDesc = descriptors[0];
        if (attrDesc == null)
        {
            return null;
        }

        var readResult = await attrDesc.ReadValueAsync(Windows.Devices.Bluetooth.BluetoothCacheMode.Uncached);
        if (readResult.Status != Windows.Devices.Bluetooth.GenericAttributeProfile.GattCommunicationStatus.Success)
        {
            return null;
        }

        var buffer = readResult.Value.ToArray();
        if(buffer == null)
        {
            return null;
        }

        // The descriptor value is decoded as UTF-8 text.
        return System.Text.Encoding.UTF8.GetString(buffer);
    }

    public static CommunConsts.EnDone Disconnect()
    {
        // This Disconnecting state is the one sent to OnDeviceState at the end; no Disconnected
        // state is set here.
        BlueToothLeMain.State = BLEConsts.EnState.Disconnecting;

        foreach (DevService service in BlueToothLeMain.ExtDevServsCharsBLE.services)
        {
            if(service.bleService != null)
            {
                ((GattDeviceService)service.bleService).Dispose();
                service.bleService = null;
            }
            // Its characteristics go with it, so a later read or write finds none.
            foreach (var charExt in service.chars)
            {
                charExt.bleChar = null;
            }
        }

        if (btLeDevice != null)
        {
            btLeDevice.Dispose();
            btLeDevice = null;
        }

        if (BlueToothLeMain.OnDeviceState != null)
        {
            BlueToothLeMain.OnDeviceState(BlueToothLeMain.State);
        }

        return CommunConsts.EnDone.Ok;
    }

    #region ReadWrite

    public static async Task<bool> WriteBytes(string servName, string charName, byte[] data)
    {
        if (BlueToothLeMain.ExtDevServsCharsBLE != null)
        {
            // A null device means no Connect has succeeded since the last Disconnect, so the write
            // is refused before any lookup.
            if (btLeDevice== null)
            {
                return false;
            }

            // Services and characteristics are looked up by their configured Name here, not by
            // UUID as in Connect.
            var servExt = BlueToothLeMain.ExtDevServsCharsBLE.services.FirstOrDefault(item => item.Name == servName);
            if (servExt == null)
            {
                return false;
            }

            var charExt = servExt.chars.FirstOrDefault(item => item.Name == charName);
            if (charExt == null)
            {
                return false;
            }

            if(charExt.bleChar == null)
            {
                return false;
            }

            try
            {
                // Sends the whole array in one write; true only when the system reports Success.
                var resultWrite = await ((GattCharacteristic)charExt.bleChar).WriteValueAsync(data.AsBuffer());

                return resultWrite == GattCommunicationStatus.Success;
            }
            catch (Exception ex) //Could be localized so rely on code
            {
                return false;
            }
        }

        return false;
    }

    public static async Task<byte[]> ReadBytes(string servName, string charName)
    {
        if (BlueToothLeMain.ExtDevServsCharsBLE != null)
        {
            var servExt = BlueToothLeMain.ExtDevServsCharsBLE.services.FirstOrDefault(item => item.Name == servName);
            if (servExt == null)
            {
                return null;
            }

            var charExt = servExt.chars.FirstOrDefault(item => item.Name == charName);
            if (charExt == null)
            {
                return null;
            }

            if (charExt.bleChar == null)
            {
                return null;
            }

            // Reads from the device itself, not from the system cache.
            var readResult = await ((GattCharacteristic)charExt.bleChar).ReadValueAsync(Windows.Devices.Bluetooth.BluetoothCacheMode.Uncached);
            if (readResult.Status != GattCommunicationStatus.Success)
            {
                return null;
            }

            var data = readResult.Value.ToArray();
            // An empty value returns null, the same as a failed read, so callers cannot tell the
            // two apart.
            if(data == null || data.Length == 0)
            {
                return null;
            }

            return data;
        }

        return null;
    }
    #endregion
}
