// Stand-in for the device: one simulated motion cube behind the Windows Bluetooth stand-ins.
// It advertises over BLE (SPS and Type-A GATT services) and is paired for classic Bluetooth
// (RFCOMM serial port). It answers the app's start/stop commands by streaming its current tilt,
// which a run or a test sets, at the asked number of samples a second: BinB frames on SPS_SERVER_TX
// or the RFCOMM stream, Type-A blocks on Data, StrA #MEASURE packets on the RFCOMM stream.
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Storage.Streams;

namespace Stubs
{
    public static class SimulatedCube
    {
        public class Identity
        {
            public string Name { get; init; } = "GamesCube";
            public ulong BleAddress { get; init; } = 0xA0C8F1E2D3;
            public string BleAddressText => BleAddress.ToString("X8");
            public string ClassicId => "BTH#" + BleAddressText;
        }

        public static Identity Device { get; } = new();

        private static double tiltX, tiltY, tiltZ = 1.0;

        /// <summary>The acceleration the cube measures, in g.</summary>
        public static void SetTilt(double x, double y, double z)
        {
            lock (Device) { tiltX = x; tiltY = y; tiltZ = z; }
        }

        /// <summary>TOP, BOTTOM, LEFT, RIGHT, FRONT, BACK facing up, or FLAT (no side).</summary>
        public static void SetFace(string face)
        {
            var (x, y, z) = face.ToUpperInvariant() switch
            {
                "TOP" => (0.0, 0.0, 1.0),
                "BOTTOM" => (0.0, 0.0, -1.0),
                "RIGHT" => (1.0, 0.0, 0.0),
                "LEFT" => (-1.0, 0.0, 0.0),
                "BACK" => (0.0, 1.0, 0.0),
                "FRONT" => (0.0, -1.0, 0.0),
                "FLAT" => (0.0, 0.0, 0.0),
                _ => throw new ArgumentException("Unknown face: " + face),
            };
            SetTilt(x, y, z);
        }

        private static (double x, double y, double z) Tilt()
        {
            lock (Device) return (tiltX, tiltY, tiltZ);
        }

        #region Advertising ==========================================================================================

        internal static BluetoothLEAdvertisementReceivedEventArgs Advert()
        {
            var advert = new BluetoothLEAdvertisement { LocalName = Device.Name };
            advert.DataSections.Add(new BluetoothLEAdvertisementDataSection { DataType = 0x01, Data = new ByteBuffer([0x06]) });
            advert.DataSections.Add(new BluetoothLEAdvertisementDataSection { DataType = 0x09, Data = new ByteBuffer(Encoding.ASCII.GetBytes(Device.Name)) });
            return new BluetoothLEAdvertisementReceivedEventArgs { BluetoothAddress = Device.BleAddress, Advertisement = advert };
        }
        #endregion

        #region Encoding =============================================================================================

        /// <summary>BinB frame: 0x02, count, data, XOR of count and data, 0x03.</summary>
        private static byte[] Frame(byte[] data)
        {
            var frame = new List<byte> { 0x02, (byte)data.Length };
            byte xor = (byte)data.Length;
            foreach (var b in data) { frame.Add(b); xor ^= b; }
            frame.Add(xor);
            frame.Add(0x03);
            return frame.ToArray();
        }

        /// <summary>Descriptor 0x01 and X, Y, Z as big-endian Int16 in thousandths of g.</summary>
        private static byte[] AccelFrame()
        {
            var (x, y, z) = Tilt();
            var data = new List<byte> { 0x01 };
            foreach (var v in new[] { x, y, z })
            {
                short s = (short)Math.Round(v * 1000);
                data.Add((byte)(s >> 8));
                data.Add((byte)s);
            }
            return Frame(data.ToArray());
        }

        private static string MeasurePaket()
        {
            var (x, y, z) = Tilt();
            return string.Create(CultureInfo.InvariantCulture, $"#MEASURE[A={x:F3},{y:F3},{z:F3}]");
        }

        private static ushort blockCount;

