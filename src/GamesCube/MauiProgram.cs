/*
 * Builds the MAUI app, using App as its application class, with the Community Toolkit registered.
 */
using CommunityToolkit.Maui;

namespace GamesCube;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit();
        return builder.Build();
    }
}
