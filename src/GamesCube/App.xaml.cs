using EvtaDor.XPlatform;

namespace GamesCube;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();
    }

    protected override Window CreateWindow(IActivationState? activationState)
    {
        var window = new Window(new NavigationPage(new MainPage()));
        // The size picked in the settings is stored apart from them, under "AppSize".
        if (Enum.TryParse(Preferences.Default.Get("AppSize", string.Empty), out PlatformWinUtils.EnAppSize size))
            PlatformWinUtils.ApplySize(window, size);
        return window;
    }
}
