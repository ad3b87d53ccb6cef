// Stand-in for the MAUI platform, which does not exist on plain net10.0: one UI thread with a
// SynchronizationContext that MainThread and the dispatcher post to, preferences kept in a file,
// the file system (data folder from GAMESCUBE_DATA), text-to-speech, browser and launcher that
// print, alerts that print and wait for an answer, and the window handler that alerts need.
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;

namespace Stubs
{
    public static class MauiHost
    {
        /// <summary>Environment variable naming the app's data folder.</summary>
        public const string DataVariable = "GAMESCUBE_DATA";

        private static readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new();
        private static Thread uiThread;
        private static AlertArguments pendingAlert;

        /// <summary>Everything printed: speech, alerts, toasts, opened addresses.</summary>
        public static List<string> Printed { get; } = new();
        public static List<string> Spoken { get; } = new();
        public static string DataDir { get; private set; }
        public static Window Window { get; private set; }

        public static void Print(string text)
        {
            lock (Printed)
            {
                Printed.Add(text);
                Console.WriteLine(text);
            }
        }

        #region UI thread ============================================================================================

        private sealed class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        public static bool IsUiThread => Thread.CurrentThread == uiThread;

        public static void Post(Action action) => queue.Add((_ => action(), null));

        /// <summary>Runs the action on the UI thread and waits for it (not for what it awaits).</summary>
        public static void Invoke(Action action)
        {
            if (IsUiThread) { action(); return; }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
            done.Wait();
            if (error != null) throw new AggregateException(error);
        }

        /// <summary>
        /// Waits until the UI thread has had nothing to do for a moment (work started by the last
        /// action, and what it awaited, has run), at most maxSeconds.
        /// </summary>
        public static void Settle(double maxSeconds = 5)
        {
            var end = DateTime.Now.AddSeconds(maxSeconds);
            int idle = 0;
            while (idle < 3 && DateTime.Now < end)
            {
                Thread.Sleep(50);
                idle = queue.Count == 0 ? idle + 1 : 0;
            }
        }

