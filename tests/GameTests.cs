/*
 * Plays the three variants of the default game against the simulated cube, each over a different
 * transport and protocol. Each run checks the spoken prompts and the score shown at the end. The
 * game state is followed through TasksMain.taskState and GameTasks.tileTarget. The last test goes
 * through the refusals Start gives when no communication or no device is set, and when the address
 * is one no cube answers.
 */
using AppThis.Global;
using AppThis.Tasks;
using EvtaDor.Commun;
using Stubs;

namespace GamesCube.Tests;

public class GameTests
{
    /// <summary>
    /// The variant index selects the list entry before the game page is opened.
    /// </summary>
    private static void OpenGame(int variant)
    {
        TestApp.Item(variant);
        TestApp.Tap("ibTaskPicture");
    }

    /// <summary>
    /// The end of a game is recognised by the spoken disconnect; only after it are the round,
    /// answer and percentage texts checked.
    /// </summary>
    private static void AssertFinished(string rounds, string answers, string percent)
    {
        Assert.True(TestApp.WaitFor(() => TestApp.Spoken("Kostka odpojena!")));
        var screen = TestApp.Show();
        Assert.Contains(rounds, screen);
        Assert.Contains(answers, screen);
        Assert.Contains(percent, screen);
        Assert.True(TestApp.Spoken("Hra byla dokončena."));
    }

    /// <summary>The player lays the cube down, then turns the side up and holds it.</summary>
    private static void TurnUp(string side)
    {
        // Lays the cube flat and waits for TurnRun before turning the side up, so the new side
        // counts as a fresh turn.
        SimulatedCube.SetFace("FLAT");
        Assert.True(TestApp.WaitFor(() => TasksMain.taskState == TasksMain.EnTaskState.TurnRun));
        SimulatedCube.SetFace(side);
    }

    [Fact]
    public void FindIsAnsweredByTurningTheCubeOverBluetoothLe()
    {
        TestApp.StartWithGames(d => TestApp.Cube(d, CommunMain.EnCmnType.BlueToothLe, GlobalConsts.EnCmnProtType.BinaryTypeB));
        OpenGame(0);
        Assert.Contains("Barevné tvary : Najít [Nepřipojeno]", TestApp.Show());
        Assert.True(TestApp.Spoken("Najdi na kostce tvar"));

        TestApp.Tap("Start");
        Assert.True(TestApp.Spoken("Probíhá připojování ke kostce, čekejte!"));
        Assert.True(TestApp.WaitFor(() => GameTasks.tileTarget != null && TestApp.Spoken("Najdi " + GameTasks.tileTarget.Words["BARVA"])));
        Assert.Contains("[Spuštěno]", TestApp.Show());

        // A wrong side held for 3 s, then the target side.
        string target = GameTasks.tileTarget.IdentSide;
        // Picks the first of three sides that is not the target, so the first answer is always
        // wrong.
        string wrong = new[] { "LEFT", "RIGHT", "FRONT" }.First(side => side != target);
        SimulatedCube.SetFace(wrong);
        // The 6 s wait leaves room for the 3 s hold before the game judges the side.
        Assert.True(TestApp.WaitFor(() => TestApp.Spoken("Chyba, to je"), 6));
        SimulatedCube.SetFace(target);
        Assert.True(TestApp.WaitFor(() => TestApp.Spoken("Správně, to je"), 6));
        // One wrong and one right answer in a single round make 2 attempts and 50%.
        AssertFinished("Kol: 1 / Pokusů: 2", "Správně: 1 / Špatně: 1", "50%");
    }

