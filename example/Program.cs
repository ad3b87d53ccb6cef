// The example: starts GamesCube on the stand-in host and plays the user's part from standard
// input (commands: show, tap NAME, item N, set NAME VALUE, yes, no, cube FACE | cube X Y Z,
// wait SECONDS, quit). Everything spoken, alerted, toasted or opened is printed as it happens.
using System.Globalization;
using System.Text.RegularExpressions;
using Stubs;

MauiHost.Start(GamesCube.MauiProgram.CreateMauiApp);
MauiHost.Settle();

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
    if (words.Length == 0) continue;
    Console.WriteLine("> " + line.Trim());
    try
    {
        switch (words[0])
        {
            case "quit": return;
            case "show": MauiHost.Invoke(() => Console.WriteLine(UiDriver.Describe())); break;
            case "tap": MauiHost.Invoke(() => UiDriver.Tap(words[1])); break;
            case "item": MauiHost.Invoke(() => UiDriver.Item(int.Parse(words[1]))); break;
            case "set": MauiHost.Invoke(() => UiDriver.Set(words[1], string.Join(" ", words.Skip(2)))); break;
            case "yes":
            case "no":
                for (int i = 0; i < 50 && MauiHost.PendingAlert == null; i++) Thread.Sleep(100);
                if (!MauiHost.AnswerAlert(words[0] == "yes")) Console.WriteLine("(no alert is waiting)");
                break;
            case "cube":
                if (words.Length == 4) SimulatedCube.SetTilt(double.Parse(words[1], CultureInfo.InvariantCulture), double.Parse(words[2], CultureInfo.InvariantCulture), double.Parse(words[3], CultureInfo.InvariantCulture));
                else SimulatedCube.SetFace(words[1]);
                break;
            case "wait": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], CultureInfo.InvariantCulture))); break;
            default: Console.WriteLine("(unknown command)"); break;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("(" + (e.InnerException ?? e).Message + ")");
    }
    MauiHost.Settle();
}
