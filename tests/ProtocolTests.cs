/*
 * Checks the two packet formats on their own. StrA text packets are built with the Out* calls,
 * picked out of a byte stream that holds noise and split pieces, and read back field by field.
 * BinB frames are built and checked, and a frame with a bad checksum is dropped. Finally a BinB
 * measurement with extra fields is decoded into the global acceleration values and fires the data
 * callback once.
 */
using EvtaDor.Protocols;

namespace GamesCube.Tests;

public class ProtocolTests
{
    [Fact]
    public void StrAPacketsAreBuiltAndReadAcrossCalls()
    {
        // Fields added between OutBeginAdrType and OutEnd make up "#TYPE[name=value;...]".
        var send = new ProtocolStrA.PaketInOut();
        send.OutBeginAdrType("CMD");
        send.OutAddNameInt("C", 1);
        send.OutAddNameString("D", "A");
        send.OutAddNameInt("S", 20);
        Assert.Equal("#CMD[C=1;D=A;S=20]", send.OutEnd());
        Assert.Equal("#CMD[C=0]", send.OutSimpleAdrTypeCmdData("CMD", 0, new int[0]));

        // Noise before '#' is skipped; a packet may arrive in pieces.
        var check = new ProtocolStrA.PaketRecvCheck();
        // Bytes are fed one at a time. The packet is split after "-0.5", and the trailing "#M"
        // starts a packet that never completes, so only one is ready.
        var ready = new List<string>();
        foreach (var b in "x\u0005#MEASURE[A=0.01,-0.5".Select(c => (byte)c).Concat("2,0.98]#M".Select(c => (byte)c)))
            if (check.RecvByte(b)) ready.Add(check.GetPaket());
        Assert.Equal(["#MEASURE[A=0.01,-0.52,0.98]"], ready);

        var read = new ProtocolStrA.PaketInOut();
        read.InFromString(ready[0]);
        // B is reported absent; after A is found, three doubles are read in order.
        Assert.False(read.InIsNameGroup("B"));
        Assert.True(read.InIsNameGroup("A"));
        Assert.Equal([0.01, -0.52, 0.98], new[] { read.InGetNameDbl(), read.InGetNameDbl(), read.InGetNameDbl() });
    }

    [Fact]
    public void BinBFramesCarryXorAndBadFramesAreDropped()
    {
        var (frame, pos, cnt) = new ProtocolBinB.PaketInOut().OutSimpleBytes([0x01, 0x11, 0x00, 0x14]);
        // The frame is 0x02, the length 4, the payload, the XOR of the length and the payload
        // bytes, then 0x03. Here 0x04^0x01^0x11^0x14 = 0x00, and the 0x00 payload byte does not
        // change it.
        Assert.Equal(new byte[] { 0x02, 0x04, 0x01, 0x11, 0x00, 0x14, 0x04 ^ 0x01 ^ 0x11 ^ 0x14, 0x03 }, frame.Skip(pos).Take(cnt));

        var check = new ProtocolBinB.PaketRecvCheck();
        byte[] good = [0x02, 0x07, 0x01, 0x03, 0xE8, 0xFE, 0x0C, 0x00, 0x00, 0, 0x03];
        // The payload is 0x01, 0x03E8 = 1000, 0xFE0C = −500 and 0x0000 = 0, read high byte first
        // as signed 16-bit values. The checksum covers the length byte and the payload.
        good[9] = (byte)(0x07 ^ 0x01 ^ 0x03 ^ 0xE8 ^ 0xFE ^ 0x0C);
        byte[] corrupt = (byte[])good.Clone();
        // Inverting the checksum makes the first frame fail. Only one frame may come out ready,
        // which shows the receiver dropped the bad frame and still accepted the good one that
        // follows.
        corrupt[9] ^= 0xFF;
        int readyCount = 0;
        foreach (var b in corrupt.Concat(good))
            if (check.RecvByte(b) == ProtocolBinB.PaketRecvCheck.EnRecvState.PaketReady)
            {
                readyCount++;
                var (paket, from, count) = check.GetPaket();
                var read = new ProtocolBinB.PaketInOut();
                read.InFromBytes(paket, from, count);
                Assert.Equal(1, read.InGetUInt8());
                Assert.Equal(1000, read.InGetInt16());
                Assert.Equal(-500, read.InGetInt16());
                Assert.Equal(0, read.InGetInt16());
                // RecvDone releases the ready packet before the next bytes are fed.
                check.RecvDone();
            }
        Assert.Equal(1, readyCount);
    }

    [Fact]
    public void BinBMeasurementSkipsFlaggedFieldsBeforeTheValues()
    {
        var received = 0;
        AppThis.Global.GlobalCommun.OnDataReceived = () => received++;
        // Descriptor 0x91: one byte (0x80) and a UInt16 (0x10) precede X, Y, Z.
        AppThis.Global.GlobalCommun.OnPaketBinReceived([0x91, 0xAA, 0x12, 0x34, 0xFC, 0x18, 0x00, 0x00, 0x03, 0xE8], 0, 10);
        AppThis.Global.GlobalCommun.OnDataReceived = null;
        // After the skipped 0xAA and 0x1234, the values 0xFC18 = −1000, 0 and 0x03E8 = 1000 come
        // out as −1, 0 and 1 g. The callback is cleared so other tests are not counted.
        Assert.Equal((-1.0, 0.0, 1.0), (AppThis.Global.GlobalCommun.accelX, AppThis.Global.GlobalCommun.accelY, AppThis.Global.GlobalCommun.accelZ));
        Assert.Equal(1, received);
    }
}
