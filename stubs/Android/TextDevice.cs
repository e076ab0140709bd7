// Stand-in for an Android phone: a plain text device. One UI thread with a SynchronizationContext,
// Appearing/Disappearing sent as pages show and hide, alerts and action sheets answered by the user,
// the fingerprint sensor, the camera, the gallery, low memory, and a text screen. No drawing, no layout.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Hardware.Fingerprints;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Android.StandIn
{
    public sealed class TextDevice : IDisposable
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _thread;
        readonly Context _appContext = new Context();
        readonly List<string> _log = new List<string>();
        readonly List<string> _toasts = new List<string>();
        readonly List<object> _dialogs = new List<object>();
        List<Page> _shownPages = new List<Page>();
        int _pending;
        long _lastWork;
        Activity _activity;
        FingerprintManager.AuthenticationCallback _finger;
        Action<Result, Intent> _activityResult;

        TextDevice(string folder)
        {
            FilesFolder = Path.Combine(Path.GetFullPath(folder), "files");
            Directory.CreateDirectory(FilesFolder);
            var idFile = Path.Combine(folder, "android_id");
            if (!File.Exists(idFile))
            {
                File.WriteAllText(idFile, Guid.NewGuid().ToString("N").Substring(0, 16));
            }

            AndroidId = File.ReadAllText(idFile);
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public static TextDevice Current { get; private set; }

        public string FilesFolder { get; }
        public string AndroidId { get; }
        public Manifest Manifest { get; private set; }
        public Context Context => _activity ?? _appContext;
        public Xamarin.Forms.Application Application { get; set; }
        public Exception Crash { get; private set; }
        public bool IsUiThread => Thread.CurrentThread == _thread;
        public IReadOnlyList<string> LogLines { get { lock (_log) return _log.ToList(); } }

        /// <summary>The camera: whoever holds it gets each picture shown to it.</summary>
        public event Action<byte[]> CameraFrame;

        /// <summary>Starts a device whose storage is the given folder.</summary>
        public static TextDevice Start(string folder)
        {
            Current?.Dispose();
            return Current = new TextDevice(folder);
        }

        /// <summary>Launches the MainLauncher activity of the app's assembly, as the launcher does.</summary>
        public string Launch(Assembly appAssembly)
        {
            var activityType = appAssembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Manifest = Manifest.Read(Path.Combine(Path.GetDirectoryName(appAssembly.Location), "AndroidManifest.xml"));
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => _dialogs.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => _dialogs.Add(args));
            return Act(() =>
            {
                var designer = appAssembly.GetCustomAttribute<Runtime.ResourceDesignerAttribute>();
                appAssembly.GetType(designer.FullName).GetMethod("UpdateIdValues").Invoke(null, null);
                _activity = (Activity)Activator.CreateInstance(activityType);
                _activity.Create(null);
            });
        }

        #region the user's actions

        public string Screen() => Act(null);

        public string Tap(string target) => Act(() =>
        {
            var found = Find(target);
            switch (found.Element)
            {
                case Button button:
                    button.SendClicked();
                    break;
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    break;
                case ListView list:
                    ((IListViewController)list).NotifyRowTapped(list.TemplatedItems.IndexOf(found.Cell), found.Cell);
                    break;
                case Label label:
                    foreach (var tap in label.GestureRecognizers.OfType<TapGestureRecognizer>())
                        tap.Command?.Execute(tap.CommandParameter);
                    break;
            }
        });

        public string Type(string field, string text) => Act(() =>
        {
            var entry = Find(field).Element as InputView ?? throw new InvalidOperationException($"'{field}' is not a text field");
            if (!entry.IsEnabled)
            {
                throw new InvalidOperationException($"'{field}' is locked");
            }

            // The whole text is set at once, so the app sees one TextChanged for it, where typing
            // on a phone changes the text, and raises TextChanged, once per keystroke.
            entry.Text = text.Length > entry.MaxLength ? text.Substring(0, entry.MaxLength) : text;
        });

        public string Hold(string row, string action) => Act(() =>
        {
            var cell = Find(row).Cell ?? throw new InvalidOperationException($"'{row}' is not a list row");
            var item = cell.ContextActions.FirstOrDefault(a => a.Text == action) ?? throw new InvalidOperationException($"No '{action}' on that row");
            ((IMenuItemController)item).Activate();
        });

        public string Choose(string option) => Act(() =>
        {
            switch (_dialogs.LastOrDefault())
            {
                case AlertArguments alert when option == alert.Accept || option == alert.Cancel:
                    _dialogs.Remove(alert);
                    alert.SetResult(option == alert.Accept);
                    break;
                case ActionSheetArguments sheet when option == sheet.Cancel || option == sheet.Destruction || sheet.Buttons.Contains(option):
                    _dialogs.Remove(sheet);
                    sheet.SetResult(option);
                    break;
                default:
                    throw new InvalidOperationException($"No '{option}' to choose");
            }
        });

        public string OpenMenu() => Act(() =>
        {
            var root = ShownPages().OfType<MasterDetailPage>().FirstOrDefault() ?? throw new InvalidOperationException("This page has no menu");
            root.IsPresented = true;
        });

        public string Back() => Act(() =>
        {
            var dialog = _dialogs.LastOrDefault();
            _dialogs.Remove(dialog);
            if (dialog is AlertArguments alert)
            {
                alert.SetResult(false);
            }
            else if (dialog is ActionSheetArguments sheet)
            {
                sheet.SetResult(sheet.Cancel);
            }
            else if (_finger != null)
            {
                var finger = _finger;
                _finger = null;
                finger.OnAuthenticationError(5, "Fingerprint operation canceled.");
            }
            else if (_activityResult != null)
            {
                Answer(Result.Canceled, null);
            }
            else if (ShownPages().OfType<MasterDetailPage>().FirstOrDefault(p => p.IsPresented) is MasterDetailPage root)
            {
                root.IsPresented = false;
            }
            else if (ShownPages().OfType<NavigationPage>().LastOrDefault(p => p.Navigation.NavigationStack.Count > 1) is NavigationPage navigation)
            {
                // Only a navigation stack deeper than one page is popped; with nothing left to
                // close, back does nothing here, where Android would leave the app for the home
                // screen.
                navigation.PopAsync();
            }
        });

        /// <summary>Touches the fingerprint sensor with the enrolled finger, or with another one.</summary>
        public string Finger(bool enrolled = true) => Act(() =>
        {
            var finger = _finger ?? throw new InvalidOperationException("The fingerprint sensor is not listening");
            if (enrolled)
            {
                _finger = null;
                finger.OnAuthenticationSucceeded(new FingerprintManager.AuthenticationResult());
            }
            else
            {
                finger.OnAuthenticationFailed();
            }
        });

        /// <summary>Holds a PNG picture in front of the camera.</summary>
        public string Camera(string png) => Act(() =>
        {
            var camera = CameraFrame ?? throw new InvalidOperationException("No app is using the camera");
            // Each camera command shows the camera one picture, once; a phone's camera delivers
            // frames continuously while it is open.
            camera(File.ReadAllBytes(png));
        });

        /// <summary>Picks a PNG picture in the gallery that the app opened.</summary>
        public string Gallery(string png) => Act(() =>
        {
            if (_activityResult == null)
            {
                throw new InvalidOperationException("The gallery is not open");
            }

            // The picked picture comes back as a file address for the given path; an Android
            // gallery usually answers with a content address instead.
            Answer(Result.Ok, new Intent { Data = Net.Uri.FromFile(new Java.IO.File(png)) });
        });

        public string LowMemory() => Act(() => _activity.OnLowMemory());

        /// <summary>A task of the app fails and nobody observes it; the runtime reports it when it is collected.</summary>
        public string Fault(string message)
        {
            // On a phone the report waits for the collector to run on its own; here collection is
            // forced, up to 100 times with 20 ms pauses, so the fault shows up before the screen
            // is returned.
            var raised = false;
            EventHandler<UnobservedTaskExceptionEventArgs> seen = (sender, e) => raised |= e.Exception.InnerException?.Message == message;
            TaskScheduler.UnobservedTaskException += seen;
            StartFaultingTask(message);
            // The pool thread may still hold the task for a moment, so collect until it is reported.
            for (var tries = 0; tries < 100 && !raised; tries++)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                if (!raised) Thread.Sleep(20);
            }
            TaskScheduler.UnobservedTaskException -= seen;
            return Screen();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void StartFaultingTask(string message)
        {
            var task = Task.Run(() => throw new InvalidOperationException(message));
            ((IAsyncResult)task).AsyncWaitHandle.WaitOne();
        }

        #endregion

        #region what the system calls

        public void Post(Action action)
        {
            Interlocked.Increment(ref _pending);
            try
            {
                _queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                // The device is off: nothing runs any more.
                Interlocked.Decrement(ref _pending);
            }
        }

        /// <summary>Runs a query on the UI thread, as a test's look at the app's objects.</summary>
        public T OnUiThread<T>(Func<T> query) => Invoke(query);

        public int Log(string level, string tag, string message)
        {
            lock (_log) _log.Add($"{level}/{tag}: {message}");
            return 0;
        }

        /// <summary>
        /// Toasts stay until the next action starts and clears them, rather than fading after a set
        /// time as on Android.
        /// </summary>
        public void ShowToast(string text) => _toasts.Add(text);

        public void ListenForFinger(FingerprintManager.AuthenticationCallback callback, OS.CancellationSignal cancel)
        {
            _finger = callback;
            cancel.Canceled += () => Post(() => { if (_finger == callback) _finger = null; });
        }

        public void StartActivityForResult(Intent intent, Action<Result, Intent> onResult)
        {
            // Only a pick intent is served, by the gallery; any other action throws
            // InvalidOperationException here, where Android would start whichever installed
            // activity handles it or throw ActivityNotFoundException.
            if (intent.Action != Intent.ActionPick)
            {
                throw new InvalidOperationException($"No activity found to handle {intent.Action}");
            }

            _activityResult = onResult;
        }

        #endregion

        void Answer(Result result, Intent data)
        {
            var onResult = _activityResult;
            _activityResult = null;
            onResult(result, data);
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext(this));
            foreach (var work in _queue.GetConsumingEnumerable())
            {
                try
                {
                    // An exception from any work item is kept in Crash, logged under the
                    // AndroidRuntime tag and shown on the screen, and the loop keeps running; on
                    // Android an uncaught exception on the main thread ends the app's process.
                    work();
                }
                catch (Exception ex)
                {
                    Crash = ex;
                    Log("E", "AndroidRuntime", ex.ToString());
                }
                finally
                {
                    Volatile.Write(ref _lastWork, Environment.TickCount64);
                    Interlocked.Decrement(ref _pending);
                }
            }
        }

        T Invoke<T>(Func<T> func)
        {
            if (IsUiThread)
            {
                return func();
            }

            T result = default(T);
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { result = func(); }
                    catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex is TargetInvocationException t ? t.InnerException : ex); }
                    finally { done.Set(); }
                });
                done.Wait();
            }

            error?.Throw();
            return result;
        }

        /// <summary>Does one action, if any, on the UI thread, lets the app settle, and returns the screen.</summary>
        string Act(Action action)
        {
            if (action != null)
            {
                Invoke(() => { _toasts.Clear(); action(); return 0; });
            }

            var deadline = Environment.TickCount64 + 20000;
            while (true)
            {
                if (Volatile.Read(ref _pending) == 0 && Environment.TickCount64 - Volatile.Read(ref _lastWork) > 80 && !Invoke(SyncPages) && Volatile.Read(ref _pending) == 0)
                {
                    return Invoke(Render);
                }

                if (Environment.TickCount64 > deadline)
                {
                    throw new TimeoutException("The app did not settle");
                }

                Thread.Sleep(5);
            }
        }

        /// <summary>The pages on screen, outermost first.</summary>
        List<Page> ShownPages()
        {
            var pages = new List<Page>();
            var page = Application?.MainPage;
            while (page != null)
            {
                pages.Add(page);
                switch (page)
                {
                    case MasterDetailPage root:
                        if (root.IsPresented)
                        {
                            pages.Add(root.Master);
                        }

                        page = root.Detail;
                        break;
                    case NavigationPage navigation:
                        page = navigation.CurrentPage;
                        break;
                    default:
                        page = null;
                        break;
                }
            }

            return pages;
        }

        /// <summary>Sends Disappearing and Appearing as pages leave and reach the screen.</summary>
        bool SyncPages()
        {
            var shown = ShownPages();
            var gone = _shownPages.Except(shown).Reverse().ToList();
            var come = shown.Except(_shownPages).ToList();
            _shownPages = shown;
            gone.ForEach(p => p.SendDisappearing());
            foreach (var page in come)
            {
                // A page counts as platform-enabled from the first time it is shown; in
                // Xamarin.Forms this is set when a renderer is attached to the page, and here
                // Appearing is sent only once the app has settled.
                page.IsPlatformEnabled = true;
                page.SendAppearing();
            }

            return gone.Count + come.Count > 0;
        }

        Page ScreenPage()
        {
            var pages = ShownPages();
            return pages.OfType<MasterDetailPage>().FirstOrDefault(p => p.IsPresented)?.Master ?? pages.LastOrDefault();
        }

        #region the screen

        string Render()
        {
            var screen = new StringBuilder();
            var page = ScreenPage();
            if (Crash != null)
            {
                screen.AppendLine("*** the app stopped: " + Crash.Message);
            }

            if (page == null)
            {
                return screen.AppendLine("(home screen)").ToString();
            }

            screen.AppendLine($"== {page.Title} ==");
            if (page.Parent is NavigationPage navigation)
            {
                screen.AppendLine(navigation.RootPage != page ? "(back)" : ShownPages().Any(p => p is MasterDetailPage) ? "(menu)" : "");
            }

            if (page.ToolbarItems.Any())
            {
                screen.AppendLine("toolbar: " + string.Join(" ", page.ToolbarItems.Select(i => $"[{i.Text}]")));
            }

            foreach (var (element, cell) in Visible(page))
            {
                var line = Describe(element, cell);
                if (!string.IsNullOrEmpty(line))
                {
                    screen.AppendLine(line);
                }
            }

            _toasts.ForEach(t => screen.AppendLine($"toast: {t}"));
            if (_finger != null) screen.AppendLine("fingerprint sensor: listening (finger / finger other / back)");
            if (CameraFrame != null) screen.AppendLine("camera: on (camera <png>)");
            if (_activityResult != null) screen.AppendLine("gallery: open (gallery <png> / back)");
            switch (_dialogs.LastOrDefault())
            {
                case AlertArguments alert:
                    screen.AppendLine($"-- alert: {alert.Title} --").AppendLine(alert.Message);
                    screen.AppendLine(string.Join(" ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => $"<{b}>")));
                    break;
                case ActionSheetArguments sheet:
                    screen.AppendLine($"-- choose: {sheet.Title} --");
                    screen.AppendLine(string.Join(" ", sheet.Buttons.Append(sheet.Destruction).Append(sheet.Cancel).Where(b => b != null).Select(b => $"<{b}>")));
                    break;
            }

            return screen.ToString();
        }

        static string Describe(Element element, Cell cell)
        {
            // Only list rows, labels, text fields, buttons and progress bars appear on the text
            // screen; any other element, images and switches among them, shows nothing, though its
            // children are still walked.
            switch (element)
            {
                case ListView list:
                    return Row(cell);
                case Label label:
                    return label.Text;
                case InputView input:
                    return $"field \"{Placeholder(input)}\": {input.Text}" + (input.IsEnabled ? "" : " (locked)");
                case Button button:
                    return $"[{ButtonName(button)}]";
                case ProgressBar progress:
                    return $"progress: {progress.Progress * 100:0}%";
                default:
                    return null;
            }
        }

        static string Placeholder(InputView input) => (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder;

        static string Row(Cell cell)
        {
            var text = cell is TextCell textCell ? textCell.Text
                : string.Join(" | ", Visible(((ViewCell)cell).View).Select(v => (v.Item1 as Label)?.Text).Where(t => !string.IsNullOrEmpty(t)));
            return "row: " + text + (cell.ContextActions.Any() ? "  (hold: " + string.Join(", ", cell.ContextActions.Select(a => a.Text)) + ")" : "");
        }

        static string ButtonName(Button button)
        {
            if (!string.IsNullOrEmpty(button.Text))
            {
                return button.Text;
            }

            var source = button.GetType().GetProperty("Source")?.GetValue(button) ?? button.ImageSource;
            return source is FileImageSource file ? Path.GetFileNameWithoutExtension(file.File) : "";
        }

        /// <summary>The visible elements below one, in order; a list yields one entry a row.</summary>
        static IEnumerable<(Element, Cell)> Visible(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                yield break;
            }

            if (element is ListView list)
            {
                for (var i = 0; i < list.TemplatedItems.Count; i++)
                    yield return (list, list.TemplatedItems[i]);
                yield break;
            }

            yield return (element, null);
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var found in Visible(child))
                    yield return found;
        }

        (object Element, Cell Cell) Find(string target)
        {
            var page = ScreenPage() ?? throw new InvalidOperationException("No app is open");
            var item = page.ToolbarItems.FirstOrDefault(i => i.Text == target);
            if (item != null)
            {
                return (item, null);
            }

            foreach (var (element, cell) in Visible(page))
            {
                var line = Describe(element, cell) ?? "";
                if (element is Button button && ButtonName(button) == target
                    || element is Label && line == target
                    || element is InputView input && Placeholder(input) == target
                    || cell != null && line.Contains(target))
                {
                    return (element, cell);
                }
            }

            throw new InvalidOperationException($"Nothing called '{target}' on the screen");
        }

        #endregion

        #region the console

        const string Help = @"actions, one a line:
  tap <button, image, toolbar item, row or link>   type <field> = <text> (nothing after = empties it)
  hold <row text> = <action>   choose <button of the alert or sheet>   menu   back   finger   finger other
  camera <png file>   gallery <png file>   lowmem   fault <message>   screen   log   help   quit";

        /// <summary>One line an action, the screen printed after each.</summary>
        public void RunConsole(TextReader input, TextWriter output)
        {
            output.WriteLine(Screen());
            string line;
            while ((line = input.ReadLine()?.Trim()) != null && line != "quit")
            {
                try
                {
                    output.WriteLine(Do(line));
                }
                catch (Exception ex)
                {
                    output.WriteLine($"! {ex.Message}");
                }
            }
        }

        string Do(string line)
        {
            var space = line.IndexOf(' ');
            var verb = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            // The line is trimmed, so "type <field> =" ends at the sign and empties the field.
            var pair = (rest.EndsWith(" =") ? rest + " " : rest).Split(new[] { " = " }, 2, StringSplitOptions.None);
            switch (verb)
            {
                case "tap": return Tap(rest);
                case "type": return Type(pair[0], pair.Length > 1 ? pair[1] : "");
                case "hold": return Hold(pair[0], pair.Length > 1 ? pair[1] : "");
                case "choose": return Choose(rest);
                case "menu": return OpenMenu();
                case "back": return Back();
                case "finger": return Finger(rest != "other");
                case "camera": return Camera(rest);
                case "gallery": return Gallery(rest);
                case "lowmem": return LowMemory();
                case "fault": return Fault(rest);
                case "screen": return Screen();
                case "log": return string.Join(Environment.NewLine, LogLines);
                case "help": return Help;
                default: throw new InvalidOperationException($"Unknown action '{verb}'; type help");
            }
        }

        #endregion

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            _queue.CompleteAdding();
        }

        sealed class UiContext : SynchronizationContext
        {
            readonly TextDevice _device;

            public UiContext(TextDevice device)
            {
                _device = device;
            }

            public override void Post(SendOrPostCallback d, object state) => _device.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => _device.Invoke(() => { d(state); return 0; });
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>What the device reads of the app's AndroidManifest.xml.</summary>
    public sealed class Manifest
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public string PackageName { get; private set; }
        public string VersionName { get; private set; }

        /// <summary>
        /// Only the package name and version name are read; the rest of the manifest, activities
        /// and permissions among them, is ignored, and the launcher activity is found from its
        /// attribute instead.
        /// </summary>
        public static Manifest Read(string path)
        {
            var root = XDocument.Load(path).Root;
            return new Manifest
            {
                PackageName = (string)root.Attribute("package"),
                VersionName = (string)root.Attribute(AndroidNs + "versionName"),
            };
        }
    }
}