        private static void StartUiThread()
        {
            if (uiThread != null) return;
            using var ready = new ManualResetEventSlim();
            uiThread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new UiContext());
                ready.Set();
                foreach (var (callback, state) in queue.GetConsumingEnumerable())
                {
                    try { callback(state); }
                    catch (Exception e) { Print("[error] " + e); }
                }
            }) { IsBackground = true, Name = "UI" };
            uiThread.Start();
            ready.Wait();
        }
        #endregion

        #region Start ================================================================================================

        /// <summary>
        /// Sets the platform services (data folder from GAMESCUBE_DATA, or dataDir), then builds the
        /// app with createApp on the UI thread, makes its window and shows its first page.
        /// </summary>
        public static Window Start(Func<MauiApp> createApp, string dataDir = null)
        {
            StartUiThread();
            DataDir = Path.GetFullPath(dataDir ?? Environment.GetEnvironmentVariable(DataVariable)
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GamesCube"));
            Directory.CreateDirectory(DataDir);
            Invoke(() =>
            {
                DispatcherProvider.SetCurrent(new HostDispatcherProvider());
                typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                    .Invoke(null, [(Func<bool>)(() => IsUiThread), (Action<Action>)Post]);
                SetDefault(typeof(Preferences), "SetDefault", new HostPreferences(Path.Combine(DataDir, "preferences.json")));
                SetDefault(typeof(FileSystem), "SetCurrent", new HostFileSystem(DataDir));
                SetDefault(typeof(Microsoft.Maui.Media.TextToSpeech), "SetDefault", new HostTextToSpeech());
                SetDefault(typeof(Browser), "SetDefault", new HostBrowser());
                SetDefault(typeof(Launcher), "SetDefault", new HostLauncher());

                var mauiApp = createApp();
                var app = (Application)mauiApp.Services.GetRequiredService<IApplication>();
                app.PageAppearing += (s, page) => EnablePlatform(page);
                Window = (Window)((IApplication)app).CreateWindow(null);
                var handler = new HostWindowHandler();
                handler.SetMauiContext(new MauiContext(new HostServices(mauiApp.Services)));
                Window.Handler = handler;
                var alertManager = typeof(Window).GetProperty("AlertManager", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Window);
                alertManager.GetType().GetMethod("Subscribe", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(alertManager, null);
                EnablePlatform(Window.Page);
                ((IWindow)Window).Created();
                ((IWindow)Window).Activated();
            });
            return Window;
        }

        private static void SetDefault(Type type, string method, object implementation) =>
            type.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, [implementation]);

        /// <summary>What a platform handler does for a shown page: marks it ready for alerts.</summary>
        public static void EnablePlatform(Page page)
        {
            if (page != null)
                typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(page, true);
        }

        private sealed class HostWindowHandler() : ElementHandler<IWindow, object>(new PropertyMapper<IWindow, HostWindowHandler>())
        {
            protected override object CreatePlatformElement() => new object();
        }

        /// <summary>The app's services, with the alert presenter that MAUI looks up by key.</summary>
        private sealed class HostServices(IServiceProvider inner) : IServiceProvider, IKeyedServiceProvider
        {
            private const string AlertKey = "Microsoft.Maui.Controls.DisplayAlert";
            private readonly Func<Page, AlertArguments, Task<bool>> alert = ShowAlert;

            public object GetService(Type serviceType) => inner.GetService(serviceType);

            public object GetKeyedService(Type serviceType, object serviceKey) =>
                Equals(serviceKey, AlertKey) && serviceType == alert.GetType() ? alert : (inner as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

            public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
                GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException("No service " + serviceType);
        }
        #endregion

        #region Alerts ===============================================================================================

        /// <summary>The two-button alert waiting for an answer, if any.</summary>
        public static AlertArguments PendingAlert => pendingAlert;

        /// <summary>
        /// Alerts with one button resolve at once instead of waiting for the user to dismiss them.
        /// Alerts with two buttons stay pending until AnswerAlert supplies the answer.
        /// </summary>
        private static Task<bool> ShowAlert(Page page, AlertArguments args)
        {
            bool twoButtons = args.Accept != null && args.Cancel != null;
            Print($"[alert] {args.Title}: {args.Message} [{string.Join("/", new[] { args.Accept, args.Cancel }.Where(b => b != null))}]");
            if (!twoButtons)
            {
                args.SetResult(false);
                return Task.FromResult(false);
            }
            pendingAlert = args;
            return args.Result.Task;
        }

        /// <summary>Answers the waiting alert (yes = its accept button); false when none waits.</summary>
        public static bool AnswerAlert(bool yes)
        {
            var args = Interlocked.Exchange(ref pendingAlert, null);
            if (args == null) return false;
            Invoke(() => args.SetResult(yes));
            return true;
        }
        #endregion

        #region Services =============================================================================================

        private sealed class HostDispatcherProvider : IDispatcherProvider
        {
            private readonly HostDispatcher dispatcher = new();
            public IDispatcher GetForCurrentThread() => IsUiThread ? dispatcher : null;
        }

        private sealed class HostDispatcher : IDispatcher
        {
            public bool IsDispatchRequired => !IsUiThread;

            public bool Dispatch(Action action)
            {
                Post(action);
                return true;
            }

            public bool DispatchDelayed(TimeSpan delay, Action action)
            {
                Task.Delay(delay).ContinueWith(_ => Post(action));
                return true;
            }

            public IDispatcherTimer CreateTimer() => new HostTimer();
        }

        private sealed class HostTimer : IDispatcherTimer
        {
            private Timer timer;
            public TimeSpan Interval { get; set; }
            public bool IsRepeating { get; set; } = true;
            public bool IsRunning => timer != null;
            public event EventHandler Tick;

            public void Start()
            {
                timer ??= new Timer(_ => Post(() =>
                {
                    if (!IsRunning) return;
                    if (!IsRepeating) Stop();
                    Tick?.Invoke(this, EventArgs.Empty);
                }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
            }

            public void Stop()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        /// <summary>Preferences kept as JSON in one file: read once, written on each change.</summary>
        private sealed class HostPreferences(string file) : IPreferences
        {
            private readonly Dictionary<string, string> values =
                File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new();

            private void Change(Action<Dictionary<string, string>> change)
            {
                lock (values)
                {
                    change(values);
                    File.WriteAllText(file, JsonSerializer.Serialize(values));
                }
            }

            private static string Key(string key, string sharedName) => sharedName == null ? key : sharedName + "/" + key;

            public bool ContainsKey(string key, string sharedName = null)
            {
                lock (values) return values.ContainsKey(Key(key, sharedName));
            }

            public void Remove(string key, string sharedName = null) => Change(v => v.Remove(Key(key, sharedName)));

            public void Clear(string sharedName = null) =>
                Change(v => { foreach (var k in v.Keys.Where(k => sharedName == null || k.StartsWith(sharedName + "/")).ToList()) v.Remove(k); });

            /// <summary>
            /// A value of any type is accepted and stored as invariant text, and Get converts it
            /// back with Convert.ChangeType, returning the default when that fails. The platform's
            /// Preferences supports only a fixed set of types.
            /// </summary>
            public void Set<T>(string key, T value, string sharedName = null) =>
                Change(v => v[Key(key, sharedName)] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));

            public T Get<T>(string key, T defaultValue, string sharedName = null)
            {
                string text;
                lock (values)
                    if (!values.TryGetValue(Key(key, sharedName), out text)) return defaultValue;
                try { return (T)Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture); }
                catch { return defaultValue; }
            }
        }

        /// <summary>
        /// Both folders lie under the host's data folder rather than the platform's app folders.
        /// Reading CacheDirectory creates its folder, but AppDataDirectory is only a combined path.
        /// </summary>
        private sealed class HostFileSystem(string dataDir) : IFileSystem
        {
            public string CacheDirectory => Directory.CreateDirectory(Path.Combine(dataDir, "cache")).FullName;
            public string AppDataDirectory => Path.Combine(dataDir, "appdata");

            /// <summary>App package files lie beside the program (e.g. FilesExt/…zip).</summary>
            public Task<Stream> OpenAppPackageFileAsync(string filename) =>
                Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

            public Task<bool> AppPackageFileExistsAsync(string filename) =>
                Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
        }

        /// <summary>
        /// This knows no locales, and speaking only records and prints the text and completes at
        /// once. On the platform, the text is spoken aloud and the task completes when speech ends.
        /// </summary>
        private sealed class HostTextToSpeech : ITextToSpeech
        {
            public Task<IEnumerable<Locale>> GetLocalesAsync() => Task.FromResult<IEnumerable<Locale>>([]);

            public Task SpeakAsync(string text, SpeechOptions options = null, CancellationToken cancelToken = default)
            {
                lock (Printed) Spoken.Add(text);
                Print("[speech] " + text);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// No browser opens: the address is printed and true is returned.
        /// </summary>
        private sealed class HostBrowser : IBrowser
        {
            public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
            {
                Print("[browser] " + uri);
                return Task.FromResult(true);
            }
        }

        /// <summary>
        /// CanOpenAsync answers true for any address, while the platform checks for an app that can
        /// handle it. The open calls only print and report success.
        /// </summary>
        private sealed class HostLauncher : ILauncher
        {
            public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

            public Task<bool> OpenAsync(Uri uri)
            {
                Print("[launcher] " + uri);
                return Task.FromResult(true);
            }

            public Task<bool> OpenAsync(OpenFileRequest request)
            {
                Print("[launcher] " + request.File?.FullPath);
                return Task.FromResult(true);
            }

            public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
        }
        #endregion
    }
}
