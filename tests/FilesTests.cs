/*
 * Exercises the game-data page against a local HTTP publisher. The publisher serves a fixed list
 * file and two packages from memory. The test downloads packages, refuses a list entry that climbs
 * out of the tasks folder, and deletes files after a confirmation. It also copies default
 * packages, packs and unpacks a package folder, and opens the folder. Other tests check that
 * publisher addresses persist in their tab-separated text form, and that file names are filtered
 * by language and shortened for display.
 */
using System.Net;
using System.Text;
using AppThis.Global;
using AppThis.Tasks;
using EvtaDor.Commun;
using EvtaDor.Setup;
using Stubs;
using Utils;

namespace GamesCube.Tests;

public class FilesTests
{
    /// <summary>
    /// FileNameToNiceText turns this name, with its Pub, Ver and Lng tags, into "03 BarevneTvary"
    /// when asked for CZ.
    /// </summary>
    private const string CzZip = "03 BarevneTvary [Pub=FendaLor][Ver=V01.00.000][Lng=CZ].zip";

    /// <summary>A publisher on 127.0.0.1 serving gamescube/tasks/ver1/ with its list of files.</summary>
    private static (HttpListener server, string url) Publisher()
    {
        // The list names four packages, but only two are served. "../Evil" is present so its
        // refusal can be checked, and the EN entry so it can be shown as filtered out.
        var files = new Dictionary<string, byte[]>
        {
            ["files-to-download-v1.txt"] = Encoding.UTF8.GetBytes($"{CzZip}\r\nExtra [Lng=CZ].zip\r\n../Evil [Lng=CZ].zip\r\nOther [Lng=EN].zip\r\n"),
            [CzZip] = [1, 2, 3],
            ["Extra [Lng=CZ].zip"] = [4, 5, 6],
        };
        // Tries ports upward from 18700 with no upper limit; a port that cannot be taken throws
        // HttpListenerException, and the loop moves on to the next.
        for (int port = 18700; ; port++)
        {
            var server = new HttpListener();
            server.Prefixes.Add($"http://127.0.0.1:{port}/");
            try { server.Start(); }
            catch (HttpListenerException) { continue; }
            // Serves requests in the background until the listener stops. Names not in the
            // dictionary get 404.
            _ = Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    var context = await server.GetContextAsync();
                    // The path is unescaped so spaces and brackets in the names match the
                    // dictionary keys, and the publisher's folder prefix is stripped off.
                    var name = Uri.UnescapeDataString(context.Request.Url!.AbsolutePath).Replace("/gamescube/tasks/ver1/", "");
                    if (files.TryGetValue(name, out var body)) await context.Response.OutputStream.WriteAsync(body);
                    else context.Response.StatusCode = 404;
                    context.Response.Close();
                }
            });
            return (server, $"http://127.0.0.1:{port}");
        }
    }

    private static string Tasks => Path.Combine(TestApp.DataDir, "appdata", "tasks");

    [Fact]
    public void GameDataIsDownloadedRemovedCopiedZippedAndItsFolderShown()
    {
        var (server, url) = Publisher();
        // Disposing the listener at the end of the test shuts the publisher down.
        using var _ = server;
        TestApp.StartWithGames(d =>
        {
            // The configured addresses are cleared first, so the local publisher is the only one
            // listed.
            d.AppDataUrls.Urls.Clear();
            d.AppDataUrls.Add(true, "Local", url);
            TestApp.Cube(d, CommunMain.EnCmnType.BlueToothLe, GlobalConsts.EnCmnProtType.BinaryTypeB);
        });
        // A game started and stopped on the default package, which its default copies over below.
        TestApp.Tap("ibTaskPicture");
        // A game is run and stopped first, so the default package has already been used when the
        // Default list is checked further on.
        TestApp.Tap("Start");
        Assert.True(TestApp.WaitFor(() => GameTasks.tileTarget != null && TestApp.Spoken("Najdi " + GameTasks.tileTarget.Words["BARVA"])));
        TestApp.Tap("Stop");
        TestApp.Tap("Back");
        TestApp.Tap("Set");
        TestApp.Tap("Data");

        // Download: the list marks what is here, offers the rest and refuses names leaving the folder.
        TestApp.Tap("Stáhnout");
        // The package already in the tasks folder is marked as downloaded, and the EN entry is
        // missing because only CZ data is listed.
        var list = TestApp.Show();
        Assert.Contains("----- Vydavatel:  Local -----", list);
        Assert.Contains("[Soubor ZIP - balik] (již staženo)", list);
        Assert.DoesNotContain("Other", list);
        TestApp.Tap("Extra");
        Assert.True(TestApp.Printed("[alert] Stažení dat / souboru: Data / soubor 'Extra [Lng=CZ].zip' se povedlo stáhnout!"));
        Assert.Equal([4, 5, 6], File.ReadAllBytes(Path.Combine(Tasks, "Extra [Lng=CZ].zip")));
        TestApp.Tap("Stáhnout");
        // The bulk entry downloads only what is not yet present. Extra is already here and
        // "../Evil" is refused, so the reported count is 0.
        TestApp.Tap("[Stáhnout pouze");
        Assert.True(TestApp.Printed("[alert] Stažení dat / souborů: Nepovedlo se stáhnout data / soubor '../Evil [Lng=CZ].zip'!"));
        Assert.True(TestApp.Printed("[alert] Stažení data / souborů: Počet skutečně stažených dat / souborů: 0"));
        // Nothing may be written above the tasks folder.
        Assert.False(File.Exists(Path.Combine(Tasks, "..", "Evil [Lng=CZ].zip")));

        // Remove: no keeps it, yes deletes it.
        TestApp.Tap("Vymazat");
        // The first delete is answered No, so the file has to remain.
        TestApp.Tap("Extra");
        TestApp.Answer(false);
        Assert.True(File.Exists(Path.Combine(Tasks, "Extra [Lng=CZ].zip")));
        TestApp.Tap("Vymazat");
        TestApp.Tap("Extra");
        TestApp.Answer(true);
        Assert.False(File.Exists(Path.Combine(Tasks, "Extra [Lng=CZ].zip")));
        // A plain text file is listed under the name "notes" and can be deleted like a package.
        File.WriteAllText(Path.Combine(Tasks, "notes.txt"), "text");
        TestApp.Tap("Vymazat");
        TestApp.Tap("notes");
        TestApp.Answer(true);
        Assert.False(File.Exists(Path.Combine(Tasks, "notes.txt")));

        // Default: the used package is marked; the bulk entry copies only what is missing.
        File.Delete(Path.Combine(Tasks, "53 ColorfulShapes [Pub=FendaLor][Ver=V01.00.000][Lng=EN].zip"));
        TestApp.Tap("Výchozí");
        Assert.Contains("[Soubor ZIP - balik] (již použito)", TestApp.Show());
        TestApp.Tap("[Použít pouze");
        // Deleting the EN package leaves exactly one default missing, so the bulk copy reports 1
        // and restores it.
        Assert.True(TestApp.WaitFor(() => TestApp.Printed("[alert] Výchozí data: Použitých dat / souborů: 1")));
        Assert.True(File.Exists(Path.Combine(Tasks, "53 ColorfulShapes [Pub=FendaLor][Ver=V01.00.000][Lng=EN].zip")));
        TestApp.Tap("Výchozí");
        // Picking a single package copies just that one.
        TestApp.Tap("03 BarevneTvary");
        Assert.True(TestApp.WaitFor(() => TestApp.Printed("[alert] Výchozí data: Použitá data / soubor")));

        // Zip-Out unpacks the package's folder; Zip-In packs a folder again.
        TestApp.Tap("Zip-Out");
        TestApp.Tap("03 BarevneTvary");
        // Zip-Out creates a folder named like the zip without its extension.
        Assert.True(Directory.Exists(Path.Combine(Tasks, Path.GetFileNameWithoutExtension(CzZip))));
        TestApp.Tap("Zip-In");
        TestApp.Tap("03 BarevneTvary");
        // Zip-In fails while the zip still exists and succeeds once it is deleted. The following
        // Zip-Out then fails because the folder already exists.
        Assert.True(TestApp.Printed("[alert] !!! Exception !!!: Chyba při zabalení dat / souborů!"));
        File.Delete(Path.Combine(Tasks, CzZip));
        TestApp.Tap("Zip-In");
        TestApp.Tap("03 BarevneTvary");
        Assert.True(File.Exists(Path.Combine(Tasks, CzZip)));
        TestApp.Tap("Zip-Out");
        TestApp.Tap("03 BarevneTvary");
        Assert.True(TestApp.Printed("[alert] !!! Exception !!!: Chyba při rozbalení dat / souborů!"));
        // Each of these failures must show up as an alert, never as error output.
        Assert.False(TestApp.Printed("[error]"));

        TestApp.Tap("Adresář");
        Assert.True(TestApp.Printed("[launcher] file://" + Tasks));

        // Back on the main screen, the folder and the zip are both games.
        TestApp.Tap("ibBack");
        // The unpacked folder and the repacked zip are listed as two separate games.
        Assert.Contains("Barevné tvary [ Hra 1 z 2 ]", TestApp.Show());
    }

    [Fact]
    public void AddressesAreAddedAndDeletedOnThePageAndKeptInTheirTextForm()
    {
        TestApp.StartWithGames();
        TestApp.Tap("Set");
        TestApp.Tap("Data");
        TestApp.Tap("Přidat adresu");
        // Row 1 gets its enable switch, name and address filled in; after the delete and leaving
        // the page, that single entry is what is saved.
        TestApp.Set("1.0", "on");
        TestApp.Set("1.1", "Local");
        TestApp.Set("1.2", "http://127.0.0.1:1");
        TestApp.Tap("Smazat");
        TestApp.Tap("ibBack");

        // Restarting on the same data directory reloads the address list from storage.
        TestApp.Start(TestApp.DataDir);
        var urls = GlobalSetup.Data.AppDataUrls.Urls.Single();
        Assert.Equal((true, "Local", "http://127.0.0.1:1"), (urls.Enable, urls.Name, urls.Url));

        // Each line holds Enable, Name and Url separated by tabs. A name may contain spaces, and a
        // line without these fields is dropped.
        var copy = new SetupUrlsUtils { UrlsAsString = "True\tA\thttp://a\nFalse\tB b\thttp://b/c\nbroken line" };
        Assert.Equal([(true, "A", "http://a"), (false, "B b", "http://b/c")], copy.Urls.Select(u => (u.Enable, u.Name, u.Url)));
    }

    [Fact]
    public void ListsKeepOnlyTheLanguageAskedForAndShowReadableNames()
    {
        // A name tagged for a different language gives null. A name with no tag is returned
        // unchanged, and blank text gives null.
        Assert.Equal("03 BarevneTvary", UtilsFiles01.FileNameToNiceText(CzZip, "CZ"));
        Assert.Null(UtilsFiles01.FileNameToNiceText(CzZip, "EN"));
        Assert.Equal("Untagged", UtilsFiles01.FileNameToNiceText("Untagged", "EN"));
        Assert.Null(UtilsFiles01.FileNameToNiceText(" ", null));
        // The EN entry is dropped for CZ. Each entry's description follows its file type, and the
        // name is shown without its extension.
        var items = UtilsFilesWork.CreateItemsToSelection([CzZip, "53 Shapes [Lng=EN]", "notes.txt"], "CZ");
        Assert.Equal([("03 BarevneTvary", "[Soubor ZIP - balik]"), ("notes", "[Soubor TXT - textovy popis]")], items.Select(i => (i.Name, i.Description)));
    }
}
