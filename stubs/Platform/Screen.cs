// Stand-in for the device's screen, on the console: whenever what shows changes it prints the top page
// (popup, else modal page, else the navigation page's top) and any open alert or permission request, and it
// takes typed lines: a row's number, a button's text, a choice, back, offline, online.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Stubs
{
    public static class Screen
    {
        class Dialog
        {
            public string Text;
            public string[] Choices;
            public TaskCompletionSource<string> Answer = new TaskCompletionSource<string>();
        }

        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<string> notices = new List<string>();
        static Page shown;

        public static TextWriter Out { get; set; } = Console.Out;

        /// <summary>What the screen shows now.</summary>
        public static string Text { get; private set; } = "";

        /// <summary>What was shown beside the app, such as a file opened in another app, in order.</summary>
        public static IReadOnlyList<string> Notices => notices;

        internal static void Reset()
        {
            dialogs.Clear();
            notices.Clear();
            shown = null;
            Text = "";
        }

        internal static Task<string> Ask(string text, params string[] choices)
        {
            var dialog = new Dialog { Text = text, Choices = choices.Where(choice => choice != null).ToArray() };
            dialogs.Add(dialog);
            return dialog.Answer.Task;
        }

        internal static void Notify(string notice)
        {
            notices.Add(notice);
            Out.WriteLine("» " + notice);
        }

        /// <summary>Takes a typed line on the UI thread, as a touch on the screen would come.</summary>
        public static Task Type(string line) => Phone.Run(() => Handle(line.Trim()));

        static void Handle(string line)
        {
            if (line == "offline" || line == "online")
            {
                Connectivity.Set(line == "online" ? NetworkAccess.Internet : NetworkAccess.None);
            }
            else if (dialogs.Count > 0)
            {
                var choice = dialogs[0].Choices.FirstOrDefault(c => string.Equals(c, line, StringComparison.OrdinalIgnoreCase));
                if (choice == null)
                {
                    Out.WriteLine("Answer with one of: " + string.Join(", ", dialogs[0].Choices));
                    return;
                }
                var dialog = dialogs[0];
                dialogs.RemoveAt(0);
                dialog.Answer.SetResult(choice);
            }
            else if (line == "back")
            {
                Back();
            }
            else if (!Tap(Top(), line))
            {
                Out.WriteLine($"Nothing on the screen answers \"{line}\"");
            }
        }

        /// <summary>
        /// With no popup, no modal page and only the root page, back does nothing in this stub,
        /// while the Android back button would leave the app.
        /// </summary>
        static async void Back()
        {
            var main = Application.Current.MainPage;
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }
            else if (main.Navigation.ModalStack.Count > 0)
            {
                await main.Navigation.PopModalAsync();
            }
            else if (main.Navigation.NavigationStack.Count > 1)
            {
                await main.Navigation.PopAsync();
            }
        }

        static bool Tap(Element element, string line)
        {
            if (element is Button button && button.Text == line)
            {
                button.SendClicked();
                return true;
            }
            if (element is ListView list && int.TryParse(line, out var number))
            {
                var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                if (number >= 1 && number <= rows.Count)
                {
                    list.NotifyRowTapped(number - 1, rows[number - 1]);
                    return true;
                }
            }
            return ((IElementController)element).LogicalChildren.Any(child => Tap(child, line));
        }

        static Page Top()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            return popups.Count > 0 ? popups[popups.Count - 1] : Under();
        }

        static Page Under()
        {
            var main = Application.Current.MainPage;
            var modals = main.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : (main as NavigationPage)?.CurrentPage ?? main;
        }

        /// <summary>Shows the page under the popups when it has changed, then prints the screen if it changed.</summary>
        internal static void Refresh()
        {
            if (Application.Current?.MainPage == null)
            {
                return;
            }
            var under = Under();
            if (under != shown)
            {
                shown?.SendDisappearing();
                AndroidPlatform.Show(under);
                shown = under;
            }
            var text = new StringBuilder();
            var top = Top();
            text.AppendLine($"==== {top.Title} ====");
            Render(top, text);
            if (dialogs.Count > 0)
            {
                text.AppendLine($"** {dialogs[0].Text}  " + string.Join(" ", dialogs[0].Choices.Select(c => $"<{c}>")));
            }
            if (text.ToString() != Text)
            {
                Text = text.ToString();
                Out.Write(Text);
            }
        }

        static void Render(Element element, StringBuilder text)
        {
            switch (element)
            {
                case Label label:
                    text.AppendLine(label.Text);
                    break;
                case Button button:
                    text.AppendLine($"[{button.Text}]");
                    break;
                case ProgressBar bar:
                    text.AppendLine($"progress {bar.Progress:0.00}");
                    break;
                case ActivityIndicator indicator when indicator.IsRunning:
                    text.AppendLine("(working...)");
                    break;
                case ListView list:
                    var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (var i = 0; i < rows.Count; i++)
                    {
                        text.AppendLine($"{i + 1}. {(rows[i] as TextCell)?.Text}");
                    }
                    break;
                case View view when AndroidPlatform.NativeViewOf(view) is Android.Gms.Ads.AdView ad && ad.IsLoaded:
                    text.AppendLine($"ad: {ad.AdSize} banner {ad.AdUnitId}, {view.HeightRequest} dp high");
                    break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Render(child, text);
            }
        }
    }
}
