// Stand-in for Acr.UserDialogs: dialogs are printed as text and answered later by the driver (UserDialogs.Answer).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public class AlertConfig { public string Title, Message, OkText = "OK"; public Action OnAction; }
    public class ConfirmConfig
    {
        public string Title, Message, OkText = "OK", CancelText = "Cancel";
        public ConfirmConfig SetTitle(string t) { Title = t; return this; }
        public ConfirmConfig SetMessage(string m) { Message = m; return this; }
        public ConfirmConfig SetOkText(string t) { OkText = t; return this; }
        public ConfirmConfig SetCancelText(string t) { CancelText = t; return this; }
    }
    public class ActionSheetConfig
    {
        public string Title;
        public List<(string Text, Action Action)> Options = new List<(string, Action)>();
        public ActionSheetConfig SetTitle(string t) { Title = t; return this; }
        public ActionSheetConfig Add(string text, Action action = null, string icon = null) { Options.Add((text, action)); return this; }
    }
    public class PromptConfig { public string Title, Message, Text, OkText = "OK", CancelText = "Cancel", Placeholder; public bool IsCancellable; }
    public class PromptResult { public string Text; }
    public class ProgressDialogConfig { public string Title; public bool IsDeterministic; public Action OnCancel; }
    public interface IProgressDialog : IDisposable { string Title { get; set; } int PercentComplete { get; set; } }

    /// <summary>An open dialog: the driver answers it with one of its Buttons (or, for a prompt, any text).</summary>
    public class Dialog : IProgressDialog
    {
        public string Kind, Message; public string[] Buttons;
        internal TaskCompletionSource<string> Done = new TaskCompletionSource<string>();
        public string Title { get; set; }
        public int PercentComplete { get; set; }
        public Task<string> Result => Done.Task;
        public void Dispose() { UserDialogs.Open.Remove(this); Done.TrySetResult(null); }
        public override string ToString() => $"[{Kind}] {Title}{(string.IsNullOrEmpty(Message) ? "" : ": " + Message)} {(Buttons.Length > 0 ? "[" + string.Join(" | ", Buttons) + "]" : PercentComplete + "%")}";
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();
        public static readonly List<Dialog> Open = new List<Dialog>();
        /// <summary>Called with every text the dialogs show; the driver may replace it.</summary>
        public static Action<string> Print = Console.WriteLine;

        /// <summary>Answers the oldest open dialog (or the given one) with a button text or prompt input.</summary>
        public static bool Answer(string answer, Dialog d = null)
        {
            lock (Open) { d = d ?? (Open.Count > 0 ? Open[0] : null); if (d == null) return false; Open.Remove(d); }
            return d.Done.TrySetResult(answer);
        }

        // a dialog's actions run on the thread that showed it (the UI thread), as on the device
        static TaskScheduler Ui => System.Threading.SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default;

        static Dialog Show(string kind, string title, string message, params string[] buttons)
        {
            var d = new Dialog { Kind = kind, Title = title, Message = message, Buttons = buttons };
            lock (Open) Open.Add(d);
            Print(d.ToString());
            return d;
        }

        public IDisposable Alert(string message, string title = null, string okText = null) =>
            Alert(new AlertConfig { Message = message, Title = title, OkText = okText ?? "OK" });
        public IDisposable Alert(AlertConfig c)
        {
            var d = Show("alert", c.Title, c.Message, c.OkText ?? "OK");
            d.Result.ContinueWith(t => { if (t.Result != null) c.OnAction?.Invoke(); }, Ui);
            return d;
        }
        public Task AlertAsync(string message, string title = null, string okText = null, System.Threading.CancellationToken? token = null) =>
            AlertAsync(new AlertConfig { Message = message, Title = title, OkText = okText ?? "OK" });
        public async Task AlertAsync(AlertConfig c)
        {
            await Show("alert", c.Title, c.Message, c.OkText ?? "OK").Result;
            c.OnAction?.Invoke();
        }
        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null) =>
            ConfirmAsync(new ConfirmConfig { Message = message, Title = title, OkText = okText ?? "OK", CancelText = cancelText ?? "Cancel" });
        public async Task<bool> ConfirmAsync(ConfirmConfig c) => await Show("confirm", c.Title, c.Message, c.OkText, c.CancelText).Result == c.OkText;
        public IDisposable ActionSheet(ActionSheetConfig c)
        {
            var d = Show("actionsheet", c.Title, null, c.Options.ConvertAll(o => o.Text).ToArray());
            d.Result.ContinueWith(t => c.Options.Find(o => o.Text == t.Result).Action?.Invoke(), Ui);
            return d;
        }
        public async Task<PromptResult> PromptAsync(PromptConfig c)
        {
            var d = Show("prompt", c.Title, c.Message, c.OkText, c.CancelText);
            string r = await d.Result;
            bool ok = r != null && r != c.CancelText;
            return new PromptResult { Text = ok && r != c.OkText ? r : c.Text };
        }
        public IProgressDialog Progress(ProgressDialogConfig c)
        {
            var d = Show("progress", c.Title, null, "Cancel");
            d.Result.ContinueWith(t => { if (t.Result != null) c.OnCancel?.Invoke(); }, Ui);
            return d;
        }
        public void ShowLoading(string title = null) => Print("[loading] " + title);
        public void HideLoading() { }
        public IDisposable Loading(string title = null) { ShowLoading(title); return new Dialog { Buttons = new string[0] }; }
        public void ShowSuccess(string message, int timeoutMillis = 2000) => Print("[success] " + message);
    }
}
