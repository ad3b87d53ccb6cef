using AppThis.Global;
using EvtaDor.AppUtils;
using Stubs;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GamesCube.Tests;

/// <summary>
/// Starts GamesCube on the stand-in host as the example does, and plays the user's part.
/// </summary>
internal static class TestApp
{
    public static string DataDir { get; private set; }

    private static readonly List<string> dataDirs = [];

    // The data folders the tests made go when the test run ends.
    static TestApp() => AppDomain.CurrentDomain.ProcessExit += (_, _) =>
    {
        foreach (var dir in dataDirs)
            try { Directory.Delete(dir, true); } catch (IOException) { }
    };

    public static string NewDataDir()
    {
        var dir = Directory.CreateTempSubdirectory("gamescube-test-").FullName;
        dataDirs.Add(dir);
        return dir;
    }

    /// <summary>A start of the app; statics the app keeps between starts of one process are reset.</summary>
    public static void Start(string dataDir = null)
    {
        // What the last start still has under way ends before its statics are reset.
        MauiHost.Settle();
        if (MauiHost.Window != null) MauiHost.Invoke(() => AppDataConsts.State = AppDataConsts.EnState.None);
        AppDataConsts.AppInitState = AppDataConsts.EnAppInitState.Start;
        GlobalSetup.Data = new GlobalSetupData();
        Utils.UtilsTaskIntro.Clear();
        AppThis.Tasks.GameTasks.tileTarget = null;
        SimulatedCube.SetFace("TOP");
        lock (MauiHost.Printed) { MauiHost.Printed.Clear(); MauiHost.Spoken.Clear(); }
        DataDir = dataDir ?? NewDataDir();
        MauiHost.Start(MauiProgram.CreateMauiApp, DataDir);
        MauiHost.Settle();
    }

    /// <summary>
    /// A start on a fresh data folder with the default games copied in; settings are changed
    /// before the main screen connects its communication.
    /// </summary>
    public static void StartWithGames(Action<GlobalSetupData> settings = null)
    {
        Start();
        settings?.Invoke(GlobalSetup.Data);
        Tap("Intro");
        Answer(true);
        // The copies are awaited file I/O: the UI thread can be idle before the list loads.
        Assert.True(WaitFor(() => Utils.UtilsTaskIntro.IsIntros), "the default games load");
        MauiHost.Settle();
    }

    public static void Tap(string name)
    {
        MauiHost.Invoke(() => UiDriver.Tap(name));
        MauiHost.Settle();
    }

    public static void Item(int n)
    {
        MauiHost.Invoke(() => UiDriver.Item(n));
        MauiHost.Settle();
    }

    public static void Set(string name, string value)
    {
        MauiHost.Invoke(() => UiDriver.Set(name, value));
        MauiHost.Settle();
    }

    public static T Ui<T>(Func<T> read)
    {
        T value = default;
        MauiHost.Invoke(() => value = read());
        return value;
    }

    public static string Show() => Ui(UiDriver.Describe);

    public static void Answer(bool yes)
    {
        Assert.True(WaitFor(() => MauiHost.PendingAlert != null), "no alert waits for an answer");
        MauiHost.AnswerAlert(yes);
        MauiHost.Settle();
    }

    /// <summary>Settings for a game with the simulated cube: one round.</summary>
    public static void Cube(GlobalSetupData data, EvtaDor.Commun.CommunMain.EnCmnType cmn, GlobalConsts.EnCmnProtType prot)
    {
        data.ExtDevCmn = cmn;
        data.ExtDevProt = prot;
        data.ExtDevNameSel = SimulatedCube.Device.Name;
        data.ExtDevAdrSel = SimulatedCube.Device.BleAddressText;
        data.TaskRoundsDef = 1;
    }

    public static bool WaitFor(Func<bool> condition, double seconds = 5)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < end)
        {
            if (condition()) return true;
            Thread.Sleep(50);
        }
        return condition();
    }

    public static bool Printed(string start)
    {
        lock (MauiHost.Printed) return MauiHost.Printed.Any(p => p.StartsWith(start));
    }

    public static bool Spoken(string start)
    {
        lock (MauiHost.Printed) return MauiHost.Spoken.Any(p => p.StartsWith(start));
    }
}
