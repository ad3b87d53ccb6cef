// Stand-in for Windows.Devices.Enumeration: device queries answered from the simulated cube
// (Stubs.SimulatedCube), which is paired for classic Bluetooth.
namespace Windows.Devices.Enumeration
{
    public class DeviceInformationPairing
    {
        public bool IsPaired { get; internal set; }
    }

    public class DeviceInformation
    {
        public string Id { get; internal set; }
        public string Name { get; internal set; }
        public DeviceInformationPairing Pairing { get; } = new();

        /// <summary>
        /// Selectors made by BluetoothDevice.GetDeviceSelectorFrom...: "paired" or "connected".
        /// </summary>
        public static Task<IReadOnlyList<DeviceInformation>> FindAllAsync(string selector)
        {
            var result = new List<DeviceInformation>();
            var cube = Stubs.SimulatedCube.Device;
            if (selector == "paired" || (selector == "connected" && Stubs.SimulatedCube.RfcommOpen))
                result.Add(new DeviceInformation { Id = cube.ClassicId, Name = cube.Name, Pairing = { IsPaired = true } });
            return Task.FromResult<IReadOnlyList<DeviceInformation>>(result);
        }
    }
}
