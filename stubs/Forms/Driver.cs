// Stand-in for the device's touch screen: typed commands (stdin) drive the running Xamarin.Forms app, the screen is printed as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Acr.UserDialogs;

namespace Xamarin.Forms.Stubs
{
    public static class Driver
    {
        static Application app => Application.Current;
        static List<Page> shown = new List<Page>();
        static readonly ConditionalWeakTable<object, Dictionary<object, Element>> realized = new ConditionalWeakTable<object, Dictionary<object, Element>>();
        public const string Help = "commands: print | tap <text or name> | type <entry name or placeholder> <text> | pick <list row, picker item or name=item> | answer [button or input] | back (device key) | up (back arrow of the navigation bar) | menu (master page of a master-detail page) | sleep | resume | swipe left|right | wait | quit";

        /// <summary>Settles the started app (Application.Current), then runs commands from input until it ends or says quit.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            Settle();
            output.WriteLine(Screen());
            // the main thread keeps working while no command comes
            var lines = new System.Collections.Concurrent.BlockingCollection<string>();
            new System.Threading.Thread(() => { string l; while ((l = input.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
            while (!lines.IsCompleted)
            {
                if (!lines.TryTake(out var line, 0)) { FormsPlatform.RunOnce(50); continue; }
                if (line.Trim() == "quit") break;
                if (line.Trim().Length > 0) output.WriteLine(Execute(line));
            }
        }

        public static Page CurrentPage => Path().LastOrDefault();

        /// <summary>Runs one command, waits until the app is idle and returns the screen.</summary>
        public static string Execute(string line)
        {
            var parts = line.Trim().Split(' ', 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "print": case "wait": break;
                    case "tap": Tap(Find(arg) ?? throw new ArgumentException("nothing to tap: " + arg)); break;
                    case "type":
                        var a = arg.Split(' ', 2);
                        var input = Shown().OfType<InputView>().FirstOrDefault(e => Is(e, a[0]) || (e as Entry)?.Placeholder == a[0]) ?? throw new ArgumentException("no entry " + a[0]);
                        input.Text = a.Length > 1 ? a[1] : "";
                        (input as Entry)?.SendCompleted();
                        break;
                    case "pick": Pick(arg); break;
                    case "answer":
                        // the newest dialog offering that button (a prompt takes any input), else the newest
                        var open = UserDialogs.Open.ToList();
                        var d = open.LastOrDefault(x => x.Buttons.Contains(arg)) ?? open.LastOrDefault() ?? throw new ArgumentException("no dialog");
                        UserDialogs.Answer(arg.Length > 0 ? arg : d.Buttons.FirstOrDefault(), d);
                        break;
                    case "back": Back(); break;
                    case "up": (Path().OfType<NavigationPage>().LastOrDefault(n => n.StackDepth > 1) ?? throw new ArgumentException("no back arrow")).PopAsync(); break;
                    case "sleep": app.SendSleep(); break;
                    case "resume": app.SendResume(); break;
                    case "menu": var md = Path().OfType<MasterDetailPage>().LastOrDefault() ?? throw new ArgumentException("no menu"); md.IsPresented = !md.IsPresented; break;
                    case "swipe": (CurrentPage as MR.Gestures.ContentPage)?.Swipe(arg == "left" ? -300 : 300); break;
                    default: return Help;
                }
            }
            catch (Exception e) { Settle(); return "[error] " + e.Message + "\n" + Screen(); }
            Settle();
            return Screen();
        }

        static void Settle()
        {
            FormsPlatform.RunUntilIdle();
            var path = Path();
            Enable(path.FirstOrDefault());
            foreach (var p in path) if (p.Width <= 0) p.Layout(new Rectangle(0, 0, 360, 640)); else p.ForceLayout();
            if (path.SequenceEqual(shown)) return;
            foreach (var p in shown.Where(p => !path.Contains(p)).Reverse()) p.SendDisappearing();
            shown = path;
            foreach (var p in path) p.SendAppearing();
            FormsPlatform.RunUntilIdle();
            Enable(path.FirstOrDefault());
            foreach (var p in path) p.ForceLayout();
        }

        /// <summary>What a renderer does for each element it shows: lets Xamarin.Forms measure and lay it out.</summary>
        static void Enable(Element e)
        {
            if (e is VisualElement v) v.IsPlatformEnabled = true;
            foreach (var c in ((IElementController)e)?.LogicalChildren ?? Enumerable.Empty<Element>()) Enable(c);
        }

        /// <summary>The pages shown, from the top modal page (or main page) down to the innermost one.</summary>
        static List<Page> Path()
        {
            var list = new List<Page>();
            Page p = app?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app?.MainPage;
            while (p != null)
            {
                list.Add(p);
                p = p switch
                {
                    NavigationPage n => n.CurrentPage,
                    MasterDetailPage m => m.IsPresented ? m.Master : m.Detail,
                    TabbedPage t => t.CurrentPage,
                    _ => null
                };
            }
            return list;
        }

        static void Back()
        {
            var nav = app.MainPage.Navigation;
            var top = nav.ModalStack.LastOrDefault();
            if (top != null) { if (!top.SendBackButtonPressed()) nav.PopModalAsync(); }
            else if (!app.MainPage.SendBackButtonPressed()) UserDialogs.Print("[back] the app would close");
        }

        static bool InRow(Element e) => e.Parent != null && (e.Parent is Cell c && c.Parent is ListView || InRow(e.Parent));

        static bool Is(Element e, string name) => e.StyleId == name || e.AutomationId == name;

        static string TextOf(Element e) => e switch
        {
            Button b => b.Text,
            Label l => l.Text ?? l.FormattedText?.ToString(),
            MenuItem m => m.Text,
            Page p => p.Title,
            TextCell c => c.Text,
            Cell c => string.Join(" | ", Walk(c).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t))),
            _ => null
        };

