// Stand-in for CommunityToolkit.Maui (not served by NuGet here): the members the app calls.
// A toast prints its text through the stand-in host (Stubs.MauiHost).
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration { Short, Long }
}

namespace CommunityToolkit.Maui.Alerts
{
    using CommunityToolkit.Maui.Core;

    public class Toast
    {
        public string Text { get; private init; } = string.Empty;
        public ToastDuration Duration { get; private init; }
        public double TextSize { get; private init; }

        public static Toast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) =>
            new() { Text = message, Duration = duration, TextSize = textSize };

        public Task Show(CancellationToken token = default)
        {
            Stubs.MauiHost.Print("[toast] " + Text);
            return Task.CompletedTask;
        }
    }
}

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}
