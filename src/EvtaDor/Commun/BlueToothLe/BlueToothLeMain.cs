/*
 * Wraps the Windows BLE layer in static, platform-neutral calls and keeps the shared state for
 * scanning and disconnecting. Init must run first: it sets the advertisement and device-state
 * handlers, then initialises BlueToothLeWin. During a scan, OnBleAdvsPacket may add a CmnDevInfo
 * to bleDevInfosSearch, which is locked wherever this class reads or changes it. Disconnect and
 * OnBleDeviceState cooperate through forceDisconnect and a semaphore, so a requested disconnect is
 * awaited without an alert while an unrequested one shows one.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Text;

namespace EvtaDor.Commun.BlueToothLe
{
    class BlueToothLeMain
    {
        /// <summary>
        /// Replaces the default duplicate check; its third value alone decides whether the device
        /// is added to the search list.
        /// </summary>
        public delegate (bool found, string messOnError, bool exeptionSearchOnly) DelFilterDevSearchToList(string address, string name, List<AdvsSection> advsSections);

        public static DevServsCharsBLE ExtDevServsCharsBLE { get; set; } = null;

        static public BLEConsts.DelAdvsPacket OnAdvsPacket = null;
        static public BLEConsts.DelAdvsPacketApp OnAdvsPacketApp = null;
        static public BLEConsts.DelDeviceState OnDeviceState = null;
        static public BLEConsts.DelServCharReceiveData OnServCharReceiveData = null;

        public static string devAdrToConnect = null;
        /// <summary>
        /// True only while a Disconnect call is pending; it tells OnBleDeviceState to release the
        /// semaphore instead of showing an alert.
        /// </summary>
        static bool forceDisconnect = false;
        /// <summary>
        /// Created per Disconnect with count 0 and maximum 1, so WaitAsync blocks until the
        /// Disconnected event calls Release once.
        /// </summary>
        public static SemaphoreSlim signalDisConnectYes = null;
        public static bool scanStop = false;

        public static BLEConsts.EnState State { get; set; } = BLEConsts.EnState.None;
        public static ObservableCollection<CmnDevInfo> bleDevInfosSearch = new ObservableCollection<CmnDevInfo>();
        public static DelFilterDevSearchToList OnFilterDevSearchToList = null;

        public static async Task<(CommunConsts.EnDone done, string messOnError)> Init()
        {
            CommunConsts.EnDone done = CommunConsts.EnDone.None;
            string messOnError = null;

            OnAdvsPacket = OnBleAdvsPacket;
            OnDeviceState = OnBleDeviceState;

            // init platform
            (done, messOnError) = await BlueToothLeWin.Init();
            if (done != CommunConsts.EnDone.Ok) return (done, messOnError);


            return (done, messOnError);
        }

        // call AFTER Init()
        public static async Task<(CommunConsts.EnDone done, string messOnError)> Scan(int timeOut = 0, BLEConsts.DelCountDown delCountDown = null)
        {
            CommunConsts.EnDone done = CommunConsts.EnDone.None;
            string messOnError = null;

            // clear before search
            lock (bleDevInfosSearch)
            {
                bleDevInfosSearch.Clear();
            }
            scanStop = false;

            // platform call
            (done, messOnError) = await BlueToothLeWin.Scan(timeOut, delCountDown);
            if (done != CommunConsts.EnDone.Ok) return (done, messOnError);

            return (done, messOnError);
        }

        public static void ScanStop()
        {
            BlueToothLeWin.ScanStop();
        }

        public static async Task<(CommunConsts.EnDone done, string messOnError)> Connect(CmnDevInfo cmnDevInfo)
        {
            CommunConsts.EnDone done = CommunConsts.EnDone.None;
            string messOnError = null;


            // platform specific call - connect to device
            (done, messOnError) = await BlueToothLeWin.Connect(cmnDevInfo.Address);
            if (done != CommunConsts.EnDone.Ok) return (done, messOnError);

            return (done, messOnError);
        }

        // called by all platforms
        public static async Task<(CommunConsts.EnDone done, string messOnError)> Disconnect()
        {
            CommunConsts.EnDone done = CommunConsts.EnDone.None;

            // Created before the flag and the platform call, so a Disconnected event that arrives
            // quickly finds it to release.
            signalDisConnectYes = new SemaphoreSlim(0, 1);

            forceDisconnect = true;
            done = BlueToothLeWin.Disconnect();
            // If the platform rejects the request, the flag and semaphore are undone so a later
            // lost connection still alerts.
            if (done != CommunConsts.EnDone.Ok)
            {
                forceDisconnect = false;
                signalDisConnectYes = null;
                return (done, null);
            }

            // Waits up to 30 seconds for the event; without it the result is ErrTimtOut even
            // though the platform call succeeded.
            bool ready = await signalDisConnectYes.WaitAsync(TimeSpan.FromSeconds(30));
            signalDisConnectYes = null;
            // Cleared here too, so a disconnect that raised no event does not hide the next lost
            // connection.
            forceDisconnect = false;

            done = ready ? CommunConsts.EnDone.Ok : CommunConsts.EnDone.ErrTimtOut;
            return (done, null);
        }


        // called by  all platforms
        public static async Task<CommunConsts.EnDone> WriteBytes(string servName, string charName, params byte[] bytes)
        {
            // The platform result is not inspected; this returns Ok once the write task completes.
            await BlueToothLeWin.WriteBytes( servName, charName, bytes);
            return CommunConsts.EnDone.Ok;
        }


        // called by all platforms
        public static async Task<CommunConsts.EnDone> WriteBytes(string servName, string charName, byte[] bytes, int from, int count)
        {
            // Copies the slice into its own array: for bytes of length 10, from 2 and count 3 it
            // sends bytes[2], bytes[3] and bytes[4]; a range past the end throws from Array.Copy.
            byte[] dataBuf = new byte[count];
            Array.Copy(bytes, from, dataBuf, 0, count);

            await WriteBytes(servName, charName, dataBuf);

            return CommunConsts.EnDone.Ok;
        }

        // called by all platforms
        public static async Task<(CommunConsts.EnDone done, byte[] bytes)> ReadBytes(string servName, string charName)
        {
            byte[] result = null;

            // platform specific call
            result = await BlueToothLeWin.ReadBytes(servName, charName);

            // Ok is returned even when the platform gives back null.
            return (CommunConsts.EnDone.Ok, result);
        }


        // Event from platforms , advets packet data
        private static (bool found, string messOnError) OnBleAdvsPacket(string address, string name, List<AdvsSection> advsSections)
        {
            // The app sees every packet first, whether or not it is kept below.
            if (OnAdvsPacketApp != null) OnAdvsPacketApp(address, name, advsSections);

            bool saveDev = false;

            bool found = true;
            string messError = null;
            bool exeptionSearchOnly = false;

            // Without a filter, a device is kept only if its address is non-blank and not yet in
            // the list, so repeated adverts from one device add it once.
            if (OnFilterDevSearchToList == null)
            {
                if (!string.IsNullOrWhiteSpace(address))
                {

                    CmnDevInfo bleDeviceItem = null;
                    lock (bleDevInfosSearch)
                    {
                        bleDeviceItem = bleDevInfosSearch.FirstOrDefault(item =>
                        {
                            return item.Address == address;
                        });
                    }

                    if (bleDeviceItem == null)
                    {
                        saveDev = true;
                    }
                }
            }
            else
            {
                (found, messError, exeptionSearchOnly) = OnFilterDevSearchToList(address, name, advsSections);
                // With a filter, its third value decides alone and no duplicate check runs, so a
                // filter that answers true every time adds the device every time.
                saveDev = exeptionSearchOnly;
            }

            if (saveDev)
            {
                // When the platform gave no name, the first section of type 0x09 is decoded as
                // ASCII, e.g. bytes 0x41 0x42 give AB.
                if (string.IsNullOrWhiteSpace(name))
                {
                    // check if there is advert name
                    if (advsSections != null && advsSections.Count > 0)
                    {
                        AdvsSection section = advsSections.FirstOrDefault(item => { return item.DataType == (byte)BLEConsts.EnAdvsPaketBlock.Name; });
                        if (section != null)
                        {
                            if (section.DataValues != null && section.DataValues.Length > 0)
                            {
                                name = Encoding.ASCII.GetString(section.DataValues);
                            }
                        }
                    }
                }

                // save device to search device list
                lock (bleDevInfosSearch)
                {
                    // PlatfSpecValue keeps the raw section list of this packet.
                    bleDevInfosSearch.Add(new CmnDevInfo() { Name = name, Address = address, PlatfSpecValue = advsSections });
                }
            }

            // found stays true unless the filter says otherwise, and messError is set only by the
            // filter.
            return (found, messError);
        }

        // Event from platforms , ble device state changed
        private static void OnBleDeviceState(BLEConsts.EnState state)
        {
            // The work is posted to the main thread, where the alert is shown; only Disconnected
            // is handled and every other state is ignored.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (state == BLEConsts.EnState.Disconnected)
                {
                    // A requested disconnect releases the waiting Disconnect call; otherwise the
                    // user gets a lost-connection alert.
                    if (forceDisconnect)
                    {
                        if (signalDisConnectYes != null)
                            signalDisConnectYes.Release();
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("!!! Ztráta spojení !!!", "Spojeni selhalo, zkusi se to znova!", "OK");
                    }
                    // Cleared in both cases, so the next disconnect counts as unrequested unless
                    // Disconnect sets the flag again.
                    forceDisconnect = false;

                }
            });
        }
    }

}