        /// <summary>Elements of the page in reading order; list rows and collection items are built from their templates.</summary>
        public static IEnumerable<Element> Walk(Element e)
        {
            if (e == null || e is VisualElement v && (!v.IsVisible || OffScreen(v))) yield break;
            yield return e;
            IEnumerable<Element> children = e switch
            {
                Page p when p is not ContentPage => p.ToolbarItems,
                ContentPage p => p.ToolbarItems.Cast<Element>().Append(p.Content),
                ListView l => Items(l.ItemsSource, l.IsGroupingEnabled).Select(i => Realize(l, i, () => Template(l.ItemTemplate, i, l)?.CreateContent() as Cell ?? new TextCell { Text = i?.ToString() })),
                ItemsView c => Items(c.ItemsSource, false).Select(i => Realize(c, i, () => Template(c.ItemTemplate, i, c)?.CreateContent() as View ?? new Label { Text = i?.ToString() })),
                TableView t => t.Root.SelectMany(s => s),
                ViewCell c => new[] { c.View },
                _ => ((IElementController)e).LogicalChildren
            };
            foreach (var c in children.ToList())
                foreach (var d in Walk(c)) yield return d;
        }

        /// <summary>Laid out beside its parent, as the pages of a pager are.</summary>
        static bool OffScreen(VisualElement v) => v.Width > 0 && v.Parent is VisualElement p && p.Width > 0 && (v.X >= p.Width || v.X + v.Width <= 0);

        static IEnumerable<object> Items(IEnumerable source, bool grouped) =>
            source == null ? Enumerable.Empty<object>() : grouped ? source.Cast<IEnumerable>().SelectMany(g => g.Cast<object>()) : source.Cast<object>();

        static DataTemplate Template(DataTemplate t, object item, BindableObject container) => t is DataTemplateSelector s ? s.SelectTemplate(item, container) : t;

        static Element Realize(Element owner, object item, Func<object> create)
        {
            var cache = realized.GetOrCreateValue(owner);
            if (!cache.TryGetValue(item, out var e))
            {
                e = (Element)create();
                e.BindingContext = item;
                e.Parent = owner;
                cache[item] = e;
            }
            return e;
        }

        /// <summary>The toolbar items of the pages around the current one, then the current page's elements.</summary>
        static IEnumerable<Element> Shown() => Path().SkipLast(1).SelectMany(p => p.ToolbarItems.Cast<Element>().Concat((p as TabbedPage)?.Children ?? Enumerable.Empty<Page>())).Concat(Walk(CurrentPage).Skip(1));

        static Element Find(string what)
        {
            var all = Shown().Where(e => e is not Layout && (e is not Page || e.Parent is TabbedPage)).ToList();
            return all.FirstOrDefault(e => Is(e, what))
                ?? all.FirstOrDefault(e => string.Equals(TextOf(e)?.Trim(), what, StringComparison.OrdinalIgnoreCase))
                ?? all.FirstOrDefault(e => TextOf(e)?.Contains(what, StringComparison.OrdinalIgnoreCase) == true);
        }

