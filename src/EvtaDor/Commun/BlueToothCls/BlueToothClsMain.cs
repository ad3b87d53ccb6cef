/*
 * Delegates Bluetooth serial operations to BlueToothClsWin and caches the paired-device list in
 * DevicesBtCls. Connect loads that list when it is empty, then takes the first device whose name
 * matches exactly and whose address contains the given one, ignoring case, and opens it as a
 * serial port. The other methods pass their results straight through.
 */
using EvtaDor.Commun;
using System.Net.Sockets;
using System.IO;
using AppThis.Global;
using Microsoft.Maui.Platform;

namespace EvtaDor.Commun.BlueToothCls
{
    internal class BlueToothClsMain
    {
        public delegate void DelCmnReceive(BinaryReader binReader, bool receiveRun);
        public static List<CmnDevInfo>? DevicesBtCls = null;

        public static DelCmnReceive? OnCmnReceive = null;



        //----- HLAVIČKOVÉ INIT ------------------------------

        public static async Task<(CommunConsts.EnDone EnDone, string? ErrText)> Init()
        {
            CommunConsts.EnDone enDone = CommunConsts.EnDone.None;
            string? ErrText = null;

            (enDone, ErrText) = await BlueToothClsWin.Init();

            return (enDone, ErrText);
        }


        //----- Zjistí parované zařízení a doplní do listu --------

        public static async Task<(CommunConsts.EnDone EnDone, string? ErrText, List<CmnDevInfo> DevInfos)> GetPairedDevices()
        {
            CommunConsts.EnDone enDone = CommunConsts.EnDone.None;
            string? ErrText = null;

            (enDone, ErrText, DevicesBtCls) = await BlueToothClsWin.GetPairedDevices();

            return (enDone, ErrText, DevicesBtCls);
        }



        //-----  Navázání spojení -------------------------------------------

        public static async Task<(CommunConsts.EnDone EnDone, string? ErrText)> Connect(CmnDevInfo cmnDevInfo)
        {
            CommunConsts.EnDone enDone = CommunConsts.EnDone.None;
            string? ErrText = null;

            if (DevicesBtCls == null || DevicesBtCls.Count == 0)
            {
                // The status of this load is dropped; the recheck below reports "Devices-No" if no
                // devices are listed.
                await GetPairedDevices();
            }
            if (DevicesBtCls == null || DevicesBtCls.Count == 0)
            {
                return (CommunConsts.EnDone.AppErr, "Devices-No");
            }

            CmnDevInfo? bluetoothDeviceFind = null;
            foreach (CmnDevInfo bluetoothDeviceOne in DevicesBtCls)
            {
                // An empty name or address acts as a wildcard, so with both empty the first listed
                // device is chosen; no match returns "Device-No".
                if (!string.IsNullOrWhiteSpace(cmnDevInfo.Name))
                {
                    if (bluetoothDeviceOne.Name != cmnDevInfo.Name) continue;
                }
                if (!string.IsNullOrWhiteSpace(cmnDevInfo.Address))
                {
                    if (!bluetoothDeviceOne.Address.ToUpper().Contains(cmnDevInfo.Address.ToUpper())) continue;
                }
                bluetoothDeviceFind = bluetoothDeviceOne;
                break;
            }
            if (bluetoothDeviceFind == null)
            {
                return (CommunConsts.EnDone.AppErr, "Device-No");
            }


            (enDone, ErrText) = await BlueToothClsWin.ConnectAsSerPort(bluetoothDeviceFind);
            return (enDone, ErrText);
        }


        //----- disconnect ---------------------------------------------

        public static CommunConsts.EnDone Disconnect()
        {
            // Reports Ok whatever happens in the lower layer.
            BlueToothClsWin.DisConnect();
            return CommunConsts.EnDone.Ok;
        }


        //----- Zápis         ------------------------------------------

        public static CommunConsts.EnDone WriteBytesFromCount(byte[] data, int from, int count)
        {
            return BlueToothClsWin.WriteBytesFromCount(data, from, count);
        }

        public static CommunConsts.EnDone WriteBytes(params byte[] bytes)
        {
            return BlueToothClsWin.WriteBytes(bytes);
        }

        public static CommunConsts.EnDone WriteString(string data)
        {
            return BlueToothClsWin.WriteString(data);
        }
    }
}