        /// <summary>
        /// Type-A block: a two-byte count, then four X/Y/Z samples as 11-bit magnitudes (units of
        /// 16 thousandths of g) with a sign bit, packed two values in three bytes: the first
        /// value's low byte; a byte holding the first's high 3 bits and sign (bit 3) and the
        /// second's high 3 bits (bits 4-6) and sign (bit 7); the second's low byte.
        /// </summary>
        private static byte[] TypeABlock()
        {
            var (x, y, z) = Tilt();
            var block = new byte[20];
            blockCount++;
            block[0] = (byte)(blockCount >> 8);
            block[1] = (byte)blockCount;
            double[] values = [x, y, z, x, y, z, x, y, z, x, y, z];
            for (int i = 0; i < 6; i++)
            {
                int a = (int)Math.Min(2047, Math.Round(Math.Abs(values[2 * i]) * 1000 / 16));
                int b = (int)Math.Min(2047, Math.Round(Math.Abs(values[2 * i + 1]) * 1000 / 16));
                block[2 + 3 * i] = (byte)a;
                block[3 + 3 * i] = (byte)((a >> 8) | (values[2 * i] < 0 ? 0x08 : 0) | ((b >> 8) << 4) | (values[2 * i + 1] < 0 ? 0x80 : 0));
                block[4 + 3 * i] = (byte)b;
            }
            return block;
        }
        #endregion

        #region Streaming ============================================================================================

        /// <summary>Calls send as many times as are due at rate per second, until stopped.</summary>
        private sealed class Streamer
        {
            private readonly CancellationTokenSource stop = new();

            public Streamer(double rate, Action send)
            {
                var thread = new Thread(() =>
                {
                    var clock = Stopwatch.StartNew();
                    long sent = 0;
                    while (!stop.IsCancellationRequested)
                    {
                        Thread.Sleep(5);
                        long due = (long)(clock.Elapsed.TotalSeconds * rate);
                        for (; sent < due && !stop.IsCancellationRequested; sent++) send();
                    }
                }) { IsBackground = true, Name = "SimulatedCube" };
                thread.Start();
            }

            public void Stop() => stop.Cancel();
        }
        #endregion

        #region GATT (Bluetooth LE) ==================================================================================

        public static readonly Guid SpsService = Guid.Parse("0783b03e-8535-b5a0-7140-a304d2495cb7");
        public static readonly Guid SpsTx = Guid.Parse("0783b03e-8535-b5a0-7140-a304d2495cb8");
        public static readonly Guid SpsRx = Guid.Parse("0783b03e-8535-b5a0-7140-a304d2495cba");
        public static readonly Guid SpsFlowCtrl = Guid.Parse("0783b03e-8535-b5a0-7140-a304d2495cb9");
        public static readonly Guid TypeAService = Guid.Parse("5cde8410-5dfd-4521-8280-a5f9937cfe3c");
        public static readonly Guid TypeACmd = Guid.Parse("5cde8411-5dfd-4521-8280-a5f9937cfe3c");
        public static readonly Guid TypeAData = Guid.Parse("5cde8415-5dfd-4521-8280-a5f9937cfe3c");

        internal static GattLink OpenGatt(ulong address) => address == Device.BleAddress ? new GattLink() : null;

        internal sealed class GattLink
        {
            private Streamer streamer;
            private bool closed;
            public event Action Lost;
            public List<GattDeviceService> Services { get; } = new();

            public GattLink()
            {
                var tx = Characteristic(SpsTx, GattCharacteristicProperties.Notify);
                var rx = Characteristic(SpsRx, GattCharacteristicProperties.Write | GattCharacteristicProperties.WriteWithoutResponse);
                var data = Characteristic(TypeAData, GattCharacteristicProperties.Notify);
                var cmd = Characteristic(TypeACmd, GattCharacteristicProperties.Write | GattCharacteristicProperties.WriteWithoutResponse);
                // SPS start: BinB frame 01 11 speedHi speedLo, stop: frame 00.
                rx.OnWrite = bytes =>
                {
                    if (bytes.Length >= 5 && bytes[0] == 0x02 && bytes[1] == bytes.Length - 4)
                        Command(bytes.Skip(2).Take(bytes[1]).ToArray(), 1, speed => tx.Notify(AccelFrame()));
                };
                // Type-A start: 01 speedHi speedLo, stop: 00; four samples a block.
                cmd.OnWrite = bytes => Command(bytes, 0, speed => data.Notify(TypeABlock()), 4);
                Services.Add(Service(SpsService, tx, rx, Characteristic(SpsFlowCtrl, GattCharacteristicProperties.Notify | GattCharacteristicProperties.WriteWithoutResponse)));
                Services.Add(Service(TypeAService, cmd, data));
            }