        /// <summary>Taps the element: a button, switch or check box itself, else the nearest tap gesture, cell or list row above it.</summary>
        static void Tap(Element e)
        {
            for (var x = e; x != null; x = x.Parent)
                if (x is VisualElement v && !v.IsEnabled) throw new ArgumentException("disabled: " + (TextOf(e) ?? e.StyleId));
            switch (e)
            {
                case Button b: b.SendClicked(); return;
                case MenuItem m: ((IMenuItemController)m).Activate(); return;
                case Switch s: s.IsToggled = !s.IsToggled; return;
                case CheckBox c: c.IsChecked = !c.IsChecked; return;
                case Page p when p.Parent is TabbedPage t: t.CurrentPage = p; return;
            }
            for (var x = e; x != null; x = x.Parent)
            {
                if (x is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer t) { t.SendTapped(v); return; }
                if (x is Cell cell)
                {
                    if (cell.Parent is ListView l) TapRow(l, cell.BindingContext, cell);
                    else typeof(Cell).GetMethod("OnTapped", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cell, null);
                    return;
                }
                if (x.Parent is ItemsView iv && iv is SelectableItemsView sv) { sv.SelectedItem = x.BindingContext; return; }
            }
            throw new ArgumentException("not tappable: " + TextOf(e));
        }

        static void TapRow(ListView l, object item, Cell cell)
        {
            if (!l.IsGroupingEnabled) { l.NotifyRowTapped(Items(l.ItemsSource, false).ToList().IndexOf(item), cell); return; }
            int g = 0;
            foreach (IEnumerable group in l.ItemsSource)
            {
                int i = group.Cast<object>().ToList().IndexOf(item);
                if (i >= 0) { l.NotifyRowTapped(g, i, cell); return; }
                g++;
            }
        }

        static void Pick(string what)
        {
            var parts = what.Split('=', 2);
            foreach (var p in Shown().OfType<Picker>())
            {
                int i = parts.Length == 2 && Is(p, parts[0]) ? p.Items.IndexOf(parts[1]) : p.Items.IndexOf(what);
                if (i >= 0) { p.SelectedIndex = i; return; }
            }
            var row = Shown().OfType<Cell>().FirstOrDefault(c => c.Parent is ListView && TextOf(c).Contains(what, StringComparison.OrdinalIgnoreCase));
            Tap(row ?? throw new ArgumentException("nothing to pick: " + what));
        }

        /// <summary>The current page as text: title, then each shown element on a line, then the open dialogs.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            var page = CurrentPage;
            sb.AppendLine($"=== {page?.GetType().Name} \"{page?.Title}\"");
            foreach (var e in Shown())
            {
                string name = string.IsNullOrEmpty(e.StyleId) ? "" : " " + e.StyleId, line = e switch
                {
                    ToolbarItem m => $"[tool{name}] {m.Text}",
                    Page p when p.Parent is TabbedPage t => $"[tab] {p.Title}{(t.CurrentPage == p ? " *" : "")}",
                    Button b => $"[button{name}] {b.Text}",
                    Entry en => $"[entry{name}] {(en.IsPassword && !string.IsNullOrEmpty(en.Text) ? "***" : en.Text)} ({en.Placeholder})",
                    Editor ed => $"[editor{name}] {ed.Text}",
                    Switch s => $"[switch{name}] {(s.IsToggled ? "on" : "off")}",
                    CheckBox c => $"[check{name}] {(c.IsChecked ? "x" : " ")}",
                    ZXing.Net.Mobile.Forms.ZXingBarcodeImageView q => $"[qr{name}] {q.BarcodeFormat} {q.Matrix?.Width}x{q.Matrix?.Height}",
                    Image i when i.Source is FileImageSource f => $"[image{name}] {f.File}",
                    Picker p => $"[picker{name}] {p.SelectedItem ?? p.Title} ({string.Join(" | ", p.Items)})",
                    Cell c when c.Parent is ListView => $"- {TextOf(c)}",
                    TextCell c => $"[cell{name}] {c.Text} {c.Detail}",
                    Label l when !InRow(l) => TextOf(l),
                    _ => null
                };
                if (!string.IsNullOrWhiteSpace(line)) sb.AppendLine(e is VisualElement { IsEnabled: false } ? line + " (disabled)" : line);
            }
            lock (UserDialogs.Open) foreach (var d in UserDialogs.Open) sb.AppendLine(d.ToString());
            return sb.ToString().TrimEnd();
        }
    }
}
