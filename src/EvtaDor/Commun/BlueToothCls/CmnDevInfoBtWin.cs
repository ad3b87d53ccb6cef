/*
 * Adapts a Windows DeviceInformation held in PlatfSpecValue to the common device-info shape: Name
 * and Bonded read its name and pairing state, Address returns its Id string, and each falls back
 * to null or false when no value is set.
 */
using Windows.Storage.Streams;
using Windows.Networking.Sockets;
using Windows.Devices.Bluetooth.Rfcomm;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Devices.Bluetooth;
using Windows.Devices.Enumeration;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace EvtaDor.Commun.BlueToothCls
{
    public class CmnDevInfoBtWin : CmnDevInfo
    {
        public override string Name { get { if (PlatfSpecValue != null) return ((DeviceInformation)PlatfSpecValue).Name; else return null; } }
        public override string Address { get { if (PlatfSpecValue != null) return ((DeviceInformation)PlatfSpecValue).Id; else return null; } }
        public override bool Bonded { get { if (PlatfSpecValue != null) return ((DeviceInformation)PlatfSpecValue).Pairing.IsPaired; else return false; } }
    }
}