    [Fact]
    public void SequenceRunsOverClassicBluetoothWithTheTextProtocol()
    {
        TestApp.StartWithGames(d => TestApp.Cube(d, CommunMain.EnCmnType.BlueToothCls, GlobalConsts.EnCmnProtType.TextTypeA));
        OpenGame(1);
        TestApp.Tap("Start");
        Assert.True(TestApp.WaitFor(() => TestApp.Spoken("Nová posloupnost")));
        // The tile is shown and spoken, then the game waits for the answer.
        Assert.True(TestApp.WaitFor(() => TasksMain.taskState != TasksMain.EnTaskState.None && TestApp.Show().Contains("img_ask.png")));
        // A flat cube reports Z = 1.0 over the text protocol.
        Assert.True(TestApp.WaitFor(() => GlobalCommun.accelZ == 1.0), "StrA measurements arrive over the RFCOMM stream");

        TurnUp(GameTasks.tileTarget.IdentSide);
        Assert.True(TestApp.WaitFor(() => TestApp.Spoken("Správně, "), 6));
        AssertFinished("Kol: 1 / Pokusů: 1", "Správně: 1 / Špatně: 0", "100%");
    }

    [Fact]
    public void MathematicsRunsOverBluetoothLeTypeABlocks()
    {
        TestApp.StartWithGames(d => TestApp.Cube(d, CommunMain.EnCmnType.BlueToothLe, GlobalConsts.EnCmnProtType.NumberAndAccelValuesTypeA));
        // The tilt is set before the game starts, so the Type-A blocks carry these values.
        SimulatedCube.SetTilt(0.0, -0.5, 0.8);
        OpenGame(2);
        TestApp.Tap("Start");
        Assert.True(TestApp.WaitFor(() => TestApp.Spoken("Kolik je ")));
        // The question has the form "Kolik je <a> plus|minus <b>?".
        Assert.Matches("^Kolik je \\S+ (plus|minus) \\S+\\?$", MauiHost.Spoken.Last(s => s.StartsWith("Kolik je")));
        // The test expects Y to arrive as exactly −0.496 and Z as exactly 0.8.
        Assert.True(TestApp.WaitFor(() => GlobalCommun.accelY == -0.496 && GlobalCommun.accelZ == 0.8), "Type-A blocks are decoded");

        // The game waits for the side with the result.
        Assert.True(TestApp.WaitFor(() => TasksMain.taskState != TasksMain.EnTaskState.None));
        TurnUp(GameTasks.tileTarget.IdentSide);
        Assert.True(TestApp.WaitFor(() => TestApp.Spoken("Správně, výsledek je"), 6));
        AssertFinished("Kol: 1 / Pokusů: 1", "Správně: 1 / Špatně: 0", "100%");
    }

    [Fact]
    public void StartIsRefusedWithoutCommunicationOrDeviceAndAnUnknownAddressFails()
    {
        // The default number of rounds is 5. Minus leaves it at 5, and Plus raises it to 6.
        TestApp.StartWithGames(d => d.TaskRoundsDef = 5);
        OpenGame(0);
        TestApp.Tap("Minus");
        Assert.Contains("label (lRountCount): 5", TestApp.Show());
        TestApp.Tap("Plus");
        Assert.Contains("label (lRountCount): 6", TestApp.Show());

        TestApp.Tap("Start");
        // With no communication type set, Start is refused; with LE set but no device chosen, it
        // is refused with a different message.
        Assert.True(TestApp.Printed("[alert] !!! Připojování - Err !!!: Připojení ke kostce není povoleno!"));

        GlobalSetup.Data.ExtDevCmn = CommunMain.EnCmnType.BlueToothLe;
        TestApp.Tap("Start");
        Assert.True(TestApp.Printed("[alert] !!! Připojování - Err !!!: Připojení ke kostce není nastaveno (zařízení)!"));

        // Back to the main screen, which sets up the new communication, then a cube nobody has.
        GlobalSetup.Data.ExtDevAdrSel = "0011223344";
        // Going back to the main screen applies the new communication setting. The address given
        // is one the simulated cube does not answer, so the connection fails and is reported both
        // as an alert and as speech.
        TestApp.Tap("Back");
        OpenGame(0);
        TestApp.Tap("Start");
        Assert.True(TestApp.Printed("[alert] !!! Připojování - Err !!!: Device not found!"));
        Assert.True(TestApp.Spoken("Připojení se nezdařilo."));
        Assert.Contains("[Nepřipojeno]", TestApp.Show());
    }
}
