/*
 * Declares the shared BLE vocabulary: plain containers for a device's discovered services and
 * characteristics, the callback delegate types passed between layers, and enums for advertisement
 * block types, manufacturer-data offsets, connection states and serial-number command bytes.
 */
using System.Collections.Generic;

namespace EvtaDor.Commun.BlueToothLe
{
    public class DevServsCharsBLE
    {
        public List<DevService> services;
    }

    public class DevService
    {
        public string guidStr = string.Empty;
        public string Name = string.Empty;
        public System.Guid guid;
        /// <summary>
        /// The platform service and characteristic objects are stored as object, so users must cast
        /// them back to the platform type.
        /// </summary>
        public object bleService;
        public List<DevCharacteristic> chars;
    }

    public class DevCharacteristic
    {
        public string Name { get; set; } = string.Empty;
        public string guidStr = string.Empty;
        public System.Guid guid = System.Guid.Empty;
        public object bleChar;
        public delegate void DelReceiveData(byte[] data);
        public DelReceiveData OnReceiveData;
        public enum EnType
        {
            None = 0,
            Notify = 1,
            Indicate = 2,
            /// <summary>
            /// Notify | 4 evaluates to 5, so this value also carries the Notify bit.
            /// </summary>
            WriteWithoutResponse = Notify | 4,
        }

        public EnType type;
    }

    public class BLEConsts
    {
        public delegate void DelServCharReceiveData(string servName, string charName, byte[] data);

        public delegate void DelDeviceState(EnState state);
        public delegate (bool found, string messOnError) DelAdvsPacket(string address, string name, List<AdvsSection> advsSections);

        public delegate void DelAdvsPacketApp(string address, string name, List<AdvsSection> advsSections);

        public delegate void DelCountDown(int value);

        public delegate void DelReceiveDataUni(string servName, string charName, byte[] data, int count);

        /// <summary>
        /// Values match the standard advertising data types: 0x01 flags, 0x09 complete local name,
        /// 0xFF manufacturer specific data; BlueToothLeMain looks up 0x09 to fill a missing device
        /// name.
        /// </summary>
        public enum EnAdvsPaketBlock : byte
        {
            None = 0,
            Flags = 1,
            Name = 0x09,
            ManufSpecData = 0xff,
        }

        /// <summary>
        /// Several names share a value (0 and 1 each appear twice), so casting a number back to
        /// this enum yields only one of the names.
        /// </summary>
        public enum EnManufSpecBlock : byte
        {
            ProjectIDHigh = 0,
            ProjectIDLow = 1,
            ProductType = 0,
            ProductModel = 1,
            ProductSerNum = 2,
            Flags = 14,
            ProductVerSW = 15,
            Battery = 16,
        }

        public enum EnState
        {
            None = 0,
            Searching = 1,
            Connecting = 2,
            Connected = 3,
            Disconnecting = 4,
            Disconnected = 5,
            ServsCharsDiscovered = 6,
        }

        public enum EnFlags
        {
            None = 0,
            DFU = 1,
        }


        public enum EnDevSerNumType
        {
            None = 0,
            This = 0x20,
            Take = 0x40,
            MaskVal = 0x0f,
            MaskCmd = 0xf0,
        }

        /// <summary>
        /// The high nibble carries the command and the low nibble the value: for 0x23, MaskCmd
        /// leaves 0x20 (Device) and MaskVal leaves 3.
        /// </summary>
        public enum EnProdSerNumType : byte
        {
            None = 0,
            Device = 0x20,
            SerNums = 0x40,
            Take = 0x80,
            MaskVal = 0x0f,
            MaskCmd = 0xf0,
        }
    }
}
