/*
 * Checks how the cube is chosen and connected. PickDevice opens the device picker from settings,
 * starts its scan, waits for the wanted address and takes the first listed entry. The saved choice
 * must survive a restart. An LE scan may run while a game connects. Scan results are kept once per
 * address, and a name may come from the advert. Classic connect succeeds only for a paired device
 * that matches the name and address asked for.
 */
using AppThis.Global;
using EvtaDor.Commun;
using EvtaDor.Commun.BlueToothCls;
using EvtaDor.Commun.BlueToothLe;
using Stubs;

namespace GamesCube.Tests;

public class DeviceTests
{
    /// <summary>
    /// Expects to start on the main screen and ends back there. Item(0) selects the first entry of
    /// the list, so the address waited for is expected to be listed first.
    /// </summary>
    private static void PickDevice(string address)
    {
        TestApp.Tap("Set");
        TestApp.Tap("Senzor");
        TestApp.Tap("pExtDevSelect");
        TestApp.Tap("Action");
        // The scan result list shows entries as "Adr: <address>", which is what the wait matches.
        Assert.True(TestApp.WaitFor(() => TestApp.Show().Contains("Adr: " + address)));
        TestApp.Item(0);
        TestApp.Tap("Stop");
        TestApp.Tap("Back");
    }

    [Fact]
    public void TheCubeIsChosenFromTheScanOrThePairedDevicesAndKept()
    {
        TestApp.StartWithGames(d => d.ExtDevCmn = CommunMain.EnCmnType.BlueToothLe);
        PickDevice("A0C8F1E2D3");
        Assert.Contains("label: GamesCube (Adr: A0C8F1E2D3)", TestApp.Show());
        // The LE state must return to None within 3 s after Stop.
        Assert.True(TestApp.WaitFor(() => BlueToothLeMain.State == BLEConsts.EnState.None, 3), "Stop ends the scan");

        // Classic Bluetooth, after the main screen took the new communication.
        GlobalSetup.Data.ExtDevCmn = CommunMain.EnCmnType.BlueToothCls;
        // The second device pick runs on classic Bluetooth and picks up the simulated cube's
        // classic id.
        TestApp.Tap("ibBack");
        PickDevice(SimulatedCube.Device.ClassicId);
        TestApp.Tap("ibBack");

        // Restarting on the same data directory reloads the saved settings, so the last device
        // picked, the classic one, is what remains selected.
        TestApp.Start(TestApp.DataDir);
        Assert.Equal(("GamesCube", SimulatedCube.Device.ClassicId), (GlobalSetup.Data.ExtDevNameSel, GlobalSetup.Data.ExtDevAdrSel));
    }

    [Fact]
    public async Task AGameConnectsWhileADeviceScanRuns()
    {
        TestApp.StartWithGames(d => TestApp.Cube(d, CommunMain.EnCmnType.BlueToothLe, GlobalConsts.EnCmnProtType.BinaryTypeB));
        // The two-unit scan is started without awaiting, so the game connects while it runs; it is
        // awaited only after the connection is reported.
        var scan = BlueToothLeMain.Scan(2);
        TestApp.Tap("ibTaskPicture");
        TestApp.Tap("Start");
        Assert.True(TestApp.WaitFor(() => TestApp.Spoken("Připojení bylo úspěšné.")));
        await scan;
        TestApp.Tap("iStop");
        Assert.True(TestApp.WaitFor(() => TestApp.Spoken("Kostka odpojena!")));
    }

    [Fact]
    public async Task ScannedDevicesAreListedOnceAndNamedFromTheAdvert()
    {
        await BlueToothLeMain.Init();
        BlueToothLeMain.bleDevInfosSearch.Clear();
        var advert = new List<AdvsSection> { new() { DataType = (byte)BLEConsts.EnAdvsPaketBlock.Name, DataValues = "Cube2"u8.ToArray() } };
        // Two identical packets from address 0A0B must still give a single list entry.
        BlueToothLeMain.OnAdvsPacket("0A0B", "Cube1", null);
        BlueToothLeMain.OnAdvsPacket("0A0B", "Cube1", null);
        // With an empty name, the name is taken from the advert's Name section, so 0C0D is listed
        // as Cube2.
        BlueToothLeMain.OnAdvsPacket("0C0D", "", advert);
        Assert.Equal([("0A0B", "Cube1"), ("0C0D", "Cube2")], BlueToothLeMain.bleDevInfosSearch.Select(d => (d.Address, d.Name)));
    }

    [Fact]
    public async Task ClassicConnectTakesThePairedDeviceMatchingNameAndAddress()
    {
        // The device enumeration must return exactly one paired device, or Single throws.
        var paired = (await Windows.Devices.Enumeration.DeviceInformation.FindAllAsync("paired")).Single();
        BlueToothClsMain.DevicesBtCls = [new CmnDevInfo { Name = "Other", Address = "FFFF" }, new CmnDevInfoBtWin { PlatfSpecValue = paired }];

        // The name matches but address 9999 does not, so the result is AppErr with the text
        // "Device-No".
        Assert.Equal((CommunConsts.EnDone.AppErr, "Device-No"), await BlueToothClsMain.Connect(new CmnDevInfo { Name = "GamesCube", Address = "9999" }));
        // Name GamesCube with address f1e2 connects to the paired device and opens the simulated
        // RFCOMM stream, which Disconnect then closes.
        Assert.Equal(CommunConsts.EnDone.Ok, (await BlueToothClsMain.Connect(new CmnDevInfo { Name = "GamesCube", Address = "f1e2" })).EnDone);
        Assert.True(SimulatedCube.RfcommOpen);
        BlueToothClsMain.Disconnect();
        Assert.False(SimulatedCube.RfcommOpen);
        // With no name or address the first paired device is taken.
        Assert.Equal(CommunConsts.EnDone.Exception, (await BlueToothClsMain.Connect(new CmnDevInfo())).EnDone);
        // The static device list is set back to null so later tests do not see these two entries.
        BlueToothClsMain.DevicesBtCls = null;
    }
}
