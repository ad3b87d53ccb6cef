/*
 * Drives a classic Bluetooth serial link on Windows, with static state shared by all its methods.
 * Init checks that a default adapter with classic support exists. GetPairedDevices lists paired
 * devices and flags which ones are connected. ConnectAsSerPort opens an RFCOMM socket to one of
 * them, wraps its streams in a binary reader and writer, and starts a task that hands the reader
 * to BlueToothClsMain.OnCmnReceive. The write methods work only between a successful connect and
 * DisConnect. Most failures come back as an EnDone code plus text, while exceptions from the
 * writes are left uncaught.
 */
using Windows.Networking.Sockets;
using Windows.Devices.Bluetooth.Rfcomm;
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.Advertisement;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using Windows.Devices.Enumeration;
using System.IO;
using Windows.Storage.Streams;


namespace EvtaDor.Commun.BlueToothCls
{
    class BlueToothClsWin
    {
        static BluetoothAdapter btAdapter = null;
        /// <summary>
        /// The device, socket, reader and writer are set together by ConnectAsSerPort, and every
        /// write method refuses with OsErr unless the device, socket and writer are all non-null.
        /// </summary>
        static BluetoothDevice btDevice = null;
        static StreamSocket btSocket = null;
        static BinaryReader btBinReader = null;
        static BinaryWriter btBinWriter = null;
        static Task clientReceiveTask = null;
        /// <summary>
        /// Set true just before the receive task starts and false by DisConnect; ClientReceive
        /// passes the value it holds at that moment to the handler.
        /// </summary>
        static bool clientReceiveRun = false;

        /// <summary>
        /// Returns NotSupporetd when there is no default adapter or it lacks classic (non-LE)
        /// support, which the RFCOMM connect below needs; messOnError is set only on Exception.
        /// </summary>
        public static async Task<(CommunConsts.EnDone done, string messOnError)> Init()
        {
            try
            {
                // check if adapter exists
                btAdapter = await BluetoothAdapter.GetDefaultAsync();
                if (btAdapter == null) return (CommunConsts.EnDone.NotSupporetd, null);

                if (!btAdapter.IsClassicSupported)
                {
                    return (CommunConsts.EnDone.NotSupporetd, null);
                }

                return (CommunConsts.EnDone.Ok, null);

            }
            catch (Exception e)
            {
                return (CommunConsts.EnDone.Exception, "[Exp] " + e.ToString());
            }
        }

        public static async Task<(CommunConsts.EnDone done, string messOnError, List<CmnDevInfo> devInfoBtPaireds)> GetPairedDevices()
        {
            try
            {
                // Two queries: every paired device, and every currently connected one, which is
                // used below to flag each paired entry.
                var paired = await DeviceInformation.FindAllAsync(BluetoothDevice.GetDeviceSelectorFromPairingState(true));
                var connected = await DeviceInformation.FindAllAsync(BluetoothDevice.GetDeviceSelectorFromConnectionStatus(BluetoothConnectionStatus.Connected));

                // With nothing paired the list comes back null, not empty, so callers must check
                // for null even when the code is Ok.
                if (paired == null || paired.Count == 0) return (CommunConsts.EnDone.Ok, null, null);

                List<CmnDevInfo> result = new List<CmnDevInfo>();
                foreach (var devicePaired in paired)
                {
                    // Connected is true when the same Id is in the connected set, e.g. paired A
                    // and B with only B connected gives A false and B true; PlatfSpecValue keeps
                    // the DeviceInformation that ConnectAsSerPort casts back.
                    result.Add(new CmnDevInfoBtWin() { PlatfSpecValue = devicePaired, Connected = connected.Any(x => x.Id == devicePaired.Id) });
                }

                return (CommunConsts.EnDone.Ok, null, result.Count == 0 ? null : result);

            }
            catch (Exception e)
            {

                return (CommunConsts.EnDone.Exception, "[Exp] " + e.ToString(), null);
            }

        }

