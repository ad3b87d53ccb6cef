// Stand-in for Windows.Devices.Bluetooth (classic and LE, RFCOMM, advertisements, GATT): the
// members the app's BlueToothClsWin/BlueToothLeWin/CmnDevInfoBtWin call, over the one simulated
// cube of Stubs.SimulatedCube. Notifications arrive only after the client wrote the
// characteristic's configuration descriptor, as on Windows.
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Bluetooth.Rfcomm;
using Windows.Foundation;
using Windows.Networking;
using Windows.Storage.Streams;

namespace Windows.Devices.Bluetooth
{
    public enum BluetoothCacheMode { Cached, Uncached }
    public enum BluetoothConnectionStatus { Disconnected, Connected }
    public enum BluetoothError { Success, RadioNotAvailable, ResourceInUse, DeviceNotConnected, OtherError }

    public class BluetoothAdapter
    {
        public bool IsClassicSupported => true;
        public bool IsLowEnergySupported => true;

        /// <summary>
        /// Always gives an adapter that reports both classic and LE support, unlike Windows, which
        /// gives null when no Bluetooth adapter is present.
        /// </summary>
        public static Task<BluetoothAdapter> GetDefaultAsync() => Task.FromResult(new BluetoothAdapter());
    }

    /// <summary>A classic Bluetooth device.</summary>
    public class BluetoothDevice : IDisposable
    {
        /// <summary>
        /// Gives plain words that only this stub's DeviceInformation.FindAllAsync understands,
        /// unlike Windows, which gives an AQS query string.
        /// </summary>
        public static string GetDeviceSelectorFromPairingState(bool pairingState) => pairingState ? "paired" : "unpaired";

        public static string GetDeviceSelectorFromConnectionStatus(BluetoothConnectionStatus connectionStatus) =>
            connectionStatus == BluetoothConnectionStatus.Connected ? "connected" : "disconnected";

        public static Task<BluetoothDevice> FromIdAsync(string deviceId) =>
            Task.FromResult(deviceId == Stubs.SimulatedCube.Device.ClassicId ? new BluetoothDevice() : null);

        /// <summary>The cube offers the serial port profile only.</summary>
        public Task<RfcommDeviceServicesResult> GetRfcommServicesForIdAsync(RfcommServiceId serviceId, BluetoothCacheMode cacheMode)
        {
            var result = new RfcommDeviceServicesResult();
            if (serviceId.Uuid == RfcommServiceId.SerialPort.Uuid)
                result.Services.Add(new RfcommDeviceService { ConnectionHostName = new HostName(Stubs.SimulatedCube.Device.ClassicId), ConnectionServiceName = serviceId.Uuid.ToString() });
            return Task.FromResult(result);
        }

        /// <summary>
        /// Empty here, unlike Windows, where it releases the device object.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>A Bluetooth LE device: the cube's GATT services.</summary>
    public class BluetoothLEDevice : IDisposable
    {
        private readonly Stubs.SimulatedCube.GattLink link;

        private BluetoothLEDevice(Stubs.SimulatedCube.GattLink link)
        {
            this.link = link;
            // As on Windows, the status change arrives later on another thread.
            link.Lost += () => Task.Delay(200).ContinueWith(_ => SetStatus(BluetoothConnectionStatus.Disconnected));
        }

        public BluetoothConnectionStatus ConnectionStatus { get; private set; } = BluetoothConnectionStatus.Disconnected;
        public event TypedEventHandler<BluetoothLEDevice, object> ConnectionStatusChanged;

        public static Task<BluetoothLEDevice> FromBluetoothAddressAsync(ulong bluetoothAddress)
        {
            var link = Stubs.SimulatedCube.OpenGatt(bluetoothAddress);
            return Task.FromResult(link == null ? null : new BluetoothLEDevice(link));
        }

        public Task<GattDeviceServicesResult> GetGattServicesAsync(BluetoothCacheMode cacheMode)
        {
            // The cache mode is ignored here. The status changes and the event fires at once, on
            // the calling thread.
            SetStatus(BluetoothConnectionStatus.Connected);
            return Task.FromResult(new GattDeviceServicesResult { Services = link.Services });
        }

        private void SetStatus(BluetoothConnectionStatus status)
        {
            if (ConnectionStatus == status) return;
            ConnectionStatus = status;
            ConnectionStatusChanged?.Invoke(this, null);
        }

        public void Dispose() => link.Close();
    }
}

namespace Windows.Devices.Bluetooth.Rfcomm
{
    public class RfcommServiceId
    {
        public static RfcommServiceId SerialPort { get; } = FromUuid(Guid.Parse("00001101-0000-1000-8000-00805f9b34fb"));
        public Guid Uuid { get; private set; }

        public static RfcommServiceId FromUuid(Guid uuid) => new() { Uuid = uuid };
    }

    public class RfcommDeviceService
    {
        public HostName ConnectionHostName { get; internal set; }
        public string ConnectionServiceName { get; internal set; }
    }

    public class RfcommDeviceServicesResult
    {
        public BluetoothError Error { get; internal set; } = BluetoothError.Success;
        public List<RfcommDeviceService> Services { get; } = new();
    }
}

namespace Windows.Devices.Bluetooth.Advertisement
{
    public enum BluetoothLEScanningMode { Passive, Active }

    public class BluetoothLEAdvertisementDataSection
    {
        public byte DataType { get; internal set; }
        public IBuffer Data { get; internal set; }
    }

