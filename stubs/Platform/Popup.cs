// Stand-in for Rg.Plugins.Popup (NuGet does not serve it here): keeps the popup stack; the screen shows its top over everything.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    /// <summary>
    /// The animate argument is ignored in this stub, while Rg.Plugins.Popup plays the page's push
    /// and pop animation when it is true.
    /// </summary>
    public static class Popup
    {
        /// <summary>On a device this hooks the popup layer into the activity; here the screen is that layer.</summary>
        public static void Init(Android.Content.Context context)
        {
        }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new Stack();

        public static Task PushAsync(PopupPage page, bool animate = true) => Instance.PushAsync(page, animate);

        internal class Stack : IPopupNavigation
        {
            internal readonly List<PopupPage> Pages = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => Pages;

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                Pages.Add(page);
                Xamarin.Forms.Platform.Android.AndroidPlatform.Show(page);
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                if (Pages.Count == 0)
                {
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                }
                var page = Pages[Pages.Count - 1];
                Pages.RemoveAt(Pages.Count - 1);
                page.SendDisappearing();
                return Task.CompletedTask;
            }
        }
    }
}
