// stand-in for the Xamarin.Forms platform: the touch screen, driven by typed commands, and the screen printed as text
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsStandIn
{
    /// <summary>Starts an Application headless and drives it: tap, type, pick, toggle, dialog, back, up, menu, sleep, resume, print.</summary>
    public class FormsDriver
    {
        /// <summary>Hook for views a platform keeps off the screen (e.g. pages beside a pager's current one).</summary>
        public static Func<Element, bool> OffScreen;
        public static int MaxItems = 200;

        public Application App { get; private set; }
        readonly List<Page> _shown = new List<Page>();
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        int _uris;

        class Node
        {
            public Element El;
            public Node Up;
            public List<Node> Kids = new List<Node>();
            public Element List;
            public int Index = -1, Group, InGroup;
            public object Item;
            public string Text;
        }

        /// <summary>Sets up the platform, makes the Application on the UI loop and starts it. A previous app's
        /// messages, dialogs and queued work are dropped first (subscribe the app's platform handlers in <paramref name="create"/>).</summary>
        public static FormsDriver Start(Func<Application> create, string platform = null, string dataFolder = null)
        {
            FormsPlatform.Init(platform, dataFolder);
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Dialogs.Reset();
            UiLoop.Instance.Reset();
            var d = new FormsDriver();
            d.Run(() => { d.App = create(); d.App.SendStart(); });
            return d;
        }

        /// <summary>Runs an action on the UI loop, then the loop until idle, and the pages' appearing/disappearing.</summary>
        public void Run(Action action)
        {
            var loop = UiLoop.Instance;
            loop.Run(action, () => Dialogs.AnyWaiting);
            bool changed = true;
            for (int i = 0; i < 10 && changed; i++)
                loop.Run(() => changed = UpdateShown(), () => Dialogs.AnyWaiting);
        }

        /// <summary>Reads commands (one a line) and prints the page after each, until "quit" or the end.</summary>
        public void RunConsole(TextReader input, TextWriter output)
        {
            output.WriteLine(Print());
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
                if (line.Trim().Length > 0) { output.WriteLine("> " + line); output.WriteLine(Execute(line)); output.Flush(); }
        }

        /// <summary>Runs one typed command; gives its outcome and the page printed after it.</summary>
        public string Execute(string line)
        {
            line = line.Trim();
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            string result;
            try
            {
                switch (cmd)
                {
                    case "tap": result = Tap(rest); break;
                    case "type":
                        int s2 = rest.IndexOf(' ');
                        result = Type(s2 < 0 ? rest : rest.Substring(0, s2), s2 < 0 ? "" : rest.Substring(s2 + 1)); break;
                    case "pick":
                        var parts = rest.Split(' ');
                        result = Pick(int.Parse(parts.Last()), parts.Length > 1 ? string.Join(" ", parts.Take(parts.Length - 1)) : null); break;
                    case "toggle": result = Toggle(rest); break;
                    case "dialog":
                        int eq = rest.IndexOf(" = ");
                        result = Answer(eq < 0 ? rest : rest.Substring(0, eq), eq < 0 ? null : rest.Substring(eq + 3)); break;
                    case "back": result = Back(); break;
                    case "up": result = Up(); break;
                    case "menu": result = Menu(); break;
                    case "sleep": Run(() => App.SendSleep()); result = "sleeping"; break;
                    case "resume": Run(() => App.SendResume()); result = "resumed"; break;
                    case "print": Run(null); result = null; break;
                    default: result = "commands: tap <text|name>, type <name> <text>, pick [<name>] <n>, toggle <name>, dialog <button>[ = <text>], back, up, menu, sleep, resume, print, quit"; break;
                }
            }
            catch (Exception e) { result = "failed: " + e.Message; }
            return (result == null ? "" : result + "\n") + Print();
        }

        public string Tap(string key)
        {
            var n = Find(key);
            string done = null;
            Run(() => done = TapNode(n));
            return done ?? throw new InvalidOperationException("not tappable: " + key);
        }

        /// <summary>Types into the named input, or into the one Entry a named view holds.</summary>
        public string Type(string name, string text)
        {
            var n = Find(name);
            var entries = Flatten(n).Where(x => x.El is Entry).Take(2).ToList();
            if (entries.Count == 1) n = entries[0];
            Run(() =>
            {
                switch (n.El)
                {
                    case Entry e: e.Text = text; e.SendCompleted(); break;
                    case Editor e: e.Text = text; e.SendCompleted(); break;
                    case SearchBar e: e.Text = text; e.OnSearchButtonPressed(); break;
                    case EntryCell e: e.Text = text; break;
                    default: throw new InvalidOperationException("no text input: " + name);
                }
            });
            return "typed into " + name;
        }

        /// <summary>Picks item n (1-based) of the named, else the first, list or picker of the page.</summary>
        public string Pick(int n, string name = null)
        {
            Touch();
            var list = name != null ? Find(name) : Nodes().FirstOrDefault(x => x.El is ListView || x.El is ItemsView || x.El is Picker)
                ?? throw new InvalidOperationException("no list on the page");
            string done = null;
            if (list.El is Picker p)
            {
                Run(() => p.SelectedIndex = n - 1);
                return "picked " + p.SelectedItem;
            }
            var item = Nodes().FirstOrDefault(x => x.List == list.El && x.Index == n - 1) ?? throw new InvalidOperationException("no item " + n);
            Run(() =>
            {
                if (list.El is SelectableItemsView sv && sv.SelectionMode != SelectionMode.None) { sv.SelectedItem = item.Item; done = "selected"; }
                else if (list.El is CarouselView cv) { cv.Position = n - 1; done = "shown"; }
                else done = TapNode(item);
            });
            return done ?? "item " + n + " is not tappable";
        }

        public string Toggle(string name)
        {
            var n = Find(name);
            Run(() =>
            {
                switch (n.El)
                {
                    case Switch s: s.IsToggled = !s.IsToggled; break;
                    case CheckBox c: c.IsChecked = !c.IsChecked; break;
                    case SwitchCell c: c.On = !c.On; break;
                    default: throw new InvalidOperationException("not a switch: " + name);
                }
            });
            return "toggled " + name;
        }

        /// <summary>Presses a button of the open dialog; a prompt takes <paramref name="input"/>.</summary>
        public string Answer(string button, string input = null)
        {
            bool ok = false;
            Run(() => ok = Dialogs.Answer(button, input));
            return ok ? "pressed " + button : throw new InvalidOperationException(Dialogs.AnyOpen ? "no dialog button: " + button : "no dialog is open");
        }

        /// <summary>The back key: closes the open dialog, else the top page handles it, else the top modal page is popped.</summary>
        public string Back()
        {
            string done = "back";
            Run(() =>
            {
                if (Dialogs.Dismiss()) return;
                if (Chain().OfType<FlyoutPage>().LastOrDefault(f => f.IsPresented) is FlyoutPage open) { open.IsPresented = false; return; }
                var top = Root();
                if (top.SendBackButtonPressed()) return;
                if (App.NavigationProxy.ModalStack.Count > 0) App.NavigationProxy.PopModalAsync();
                else done = "back: the app would close";
            });
            return done;
        }

        /// <summary>The navigation bar's back arrow: pops the top page of the NavigationPage the current page sits in.</summary>
        public string Up()
        {
            Touch();
            var page = CurrentPage;
            if (!(page?.Parent is NavigationPage np) || np.Navigation.NavigationStack.Count < 2
                || !NavigationPage.GetHasNavigationBar(page) || !NavigationPage.GetHasBackButton(page))
                throw new InvalidOperationException("no back arrow");
            Run(() => np.PopAsync());
            return "up";
        }

        /// <summary>Opens or closes the flyout (master) of the shown FlyoutPage.</summary>
        public string Menu()
        {
            var f = Chain().OfType<FlyoutPage>().LastOrDefault() ?? throw new InvalidOperationException("no flyout");
            Run(() => f.IsPresented = !f.IsPresented);
            return f.IsPresented ? "menu open" : "menu closed";
        }

        /// <summary>The innermost page shown (the detail's page for a flyout page).</summary>
        public Page CurrentPage => Leaves().LastOrDefault(p => FlyoutOf(p) == null);

        public string Print()
        {
            var sb = new StringBuilder();
            var chain = Chain();
            int modal = App.NavigationProxy.ModalStack.Count;
            foreach (var p in chain)
            {
                if (p is NavigationPage np && np.Navigation.NavigationStack.Count > 1) sb.AppendLine("(navigation depth " + np.Navigation.NavigationStack.Count + ")");
                if (p is TabbedPage tp) sb.AppendLine("tabs: " + string.Join(" ", tp.Children.Select(c => c == tp.CurrentPage ? "*" + c.Title + "*" : "[" + c.Title + "]")));
                if (p is FlyoutPage fp) sb.AppendLine("flyout " + fp.Flyout?.GetType().Name + (fp.IsPresented ? " open" : " closed (menu)"));
            }
            foreach (var leaf in Leaves())
            {
                sb.AppendLine("== " + leaf.GetType().Name + (string.IsNullOrEmpty(leaf.Title) ? "" : " \"" + leaf.Title + "\"") + (modal > 0 ? " (modal " + modal + ")" : ""));
                var items = leaf.ToolbarItems.Concat(chain.Where(c => c != leaf).SelectMany(c => c.ToolbarItems)).Select(t => "[" + (string.IsNullOrEmpty(t.Text) ? t.StyleId : t.Text) + "]").ToList();
                if (items.Count > 0) sb.AppendLine("toolbar: " + string.Join(" ", items));
                Write(sb, Walk(leaf, null), 1);
            }
            foreach (var note in Dialogs.TakeNotes()) sb.AppendLine("note: " + note);
            lock (FormsPlatform.OpenedUris)
                for (; _uris < FormsPlatform.OpenedUris.Count; _uris++) sb.AppendLine("opened: " + FormsPlatform.OpenedUris[_uris]);
            lock (UiLoop.Instance.Errors)
            {
                foreach (var e in UiLoop.Instance.Errors) sb.AppendLine("error: " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message);
                UiLoop.Instance.Errors.Clear();
            }
            var d = Dialogs.Top;
            if (d != null) sb.AppendLine(d.ToString());
            return sb.ToString().TrimEnd();
        }

        void Write(StringBuilder sb, Node n, int depth)
        {
            if (n.Index >= 0)
            {
                var texts = Flatten(n).Select(Describe).Where(t => !string.IsNullOrEmpty(t));
                sb.Append(' ', depth * 2).Append(n.Index + 1).Append(". ").AppendLine(string.Join(" | ", texts));
                return;
            }
            var s = Describe(n);
            if (!string.IsNullOrEmpty(s)) sb.Append(' ', depth * 2).AppendLine(s);
            foreach (var k in n.Kids) Write(sb, k, n.El is ListView || n.El is ItemsView || n.El is TableView ? depth + 1 : depth);
        }

        static string Describe(Node n)
        {
            if (n.Text != null) return n.Text;
            string name = string.IsNullOrEmpty(n.El.StyleId) ? "" : n.El.StyleId + ": ";
            switch (n.El)
            {
                case Label l: return l.Text ?? l.FormattedText?.ToString();
                case Button b: return "[" + (string.IsNullOrEmpty(b.Text) ? b.StyleId : b.Text) + "]" + (b.IsEnabled ? "" : " (disabled)");
                case ImageButton b: return "[" + name.TrimEnd(' ', ':') + "]";
                case Entry e: return name + (e.IsPassword && !string.IsNullOrEmpty(e.Text) ? "***" : Quote(e.Text, e.Placeholder));
                case Editor e: return name + Quote(e.Text, e.Placeholder);
                case SearchBar e: return name + Quote(e.Text, e.Placeholder);
                case Switch s: return name + (s.IsToggled ? "on" : "off");
                case CheckBox c: return (c.IsChecked ? "[x]" : "[ ]") + (InItem(n) ? "" : " " + n.El.StyleId);
                case Picker p: return name + (p.SelectedItem?.ToString() ?? "(" + p.Title + ")") + " (" + p.Items.Count + " choices)";
                case DatePicker dp: return name + dp.Date.ToShortDateString();
                case Slider s: return name + s.Value;
                case Stepper s: return name + s.Value;
                case ProgressBar p: return "progress " + Math.Round(p.Progress * 100) + "%";
                case ActivityIndicator a: return a.IsRunning ? "(busy)" : null;
                case WebView w: return "web: " + (w.Source is UrlWebViewSource u ? u.Url : w.Source is HtmlWebViewSource h ? Shorten(h.Html) : "");
                case Image im when !string.IsNullOrEmpty(im.StyleId) && n.Up?.Kids.Any(k => k.El is Label) != true: return "[" + im.StyleId + "]";
                case ListView _: case ItemsView _: case TableView _: return string.IsNullOrEmpty(n.El.StyleId) ? null : n.El.StyleId + ":";
                case View v when v.GestureRecognizers.Count > 0 && !n.Kids.SelectMany(Flatten).Any(k => Describe(k) != null): return Tile(v);
                case TextCell c: return c.Text + (string.IsNullOrEmpty(c.Detail) ? "" : " — " + c.Detail);
                case SwitchCell c: return c.Text + ": " + (c.On ? "on" : "off");
                case EntryCell c: return c.Label + ": " + Quote(c.Text, c.Placeholder);
                default: return null;
            }
        }

        /// <summary>A tappable view without text (e.g. an image tile): its name, else its item's Name, marked when the item is Selected.</summary>
        static string Tile(View v)
        {
            object Prop(string p) => v.BindingContext?.GetType().GetProperty(p)?.GetValue(v.BindingContext);
            var label = Prop("Name") as string ?? Prop("Bezeichnung") as string ?? (string.IsNullOrEmpty(v.StyleId) ? null : v.StyleId);
            if (label == null) return null;
            return (Prop("Selected") is true || Prop("IsSelected") is true ? "[x " : "[") + label + "]";
        }

        static bool InItem(Node n) => n != null && (n.Index >= 0 || InItem(n.Up));

        static string Quote(string text, string placeholder) => string.IsNullOrEmpty(text) ? (string.IsNullOrEmpty(placeholder) ? "\"\"" : "(" + placeholder + ")") : "\"" + text + "\"";
        static string Shorten(string html) => html == null ? "" : System.Text.RegularExpressions.Regex.Replace(html, "<[^>]*>|\\s+", " ").Trim() is var t && t.Length > 300 ? t.Substring(0, 300) + "…" : t;

        static IEnumerable<Node> Flatten(Node n) => new[] { n }.Concat(n.Kids.SelectMany(Flatten));

        Page Root()
        {
            var modal = App.NavigationProxy.ModalStack;
            return modal.Count > 0 ? modal[modal.Count - 1] : App.MainPage;
        }

        /// <summary>The pages shown: the top modal page or the main page, then the current pages inside it.</summary>
        List<Page> Chain()
        {
            var list = new List<Page>();
            void Add(Page p)
            {
                if (p == null) return;
                list.Add(p);
                switch (p)
                {
                    case NavigationPage n: Add(n.CurrentPage); break;
                    case FlyoutPage f: Add(f.Flyout); Add(f.Detail); break;
                    case TabbedPage t: Add(t.CurrentPage); break;
                    case CarouselPage c: Add(c.CurrentPage); break;
                }
            }
            Add(Root());
            return list;
        }

        IEnumerable<Page> Leaves() => Chain().Where(p => !(p is IPageContainer<Page>) && !(p is FlyoutPage) && !(FlyoutOf(p) is FlyoutPage f && !f.IsPresented));

        static FlyoutPage FlyoutOf(Page p)
        {
            for (Element e = p; e?.Parent != null; e = e.Parent)
                if (e.Parent is FlyoutPage f && f.Flyout == e) return f;
            return null;
        }

        bool UpdateShown()
        {
            var now = Chain();
            var gone = _shown.Where(p => !now.Contains(p)).Reverse().ToList();
            var added = now.Where(p => !_shown.Contains(p)).ToList();
            _shown.Clear();
            _shown.AddRange(now);
            foreach (var p in gone) p.SendDisappearing();
            foreach (var p in added)
            {
                // a renderer pops with an animation: the pop ends on a later turn of the loop, as on a device
                if (p is NavigationPage np && !p.IsPlatformEnabled) ((INavigationPageController)np).PopRequested += (s, e) => e.Task = Animated();
                p.IsPlatformEnabled = true;
                p.SendAppearing();
            }
            return gone.Count + added.Count > 0;
        }

        static async System.Threading.Tasks.Task<bool> Animated()
        {
            await System.Threading.Tasks.Task.Yield();
            return true;
        }

        IEnumerable<Node> Nodes()
        {
            var tabs = Chain().OfType<TabbedPage>().SelectMany(t => t.Children.Select(c => new Node { El = c, Text = "tab " + c.Title }));
            var chain = Chain();
            var bar = chain.SelectMany(p => p.ToolbarItems).Select(t => new Node { El = t, Text = string.IsNullOrEmpty(t.Text) ? t.StyleId : t.Text });
            return Leaves().SelectMany(p => Flatten(Walk(p, null))).Concat(bar).Concat(tabs).ToList();
        }

        /// <summary>Finds an element by x:Name, else by its exact text, else by the text it starts with, else contains.</summary>
        Node Find(string key)
        {
            Touch();
            var nodes = Nodes().ToList();
            var named = new HashSet<object>();
            foreach (var n in nodes)
                if (NameScope.GetNameScope(n.El) is INameScope ns && ns.FindByName(key) is object o) named.Add(o);
            var hit = nodes.FirstOrDefault(n => n.El.StyleId == key || named.Contains(n.El));
            if (hit == null)
            {
                var texts = nodes.Select(n => (n, t: Own(n)?.Trim())).Where(x => !string.IsNullOrEmpty(x.t)).ToList();
                hit = texts.FirstOrDefault(x => string.Equals(x.t, key, StringComparison.OrdinalIgnoreCase)).n
                    ?? texts.FirstOrDefault(x => x.t.StartsWith(key, StringComparison.OrdinalIgnoreCase)).n
                    ?? texts.FirstOrDefault(x => x.t.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0).n;
            }
            return hit ?? throw new InvalidOperationException("not found: " + key);
        }

        /// <summary>An open dialog is modal: the page takes no touch until it is answered.</summary>
        static void Touch()
        {
            if (Dialogs.AnyOpen) throw new InvalidOperationException("answer the open dialog first");
        }

        static string Own(Node n) => n.Text?.StartsWith("tab ") == true ? ((Page)n.El).Title : Describe(n)?.Trim('[', ']');

        string TapNode(Node n)
        {
            switch (n.El)
            {
                case MenuItem mi: ((IMenuItemController)mi).Activate(); return "activated " + mi.Text;
                case Page p when p.Parent is TabbedPage tp: tp.CurrentPage = p; return "tab " + p.Title;
            }
            for (; n != null; n = n.Up)
            {
                if (n.El is VisualElement ve && !ve.IsEnabled) return n.El.GetType().Name + " is disabled";
                switch (n.El)
                {
                    case Button b: b.SendPressed(); b.SendReleased(); b.SendClicked(); return "clicked " + b.Text;
                    case ImageButton b: b.SendPressed(); b.SendReleased(); b.SendClicked(); return "clicked " + b.StyleId;
                    case View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer g:
                        g.SendTapped(v); return "tapped " + v.GetType().Name;
                    case CheckBox c: c.IsChecked = !c.IsChecked; return "checked " + c.IsChecked;
                    case Switch s: s.IsToggled = !s.IsToggled; return "switched " + s.IsToggled;
                    case Cell c when n.List is ListView lv:
                        if (lv.IsGroupingEnabled) lv.NotifyRowTapped(n.Group, n.InGroup, c); else lv.NotifyRowTapped(n.Index, c);
                        return "tapped row " + (n.Index + 1);
                    case Cell c:
                        typeof(Cell).GetMethod("OnTapped", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
                        return "tapped cell";
                }
                if (n.Item != null && n.List is SelectableItemsView sv && sv.SelectionMode != SelectionMode.None)
                {
                    sv.SelectedItem = n.Item;
                    return "selected item " + (n.Index + 1);
                }
            }
            return null;
        }

        Node Walk(Element e, Node up)
        {
            var node = new Node { El = e, Up = up };
            switch (e)
            {
                case ListView lv:
                    var til = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
                    int flat = 0;
                    if (!lv.IsGroupingEnabled)
                        for (int i = 0; i < til.Count && i < MaxItems; i++) Cell(node, til[i], lv, flat++, 0, i);
                    else
                        for (int g = 0; g < til.Count; g++)
                        {
                            var group = til.GetGroup(g);
                            if (group.HeaderContent is Cell h) Add(node, Walk(h, node));
                            for (int i = 0; i < group.Count && flat < MaxItems; i++) Cell(node, group[i], lv, flat++, g, i);
                        }
                    break;
                case TableView tv:
                    foreach (var section in tv.Root)
                    {
                        if (!string.IsNullOrEmpty(section.Title)) node.Kids.Add(new Node { El = tv, Up = node, Text = "— " + section.Title });
                        int i = 0;
                        foreach (var c in section) Cell(node, c, tv, i++, 0, 0);
                    }
                    break;
                case ItemsView iv:
                    var items = Items(iv);
                    var views = _itemViews.GetOrCreateValue(iv);
                    foreach (var gone in views.Keys.Where(k => !items.Contains(k)).ToList()) { iv.RemoveLogicalChild(views[gone]); views.Remove(gone); }
                    for (int i = 0; i < items.Count && i < MaxItems; i++)
                    {
                        if (!views.TryGetValue(items[i], out var v)) views[items[i]] = v = ItemView(iv, items[i]);
                        var k = Add(node, Walk(v, node));
                        if (k != null) { k.List = iv; k.Index = i; k.Item = items[i]; }
                    }
                    if (items.Count == 0 && iv.EmptyView is string empty) node.Kids.Add(new Node { El = iv, Up = node, Text = empty });
                    break;
                case ViewCell vc:
                    if (vc.View != null) Add(node, Walk(vc.View, node));
                    break;
                default:
                    foreach (var c in ((IElementController)e).LogicalChildren) Add(node, Walk(c, node));
                    break;
            }
            return node;
        }

        static Node Add(Node parent, Node kid)
        {
            if (kid.El is VisualElement ve && !ve.IsVisible || OffScreen?.Invoke(kid.El) == true) return null;
            parent.Kids.Add(kid);
            return kid;
        }

        void Cell(Node list, Cell c, Element owner, int index, int group, int inGroup)
        {
            var k = Add(list, Walk(c, list));
            if (k == null) return;
            k.List = owner; k.Index = index; k.Group = group; k.InGroup = inGroup;
            k.Item = c.BindingContext;
        }

        static List<object> Items(ItemsView iv)
        {
            var src = iv.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>();
            if (iv is GroupableItemsView g && g.IsGrouped) src = src.SelectMany(x => x is IEnumerable e ? e.Cast<object>() : new[] { x });
            return src.ToList();
        }

        static View ItemView(ItemsView iv, object item)
        {
            var t = iv.ItemTemplate;
            if (t is DataTemplateSelector sel) t = sel.SelectTemplate(item, iv);
            var content = t?.CreateContent();
            var v = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
            v.BindingContext = item;
            iv.AddLogicalChild(v);
            return v;
        }
    }
}