    public class BluetoothLEAdvertisement
    {
        public string LocalName { get; internal set; } = string.Empty;
        public List<BluetoothLEAdvertisementDataSection> DataSections { get; } = new();
    }

    public class BluetoothLEAdvertisementReceivedEventArgs
    {
        public ulong BluetoothAddress { get; internal set; }
        public BluetoothLEAdvertisement Advertisement { get; internal set; }
    }

    /// <summary>While started, reports the cube's advert twice a second on a thread of its own.</summary>
    public class BluetoothLEAdvertisementWatcher
    {
        private Timer timer;

        public BluetoothLEScanningMode ScanningMode { get; set; }
        public bool AllowExtendedAdvertisements { get; set; }
        public event TypedEventHandler<BluetoothLEAdvertisementWatcher, BluetoothLEAdvertisementReceivedEventArgs> Received;

        /// <summary>
        /// ScanningMode and AllowExtendedAdvertisements are ignored. A timer reports the simulated
        /// cube's advert after 100 ms and then every 500 ms.
        /// </summary>
        public void Start() => timer ??= new Timer(_ => Received?.Invoke(this, Stubs.SimulatedCube.Advert()), null, 100, 500);

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    [Flags]
    public enum GattCharacteristicProperties { None = 0, Read = 2, WriteWithoutResponse = 4, Write = 8, Notify = 16, Indicate = 32 }
    public enum GattClientCharacteristicConfigurationDescriptorValue { None, Notify, Indicate }
    public enum GattCommunicationStatus { Success, Unreachable, ProtocolError, AccessDenied }

    public class GattDeviceServicesResult
    {
        public GattCommunicationStatus Status { get; internal set; } = GattCommunicationStatus.Success;
        public IReadOnlyList<GattDeviceService> Services { get; internal set; }
    }

    public class GattCharacteristicsResult
    {
        public GattCommunicationStatus Status { get; internal set; } = GattCommunicationStatus.Success;
        public IReadOnlyList<GattCharacteristic> Characteristics { get; internal set; }
    }

    public class GattDescriptorsResult
    {
        public IReadOnlyList<GattDescriptor> Descriptors { get; internal set; }
    }

    public class GattReadResult
    {
        public GattCommunicationStatus Status { get; internal set; }
        public IBuffer Value { get; internal set; }
    }

    public class GattValueChangedEventArgs
    {
        public IBuffer CharacteristicValue { get; internal set; }
    }

    public class GattDescriptor
    {
        /// <summary>
        /// Always fails as Unreachable here, unlike Windows, which reads the descriptor from the
        /// device.
        /// </summary>
        public Task<GattReadResult> ReadValueAsync(BluetoothCacheMode cacheMode) =>
            Task.FromResult(new GattReadResult { Status = GattCommunicationStatus.Unreachable });
    }

    public class GattDeviceService : IDisposable
    {
        public Guid Uuid { get; internal set; }
        internal List<GattCharacteristic> Characteristics { get; } = new();

        public static Guid ConvertShortIdToUuid(ushort shortId) => new($"0000{shortId:x4}-0000-1000-8000-00805f9b34fb");

        public Task<GattCharacteristicsResult> GetCharacteristicsAsync(BluetoothCacheMode cacheMode) =>
            Task.FromResult(new GattCharacteristicsResult { Characteristics = Characteristics });

        public void Dispose() { }
    }

    public class GattCharacteristic
    {
        internal Action<byte[]> OnWrite;
        internal bool Notifying;

        public Guid Uuid { get; internal set; }
        public GattCharacteristicProperties CharacteristicProperties { get; internal set; }
        public event TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> ValueChanged;

        public Task<GattCommunicationStatus> WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue value)
        {
            // Always reports Success here, even for a characteristic that cannot notify. Indicate
            // turns delivery off here rather than on.
            Notifying = value == GattClientCharacteristicConfigurationDescriptorValue.Notify && CharacteristicProperties.HasFlag(GattCharacteristicProperties.Notify);
            return Task.FromResult(GattCommunicationStatus.Success);
        }

        /// <summary>
        /// Always gives an empty list here, whatever descriptors the characteristic has.
        /// </summary>
        public Task<GattDescriptorsResult> GetDescriptorsForUuidAsync(Guid uuid) =>
            Task.FromResult(new GattDescriptorsResult { Descriptors = new List<GattDescriptor>() });

        public Task<GattCommunicationStatus> WriteValueAsync(IBuffer value)
        {
            if (OnWrite == null) return Task.FromResult(GattCommunicationStatus.ProtocolError);
            OnWrite(value.Bytes);
            return Task.FromResult(GattCommunicationStatus.Success);
        }

        /// <summary>
        /// Always gives Success with an empty value here, without asking the device or checking the
        /// Read property.
        /// </summary>
        public Task<GattReadResult> ReadValueAsync(BluetoothCacheMode cacheMode) =>
            Task.FromResult(new GattReadResult { Status = GattCommunicationStatus.Success, Value = new ByteBuffer([]) });

        /// <summary>The device sends a value: delivered only while notifications are on.</summary>
        internal void Notify(byte[] value)
        {
            if (Notifying) ValueChanged?.Invoke(this, new GattValueChangedEventArgs { CharacteristicValue = new ByteBuffer(value) });
        }
    }
}
