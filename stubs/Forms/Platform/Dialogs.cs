// stand-in for the Xamarin.Forms platform: alerts, action sheets and prompts, answered by the driver
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsStandIn
{
    /// <summary>One open dialog: its texts, buttons, the prompt's text (null if none) and how it is answered.</summary>
    public class Dialog
    {
        public string Title, Message, Input;
        public List<string> Buttons = new List<string>();
        /// <summary>Answer given by back (Android dismiss).</summary>
        public string CancelButton;
        /// <summary>Called with the button pressed and the prompt's text.</summary>
        public Action<string, string> Answer;
        /// <summary>True once closed by its owner (e.g. a progress dialog disposed).</summary>
        public virtual bool Closed => false;
        /// <summary>False for a progress dialog: it waits for work, not for the user.</summary>
        public virtual bool Waits => true;

        public override string ToString() =>
            "dialog: " + string.Join(" / ", new[] { Title, Message }.Where(s => !string.IsNullOrEmpty(s)))
            + (Input != null ? " <input \"" + Input + "\">" : "") + " " + string.Join(" ", Buttons.Select(b => "[" + b + "]"));
    }

    /// <summary>The open dialogs, newest last. Page.DisplayAlert/ActionSheet/Prompt land here, and so may plug-in dialogs.</summary>
    public static class Dialogs
    {
        static readonly List<Dialog> _open = new List<Dialog>();
        static readonly List<string> _notes = new List<string>();
        static readonly object Key = new object();

        public static Dialog Top { get { lock (_open) { _open.RemoveAll(d => d.Closed); return _open.LastOrDefault(); } } }
        public static bool AnyOpen => Top != null;
        public static bool AnyWaiting { get { lock (_open) return _open.Any(d => !d.Closed && d.Waits); } }

        /// <summary>A short message (toast, snackbar, progress text): printed once by the next print.</summary>
        public static void Note(string text)
        {
            lock (_notes) _notes.Add(text);
        }

        public static List<string> TakeNotes()
        {
            lock (_notes) { var n = _notes.ToList(); _notes.Clear(); return n; }
        }

        public static void Open(Dialog d)
        {
            lock (_open) _open.Add(d);
        }

        /// <summary>Presses a button of the top dialog (by text, else by 1-based number); a prompt takes <paramref name="input"/>.</summary>
        public static bool Answer(string button, string input = null)
        {
            var d = Top;
            if (d == null) return false;
            var pressed = d.Buttons.FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase))
                ?? d.Buttons.FirstOrDefault(b => b.StartsWith(button ?? "", StringComparison.OrdinalIgnoreCase));
            if (pressed == null && int.TryParse(button, out int n) && n >= 1 && n <= d.Buttons.Count) pressed = d.Buttons[n - 1];
            if (pressed == null) return false;
            Close(d, pressed, input ?? d.Input);
            return true;
        }

        /// <summary>Dismisses the top dialog as the back key does.</summary>
        public static bool Dismiss()
        {
            var d = Top;
            if (d == null) return false;
            Close(d, d.CancelButton, d.Input);
            return true;
        }

        static void Close(Dialog d, string pressed, string input)
        {
            lock (_open) _open.Remove(d);
            d.Answer(pressed, input);
        }

        /// <summary>Drops all dialogs and notes and answers the platform's alerts again (after MessagingCenter was cleared).</summary>
        internal static void Reset()
        {
            lock (_open) _open.Clear();
            TakeNotes();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(Key, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Key, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(Key, Page.PromptSignalName);
            Attach();
        }

        static void Attach()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(Key, Page.AlertSignalName, (p, a) =>
                Open(new Dialog { Title = a.Title, Message = a.Message, Buttons = new[] { a.Accept, a.Cancel }.Where(x => x != null).ToList(),
                    CancelButton = a.Cancel, Answer = (pressed, _) => a.SetResult(pressed != null && pressed == a.Accept) }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Key, Page.ActionSheetSignalName, (p, a) =>
                Open(new Dialog { Title = a.Title, Buttons = new[] { a.Destruction }.Concat(a.Buttons ?? new string[0]).Concat(new[] { a.Cancel }).Where(x => x != null).ToList(),
                    CancelButton = a.Cancel, Answer = (pressed, _) => a.SetResult(pressed) }));
            MessagingCenter.Subscribe<Page, PromptArguments>(Key, Page.PromptSignalName, (p, a) =>
                Open(new Dialog { Title = a.Title, Message = a.Message, Input = a.InitialValue ?? "", Buttons = { a.Accept, a.Cancel }, CancelButton = a.Cancel,
                    Answer = (pressed, input) => a.SetResult(pressed == a.Accept ? input : null) }));
        }
    }
}
