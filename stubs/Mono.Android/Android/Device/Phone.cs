// Stands in for the phone itself: Android starting the launcher activity, its screen (as text)
// and the user's fingers (typed commands).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Android.Device
{
    /// <summary>
    /// A phone running one app: starts its launcher activity, shows the screen as text and takes
    /// commands (tap N, type N text, pick N i, toggle N, date N yyyy-MM-dd, tab N, back, refresh, scan TEXT,
    /// photo PATH, wait SECONDS, show, quit) or, while a dialog is open, the answer to it (back closes it
    /// with no choice).
    /// </summary>
    public sealed class Phone
    {
        static readonly TimeSpan Idle = TimeSpan.FromMilliseconds(300);
        static readonly TimeSpan Cap = TimeSpan.FromSeconds(15);
        static Phone current;

        readonly Activity launcher;
        readonly MainLoop loop;
        readonly List<object> dialogs = new List<object>();
        readonly HashSet<Page> hooked = new HashSet<Page>();
        List<Page> shown = new List<Page>();
        Application app;
        bool updatePosted;

        Phone(Activity launcher)
        {
            this.launcher = launcher ?? throw new ArgumentNullException(nameof(launcher));
            loop = MainLoop.Create();
        }

        /// <summary>
        /// The current screen as text, the same text the console prints.
        /// </summary>
        public string Screen => Read().Text;

        /// <summary>
        /// Runs the launcher's OnCreate(null) on the main loop, as Android does, then pumps until
        /// the screen has settled. The phone started last owns Xamarin.Forms' platform.
        /// </summary>
        public static Phone Start(Activity launcher)
        {
            current?.Detach();
            var phone = new Phone(launcher);
            current = phone;
            phone.Run(phone.Create);
            return phone;
        }

        /// <summary>
        /// Runs one command line, or answers the open alert, action sheet or prompt (back dismisses an
        /// alert or action sheet); pumps until settled and returns the screen. A command that does
        /// not fit the screen throws ArgumentException; an exception the app does not catch comes
        /// out as it is.
        /// </summary>
        public string Do(string command)
        {
            string line = (command ?? "").Trim();
            string verb = line.Split(' ')[0].ToLowerInvariant();
            string rest = line.Substring(verb.Length).Trim();
            if (dialogs.Count > 0)
            {
                // In this stub back only dismisses an alert or action sheet; while a prompt is
                // open the word "back" is taken as the typed answer, whereas on Android the back
                // key closes a prompt dialog instead of entering text.
                if (verb == "back" && !(dialogs[0] is PromptArguments))
                {
                    Run(Dismiss());
                    return Screen;
                }
                if (dialogs[0] is PromptArguments || IsButton(dialogs[0], line))
                {
                    Run(Answer(line));
                    return Screen;
                }
                if (verb != "show" && verb != "wait" && verb != "quit")
                {
                    throw Error("No button \"" + line + "\" on the open dialog.");
                }
            }
            switch (verb)
            {
                case "show":
                    loop.Settle(Idle, Cap);
                    break;
                case "wait":
                    Wait(Number(rest));
                    loop.Settle(Idle, Cap);
                    break;
                case "quit":
                    Run(app.SendSleep);
                    break;
                case "tap":
                    Run(Tap(Target(rest)));
                    break;
                case "type":
                    Run(TypeText(rest));
                    break;
                case "pick":
                    Run(Pick(rest));
                    break;
                case "toggle":
                    Run(Toggle(rest));
                    break;
                case "date":
                    Run(Date(rest));
                    break;
                case "tab":
                    Run(Tab(rest));
                    break;
                case "back":
                    Run(Back);
                    break;
                case "refresh":
                    Run(Refresh());
                    break;
                case "scan":
                    Run(Scan(rest));
                    break;
                case "photo":
                    Run(Photo(rest));
                    break;
                default:
                    throw Error("Unknown command \"" + line + "\".");
            }
            return Screen;
        }

        /// <summary>
        /// The number of the first actionable element whose printed line contains text (ordinal,
        /// case-insensitive); throws with the screen text if there is none.
        /// </summary>
        public int Find(string text)
        {
            ScreenReader screen = Read();
            int index = screen.Targets.FindIndex(t => t.Line.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            if (index < 0)
            {
                throw new ArgumentException("Nothing to act on contains \"" + text + "\" on the screen:\n" + screen.Text);
            }
            return index + 1;
        }

        /// <summary>
        /// Pumps the main loop for that long (timers, animations, HTTP replies).
        /// </summary>
        public void Wait(double seconds)
        {
            loop.Pump(TimeSpan.FromSeconds(seconds));
        }

        void Create()
        {
            launcher.Create(null);
            app = (launcher as FormsAppCompatActivity)?.Application ?? Application.Current;
            if (app == null)
            {
                throw new InvalidOperationException("The launcher activity loaded no application.");
            }
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnDialog);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, OnDialog);
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, OnDialog);
            app.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    PostUpdate();
                }
            };
            app.PropertyChanging += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    Removed(app.MainPage);
                }
            };
            app.ModalPushed += (sender, e) => PostUpdate();
            app.ModalPopped += (sender, e) =>
            {
                Removed(e.Modal);
                PostUpdate();
            };
            app.SendStart();
            PostUpdate();
        }

        /// <summary>
        /// The old activity stops when another starts: its shown pages disappear.
        /// </summary>
        void Detach()
        {
            for (int i = shown.Count - 1; i >= 0; i--)
            {
                shown[i].SendDisappearing();
            }
            shown.Clear();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
        }

        void OnDialog(Page page, object arguments)
        {
            dialogs.Add(arguments);
        }

        void PostUpdate()
        {
            if (!updatePosted)
            {
                updatePosted = true;
                loop.Post(UpdateShown);
            }
        }

        /// <summary>
        /// Sends OnDisappearing to the pages no longer shown and OnAppearing to the newly shown.
        /// </summary>
        void UpdateShown()
        {
            updatePosted = false;
            List<Page> pages = Pages();
            foreach (Page page in pages)
            {
                page.IsPlatformEnabled = true;
                Hook(page);
            }
            List<Page> old = shown;
            shown = pages;
            for (int i = old.Count - 1; i >= 0; i--)
            {
                if (!pages.Contains(old[i]))
                {
                    old[i].SendDisappearing();
                }
            }
            foreach (Page page in pages.Where(p => !old.Contains(p)))
            {
                page.SendAppearing();
            }
        }

        void Hook(Page page)
        {
            if (!hooked.Add(page))
            {
                return;
            }
            if (page is NavigationPage navigation)
            {
                navigation.Pushed += (sender, e) => PostUpdate();
                navigation.Popped += (sender, e) =>
                {
                    Removed(e.Page);
                    PostUpdate();
                };
                navigation.PoppedToRoot += (sender, e) =>
                {
                    foreach (Page popped in (e as PoppedToRootEventArgs)?.PoppedPages ?? Enumerable.Empty<Page>())
                    {
                        Removed(popped);
                    }
                    PostUpdate();
                };
            }
            if (page is MultiPage<Page> multi)
            {
                multi.CurrentPageChanged += (sender, e) => PostUpdate();
            }
        }

        /// <summary>
        /// A page left the app for good (replaced or popped): its views are gone, so their
        /// animations stop and no longer keep the screen from settling.
        /// </summary>
        static void Removed(Element element)
        {
            if (element is VisualElement visual)
            {
                ViewExtensions.CancelAnimations(visual);
            }
            foreach (Element child in ((IElementController)element)?.LogicalChildren ?? Enumerable.Empty<Element>())
            {
                Removed(child);
            }
        }

        /// <summary>
        /// The shown pages, from the top modal page (or the main page) down to the page in front.
        /// </summary>
        List<Page> Pages()
        {
            var pages = new List<Page>();
            if (app == null)
            {
                return pages;
            }
            Page page = app.NavigationProxy.ModalStack.LastOrDefault() ?? app.MainPage;
            while (page != null)
            {
                pages.Add(page);
                page = page is IPageContainer<Page> container ? container.CurrentPage : page is FlyoutPage flyout ? flyout.Detail : null;
            }
            return pages;
        }

        ScreenReader Read()
        {
            return ScreenReader.Read(Pages(), dialogs.FirstOrDefault());
        }

        void Run(Action action)
        {
            loop.Post(action);
            loop.Settle(Idle, Cap);
        }

        static bool IsButton(object dialog, string line)
        {
            switch (dialog)
            {
                case AlertArguments alert:
                    return Same(alert.Accept, line) || Same(alert.Cancel, line);
                case ActionSheetArguments sheet:
                    return ScreenReader.SheetButtons(sheet).Any(b => Same(b, line));
                default:
                    return false;
            }
        }

        Action Answer(string line)
        {
            object dialog = dialogs[0];
            dialogs.RemoveAt(0);
            switch (dialog)
            {
                case AlertArguments alert:
                    return () => alert.SetResult(Same(alert.Accept, line));
                case ActionSheetArguments sheet:
                    string button = ScreenReader.SheetButtons(sheet).First(b => Same(b, line));
                    return () => sheet.SetResult(button);
                default:
                    var prompt = (PromptArguments)dialog;
                    return () => prompt.SetResult(line);
            }
        }

        /// <summary>
        /// Back closes the open alert or action sheet without a choice: an alert answers its cancel
        /// button, an action sheet answers null.
        /// </summary>
        Action Dismiss()
        {
            object dialog = dialogs[0];
            dialogs.RemoveAt(0);
            if (dialog is AlertArguments alert)
            {
                return () => alert.SetResult(false);
            }
            return () => ((ActionSheetArguments)dialog).SetResult(null);
        }

        static bool Same(string button, string line)
        {
            return button != null && string.Equals(button.Trim(), line, StringComparison.OrdinalIgnoreCase);
        }

        Action Tap(Target target)
        {
            switch (target.Element)
            {
                case ToolbarItem item:
                    return ((IMenuItemController)item).Activate;
                case Button button:
                    return ((IButtonController)button).SendClicked;
                case ImageButton imageButton:
                    return ((IButtonController)imageButton).SendClicked;
                case Cell cell:
                    var list = (ListView)target.Owner;
                    return () => list.NotifyRowTapped(target.Index, cell);
                case SelectableItemsView items:
                    return () => items.SelectedItem = target.Item;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    return () =>
                    {
                        // Every tap recognizer on the view fires, including ones whose
                        // NumberOfTapsRequired is above one, which a single tap on a device would
                        // not trigger.
                        foreach (TapGestureRecognizer tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        {
                            tap.SendTapped(view);
                        }
                    };
                default:
                    throw Error(target.Line + " can't be tapped.");
            }
        }

        Action TypeText(string rest)
        {
            string[] parts = Split(rest);
            Target target = Target(parts[0]);
            string text = parts[1];
            switch (target.Element)
            {
                case Entry entry:
                    return () =>
                    {
                        // Unlike typing on a device keyboard, the whole text is set in one step,
                        // so TextChanged fires once, and Completed is always sent, as if the
                        // return key were pressed right after.
                        entry.Text = text;
                        ((IEntryController)entry).SendCompleted();
                    };
                case Editor editor:
                    return () => editor.Text = text;
                default:
                    throw Error(target.Line + " takes no text.");
            }
        }

        Action Toggle(string rest)
        {
            Switch toggle = Target<Switch>(rest);
            return () => toggle.IsToggled = !toggle.IsToggled;
        }

        Action Pick(string rest)
        {
            string[] parts = Split(rest);
            Picker picker = Target<Picker>(parts[0]);
            int index = int.TryParse(parts[1], out int i) ? i : -1;
            if (index < 0 || index >= picker.Items.Count)
            {
                throw Error("No item \"" + parts[1] + "\" in the picker.");
            }
            return () => picker.SelectedIndex = index;
        }

        Action Date(string rest)
        {
            string[] parts = Split(rest);
            DatePicker picker = Target<DatePicker>(parts[0]);
            if (!DateTime.TryParseExact(parts[1], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
            {
                throw Error("Give the date as yyyy-MM-dd.");
            }
            return () => picker.Date = date;
        }

        Action Tab(string rest)
        {
            TabbedPage tabs = Pages().OfType<TabbedPage>().LastOrDefault() ?? throw Error("No tabs on the screen.");
            int number = (int)Number(rest);
            if (number < 1 || number > tabs.Children.Count)
            {
                throw Error("No tab " + rest + ".");
            }
            return () => tabs.CurrentPage = tabs.Children[number - 1];
        }

        void Back()
        {
            Page top = app.NavigationProxy.ModalStack.LastOrDefault() ?? app.MainPage;
            if (top == null || top.SendBackButtonPressed())
            {
                return;
            }
            if (app.NavigationProxy.ModalStack.Count > 0)
            {
                top.Navigation.PopModalAsync();
                return;
            }
            // In this stub back at the root only prints this line: the app keeps running, sleep is
            // not sent and its pages get no disappearing, whereas on Android the activity leaves
            // the screen and Xamarin.Forms sends the app to sleep.
            Console.WriteLine("[launcher] back: the app goes to the background");
        }

        /// <summary>
        /// Pulls down the first list on the page in front that refreshes when pulled.
        /// </summary>
        Action Refresh()
        {
            ListView list = Lists(Pages().Last()).FirstOrDefault(l => l.IsPullToRefreshEnabled && l.IsVisible)
                ?? throw Error("No list on the screen refreshes when pulled.");
            return list.BeginRefresh;
        }

        static IEnumerable<ListView> Lists(Element element)
        {
            if (element is ListView list)
            {
                yield return list;
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                foreach (ListView inner in Lists(child))
                {
                    yield return inner;
                }
            }
        }

        /// <summary>
        /// The camera reads text: the open ZXingScannerPage raises a QR code result.
        /// </summary>
        Action Scan(string text)
        {
            Page scanner = Pages().LastOrDefault(p => IsType(p.GetType(), "ZXing.Net.Mobile.Forms.ZXingScannerPage"))
                ?? throw Error("The camera is not open (no ZXingScannerPage shown).");
            MethodInfo raise = scanner.GetType().GetMethod("RaiseScanResult") ?? throw Error("The scanner page has no RaiseScanResult.");
            Type resultType = raise.GetParameters()[0].ParameterType;
            ConstructorInfo create = resultType.GetConstructors().First(c => c.GetParameters().Length == 4 && c.GetParameters()[3].ParameterType.IsEnum);
            object format = Enum.Parse(create.GetParameters()[3].ParameterType, "QR_CODE");
            object result = create.Invoke(new object[] { text, null, null, format });
            return () => Invoke(raise, scanner, result);
        }

        /// <summary>
        /// The photo picker returns the file at path (Plugin.Media's CrossMedia.GivePhoto).
        /// </summary>
        Action Photo(string path)
        {
            Type media = FindType("Plugin.Media.CrossMedia", "Plugin.Media") ?? throw Error("No photo picker (Plugin.Media.CrossMedia) is loaded.");
            MethodInfo give = media.GetMethod("GivePhoto", BindingFlags.Public | BindingFlags.Static) ?? throw Error("CrossMedia has no GivePhoto.");
            return () => Invoke(give, null, path);
        }

        static void Invoke(MethodInfo method, object target, object argument)
        {
            try
            {
                method.Invoke(target, new[] { argument });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        static bool IsType(Type type, string fullName)
        {
            for (; type != null; type = type.BaseType)
            {
                if (type.FullName == fullName)
                {
                    return true;
                }
            }
            return false;
        }

        static Type FindType(string fullName, string assemblyName)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
            if (type != null)
            {
                return type;
            }
            try
            {
                return Assembly.Load(assemblyName).GetType(fullName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        Target Target(string number)
        {
            ScreenReader screen = Read();
            string first = number.Split(' ')[0];
            if (!int.TryParse(first, out int n) || n < 1 || n > screen.Targets.Count)
            {
                throw Error("No element [" + first + "] on the screen.");
            }
            return screen.Targets[n - 1];
        }

        T Target<T>(string rest) where T : class
        {
            Target target = Target(rest);
            return target.Element as T ?? throw Error(target.Line + " is not a " + typeof(T).Name.ToLowerInvariant() + ".");
        }

        /// <summary>
        /// The element number and the rest of the line after it.
        /// </summary>
        static string[] Split(string rest)
        {
            string[] parts = rest.Split(new[] { ' ' }, 2);
            return new[] { parts[0], parts.Length > 1 ? parts[1].Trim() : "" };
        }

        static double Number(string text)
        {
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                throw new ArgumentException("Expected a number, got \"" + text + "\".");
            }
            return value;
        }

        ArgumentException Error(string message)
        {
            return new ArgumentException(message + "\n" + Screen);
        }
    }
}