        /// <summary>
        /// Expects a CmnDevInfo whose PlatfSpecValue is a DeviceInformation, as GetPairedDevices
        /// builds; any other object makes the cast throw, which ends in the catch and a second
        /// DisConnect.
        /// </summary>
        public static async Task<(CommunConsts.EnDone done, string messOnError)> ConnectAsSerPort(CmnDevInfo cmnDevInfo)
        {
            // A link from an earlier Connect is released first.
            DisConnect();
            try
            {
                btDevice = await BluetoothDevice.FromIdAsync(((DeviceInformation)cmnDevInfo.PlatfSpecValue).Id);
                if (btDevice == null)
                {
                    return (CommunConsts.EnDone.OsErr, "Device-No");
                }

                // The UUID is the standard Serial Port Profile service id; Uncached makes the
                // device be queried afresh instead of using cached results.
                var services = await btDevice.GetRfcommServicesForIdAsync(RfcommServiceId.FromUuid(Guid.Parse("00001101-0000-1000-8000-00805f9b34fb")), BluetoothCacheMode.Uncached);
                // A null or empty result is reported before the error code is read, so a failed
                // query with no services reads as RfCommService-No.
                if (services == null || services.Services.Count == 0)
                {
                    return (CommunConsts.EnDone.OsErr, "RfCommService-No");
                }

                if (services.Error != BluetoothError.Success)
                {
                    return (CommunConsts.EnDone.OsErr, "RfCommService-Err");
                }

                // Only the first matching serial-port service is used.
                var service = services.Services[0];
                btSocket = new StreamSocket();
                await btSocket.ConnectAsync(service.ConnectionHostName, service.ConnectionServiceName);
                btBinReader = new(btSocket.InputStream.AsStreamForRead());
                btBinWriter = new(btSocket.OutputStream.AsStreamForWrite());

                // The flag is set before the task starts so ClientReceive hands true to the
                // handler.
                clientReceiveRun = true;
                clientReceiveTask = new Task(ClientReceive);
                clientReceiveTask.Start();

                return (done: CommunConsts.EnDone.Ok, null);
            }
            catch (Exception e)
            {
                // What this attempt opened is released.
                DisConnect();
                return (CommunConsts.EnDone.Exception, "[Exp] " + e.ToString());
            }
        }

        /// <summary>
        /// Works with nothing open, since each field is released only if set; the reader and writer
        /// fields stay assigned, yet writes still return OsErr because the socket and device become
        /// null.
        /// </summary>
        public static CommunConsts.EnDone DisConnect()
        {
            clientReceiveRun = false;
            if (btSocket != null) { btSocket.Dispose(); btSocket = null; }
            if (btDevice != null) { btDevice.Dispose(); btDevice = null; }

            return CommunConsts.EnDone.Ok;
        }

        /// <summary>
        /// Sends count bytes starting at index from and flushes at once; an out-of-range from or
        /// count throws from BinaryWriter and is not caught here.
        /// </summary>
        public static CommunConsts.EnDone WriteBytesFromCount(byte[] data, int from, int count)
        {
            if (btDevice == null || btSocket == null || btBinWriter == null) return CommunConsts.EnDone.OsErr;

            btBinWriter.Write(data, from, count);
            btBinWriter.Flush();

            return CommunConsts.EnDone.Ok;
        }


        public static CommunConsts.EnDone WriteBytes(params byte[] values)
        {
            if (btDevice == null || btSocket == null || btBinWriter == null) return CommunConsts.EnDone.OsErr;

            btBinWriter.Write(values);
            btBinWriter.Flush();

            return CommunConsts.EnDone.Ok;
        }


        /// <summary>
        /// BinaryWriter sends the string length-prefixed: a 7-bit-encoded length, then UTF-8 bytes,
        /// so "hi" goes out as 0x02 0x68 0x69 and the peer receives the prefix too.
        /// </summary>
        public static CommunConsts.EnDone WriteString(string data)
        {
            if (btDevice == null || btSocket == null || btBinWriter == null) return CommunConsts.EnDone.OsErr;

            btBinWriter.Write(data);
            btBinWriter.Flush();

            return CommunConsts.EnDone.Ok;
        }


        /// <summary>
        /// Runs on the task started by ConnectAsSerPort and does nothing if no handler is
        /// registered.
        /// </summary>
        private static void ClientReceive()
        {
            if (BlueToothClsMain.OnCmnReceive != null)
                BlueToothClsMain.OnCmnReceive(btBinReader, clientReceiveRun);
        }




    }
}