            private void Command(byte[] data, int speedAt, Action<int> send, int perSend = 1)
            {
                streamer?.Stop();
                streamer = null;
                if (closed || data.Length < speedAt + 3 || data[0] != 0x01) return;
                int speed = (data[speedAt + 1] << 8) | data[speedAt + 2];
                if (speed > 0) streamer = new Streamer((double)speed / perSend, () => send(speed));
            }

            private static GattCharacteristic Characteristic(Guid uuid, GattCharacteristicProperties properties) =>
                new() { Uuid = uuid, CharacteristicProperties = properties };

            private static GattDeviceService Service(Guid uuid, params GattCharacteristic[] characteristics)
            {
                var service = new GattDeviceService { Uuid = uuid };
                service.Characteristics.AddRange(characteristics);
                return service;
            }

            public void Close()
            {
                if (closed) return;
                closed = true;
                streamer?.Stop();
                Lost?.Invoke();
            }
        }
        #endregion

        #region RFCOMM (classic Bluetooth) ===========================================================================

        public static bool RfcommOpen { get; private set; }

        internal static Link OpenRfcomm(string hostName) => hostName == Device.ClassicId ? new Link() : null;

        /// <summary>The serial link: the app reads ToApp and writes FromApp.</summary>
        internal sealed class Link
        {
            private Streamer streamer;
            public BytePipe ToApp { get; } = new();
            public BytePipe FromApp { get; } = new();

            public Link()
            {
                RfcommOpen = true;
                new Thread(Listen) { IsBackground = true, Name = "SimulatedCubeRfcomm" }.Start();
            }

            private void Listen()
            {
                int b;
                while ((b = FromApp.ReadByte()) >= 0)
                {
                    // StrA #CMD[C=1;D=A;S=n] or #CMD[C=0]; bytes before '#' (such as a length
                    // prefix) are skipped.
                    if (b == '#')
                    {
                        var text = new StringBuilder("#");
                        while ((b = FromApp.ReadByte()) >= 0 && b != ']') text.Append((char)b);
                        var fields = text.ToString().Split('[').Last().Split(';').Select(f => f.Split('=')).Where(f => f.Length == 2).ToDictionary(f => f[0], f => f[1]);
                        Start(fields.GetValueOrDefault("C") == "1" ? int.Parse(fields.GetValueOrDefault("S", "20")) : 0,
                            () => Send(Encoding.ASCII.GetBytes(MeasurePaket())));
                    }
                    // BinB frame: data 01 11 speedHi speedLo or 00.
                    if (b == 0x02)
                    {
                        int count = FromApp.ReadByte();
                        var data = new byte[Math.Max(0, count)];
                        for (int i = 0; i < data.Length; i++) data[i] = (byte)FromApp.ReadByte();
                        FromApp.ReadByte();
                        FromApp.ReadByte();
                        Start(data.Length >= 4 && data[0] == 0x01 ? (data[2] << 8) | data[3] : 0, () => Send(AccelFrame()));
                    }
                }
            }

            private void Start(int speed, Action send)
            {
                streamer?.Stop();
                streamer = speed > 0 ? new Streamer(speed, send) : null;
            }

            private void Send(byte[] bytes) => ToApp.Write(bytes, 0, bytes.Length);

            public void Close()
            {
                streamer?.Stop();
                ToApp.Close();
                FromApp.Close();
                RfcommOpen = false;
            }
        }

        /// <summary>A one-way byte stream: reads wait for data and end (0) once it is closed.</summary>
        internal sealed class BytePipe : Stream
        {
            private readonly Queue<byte> queue = new();
            private bool closed;

            public override int Read(byte[] buffer, int offset, int count)
            {
                lock (queue)
                {
                    while (queue.Count == 0 && !closed) Monitor.Wait(queue);
                    int n = 0;
                    for (; n < count && queue.Count > 0; n++) buffer[offset + n] = queue.Dequeue();
                    return n;
                }
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                lock (queue)
                {
                    // Writes after closing are dropped without error, where a closed .NET stream
                    // throws ObjectDisposedException.
                    if (closed) return;
                    for (int i = 0; i < count; i++) queue.Enqueue(buffer[offset + i]);
                    Monitor.PulseAll(queue);
                }
            }

            protected override void Dispose(bool disposing)
            {
                lock (queue)
                {
                    closed = true;
                    Monitor.PulseAll(queue);
                }
                base.Dispose(disposing);
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }
        #endregion
    }
}
