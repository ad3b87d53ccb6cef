using Microsoft.Maui.Controls;

namespace GamesCube;

public partial class PageSettings : ContentPage
{
    private sealed partial class SettingsHolder
    {
    }
}
