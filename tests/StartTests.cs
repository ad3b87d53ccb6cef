/*
 * Checks the first start and the main screen. A fresh start greets the user and offers the default
 * data; refusing leaves a main screen with no games. Accepting fills the list, and a later start
 * loads it without asking. A game folder holding only an intro file with a language and a name is
 * listed with no variants to pick. The intro link opens the projects page in the browser.
 */
using AppThis.Global;
using Stubs;

namespace GamesCube.Tests;

public class StartTests
{
    [Fact]
    public void StartGreetsThenOffersDefaultsAndShowsNoGamesWhenRefused()
    {
        TestApp.Start();
        Assert.True(TestApp.Spoken("Hry využívající pohyb kostkou"));
        Assert.Contains("File: intro_cz.png", TestApp.Show());

        TestApp.Tap("Intro");
        // With no game data present, the first tap on the intro offers to use all the default
        // data.
        Assert.True(TestApp.Printed("[alert] !!! Chyba dat aplikace !!!: V aplikaci nejsou žádná data. Použít všechna výchozí data? [Ano/Ne]"));
        TestApp.Answer(false);

        var screen = TestApp.Show();
        Assert.Contains("Hry s Kostkout - (nejsou žádné hry)", screen);
        Assert.Contains("no_data.png", screen);
        Assert.True(TestApp.Spoken("Nejsou dostupné žádné hry"));
    }

    [Fact]
    public void DefaultGamesFillTheMainScreenAndLoadAtOnceOnTheNextStart()
    {
        TestApp.StartWithGames();
        var screen = TestApp.Show();
        Assert.Contains("Hry s Kostkout - Barevné tvary [ Hra 1 z 1 ]", screen);
        Assert.Contains("IntroPic.png", screen);
        // The first variant is selected and the third is Počty.
        Assert.Contains("item 0: Najít  <selected>", screen);
        Assert.Contains("item 2: Počty", screen);
        Assert.True(TestApp.Spoken("Barevné tvary. Hry"));

        // Next and Prev stay on the only game and speak nothing again.
        int spoken = MauiHost.Spoken.Count;
        // With a single game, Next and Prev change nothing. The unchanged speech count shows that
        // the game name is not announced again.
        TestApp.Tap("Next");
        TestApp.Tap("Prev");
        Assert.Equal(spoken, MauiHost.Spoken.Count);
        Assert.Contains("[ Hra 1 z 1 ]", TestApp.Show());

        // Second start: no offer, the list loads at once; all languages give both packages.
        var dir = TestApp.DataDir;
        // Restarting on the same directory must load the list without an alert. With
        // AppLangOnlyData off, both the CZ and the EN package count as games.
        TestApp.Start(dir);
        GlobalSetup.Data.AppLangOnlyData = false;
        TestApp.Tap("Intro");
        Assert.False(TestApp.Printed("[alert]"));
        Assert.Contains("[ Hra 1 z 2 ]", TestApp.Show());
        TestApp.Tap("Next");
        Assert.Contains("Colorful shapes [ Hra 2 z 2 ]", TestApp.Show());
        TestApp.Tap("Prev");
        Assert.Contains("Barevné tvary [ Hra 1 z 2 ]", TestApp.Show());
    }

    [Fact]
    public void AGameWithoutVariantsIsShownWithNoneToPick()
    {
        TestApp.Start();
        var game = Path.Combine(TestApp.DataDir, "appdata", "tasks", "00 Moje");
        Directory.CreateDirectory(game);
        // The intro file gives only a language and a name, so the game is listed without variants
        // and without error output.
        File.WriteAllLines(Path.Combine(game, "IntroInfo.txt"), ["#LANG=CZ", "#NAME=Moje"]);
        TestApp.Tap("Intro");
        Assert.Contains("Hry s Kostkout - Moje [ Hra 1 z 1 ]", TestApp.Show());
        Assert.False(TestApp.Printed("[error]"));
    }

    [Fact]
    public void IntroLinkOpensTheProjectsPage()
    {
        TestApp.Start();
        TestApp.Tap("Link");
        Assert.True(TestApp.Printed("[browser] http://apps.example/apps/hlavni.html"));
    }
}
