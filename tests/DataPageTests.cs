/*
 * Drives the sensor-data page through the test harness with a simulated cube set to the
 * BinaryTypeB protocol over Bluetooth LE. Opening the page, connecting and measuring should plot
 * samples at roughly the configured speed. A finger held on the graph stops new points until it is
 * lifted, and Back is refused while measuring. The run is then repeated on the Type-A protocol
 * with a known tilt, and the last plotted points are read back in g. Last reads the three paths
 * under the drawable's pathsLock, and it assumes the 200-high canvas drawn once before connecting.
 */
using AppThis.Global;
using EvtaDor.Commun;
using Microsoft.Maui.Graphics;
using Stubs;

namespace GamesCube.Tests;

public class DataPageTests
{
    private static GraphicsDrawable Drawable() => TestApp.Ui(() => (GraphicsDrawable)((GraphicsView)UiDriver.Find("graphicsView")).Drawable);

    /// <summary>The last plotted X, Y, Z in g, on a 200 high graph (±1 g at the quarter lines).</summary>
    private static (double x, double y, double z) Last(GraphicsDrawable drawable)
    {
        // Converts a path Y back to g as (Y − 100) / 50, so Y = 150 gives 1 g, Y = 100 gives 0 and
        // Y = 50 gives −1 g, all read while holding pathsLock.
        lock (drawable.pathsLock)
            return ((drawable.pathFx.LastPoint.Y - 100) / 50, (drawable.pathFy.LastPoint.Y - 100) / 50, (drawable.pathFz.LastPoint.Y - 100) / 50);
    }

    [Fact]
    public void SensorSamplesArePlottedAtTheSetSpeedAndPauseUnderAFinger()
    {
        TestApp.Start();
        TestApp.Cube(GlobalSetup.Data, CommunMain.EnCmnType.BlueToothLe, GlobalConsts.EnCmnProtType.BinaryTypeB);
        GlobalSetup.Data.SensorSpeed = 400;
        TestApp.Tap("Intro");
        TestApp.Answer(false);

        TestApp.Tap("ibDataGraph");
        Assert.Contains("Data ze senzoru [Nepřipojeno]", TestApp.Show());
        Assert.True(TestApp.Spoken("Zobrazení dat z pohybu kostkou!"));
        var drawable = Drawable();
        // One draw on a 200-high canvas sets the graph height that Last's scaling of 100 for zero
        // and 50 per g relies on; the large width leaves room for many samples.
        drawable.Draw(new PictureCanvas(0, 0, 100000, 200), new RectF(0, 0, 100000, 200));

        TestApp.Tap("Start");
        Assert.True(TestApp.Spoken("Připojení bylo úspěšné."));
        Assert.True(TestApp.WaitFor(() => TestApp.Show().Contains("vzorků/sec"), 8));
        // Takes N from the "[Spuštěno] (N vzorků/sec)" status, and 300–450 is the accepted band
        // around the configured speed of 400.
        var rate = int.Parse(System.Text.RegularExpressions.Regex.Match(TestApp.Show(), @"\[Spuštěno\] \((\d+) vzorků/sec\)").Groups[1].Value);
        Assert.InRange(rate, 300, 450);
        // A cube lying flat reads 0 g on X and Y and 1 g on Z.
        Assert.Equal((0.0, 0.0, 1.0), Last(drawable));

        TestApp.Tap("Back");
        Assert.True(TestApp.Printed("[toast] !!! Nepovolená akce !!!\nNejprve je nutno měření zastavit!"));

        // A finger on the graph: nothing is plotted until it is lifted.
        var graph = TestApp.Ui(() => (IGraphicsView)UiDriver.Find("graphicsView"));
        // The interaction calls run through MauiHost.Invoke so they reach the graph view on the UI
        // thread.
        MauiHost.Invoke(() => graph.StartInteraction([new PointF(1, 1)]));
        // The point count taken while the finger is down must not grow during the next 300 ms.
        int paused = drawable.pathFx.Count;
        Thread.Sleep(300);
        Assert.Equal(paused, drawable.pathFx.Count);
        MauiHost.Invoke(() => graph.EndInteraction([new PointF(1, 1)], true));
        // After the finger is lifted, plotting must resume and add more than 20 new points.
        Assert.True(TestApp.WaitFor(() => drawable.pathFx.Count > paused + 20));

        TestApp.Tap("Stop");
        Assert.True(TestApp.WaitFor(() => TestApp.Spoken("Kostka odpojena!")));
        Assert.Contains("Data ze senzoru [Nepřipojeno]", TestApp.Show());

        // Type-A: blocks of four samples.
        GlobalSetup.Data.ExtDevProt = GlobalConsts.EnCmnProtType.NumberAndAccelValuesTypeA;
        // The tilt is set before Start, so every Type-A block of this run carries X 0.5, Y −0.25
        // and Z −1.0.
        SimulatedCube.SetTilt(0.5, -0.25, -1.0);
        TestApp.Tap("Start");
        // Waits until X reaches 0.5 within 0.02, since points from the earlier flat run stay at
        // the end of the path until new ones arrive.
        Assert.True(TestApp.WaitFor(() => Math.Abs(Last(drawable).x - 0.5) < 0.02));
        var (x, y, z) = Last(drawable);
        // Y and Z are checked with small tolerances rather than exact values.
        Assert.InRange(y, -0.27, -0.23);
        Assert.InRange(z, -1.01, -0.97);
        TestApp.Tap("Stop");
        TestApp.Tap("Back");
        // Once measuring is stopped, Back is no longer refused and the main page is on top.
        Assert.Equal("MainPage", TestApp.Ui(() => UiDriver.TopPage.GetType().Name));
    }
}
