/*
 * Init puts the platform app-data folder in dirAppDataBase and creates it and its tasks subfolder
 * when missing, so later file code can rely on both.
 */
namespace AppThis.Global;

class GlobalStatic
{
    #region inicialization

    public static string dirAppDataBase = string.Empty;

    /// <summary>
    /// Starts as null with the warning suppressed, so it has to be assigned before any use.
    /// </summary>
    public static GamesCube.MainPage mainPage = null!;

    public static void Init()
    {
        dirAppDataBase = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
        if (!Path.Exists(dirAppDataBase))
        {
            Directory.CreateDirectory(dirAppDataBase);
        }

        string dirAppTasks = Path.Combine(dirAppDataBase, GlobalConsts.subDirTasks);

        if (!Path.Exists(dirAppTasks))
        {
            Directory.CreateDirectory(dirAppTasks);
        }
    }

    #endregion
}
