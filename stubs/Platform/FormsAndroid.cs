// Stand-in for the Xamarin.Forms Android platform (a renderer, not rebuilt): Forms.Init gives Forms its
// platform services and registers the loaded assemblies' renderers and dependencies; a shown page gets its
// registered renderers once and is platform-enabled; DisplayAlert is answered on the screen.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Stubs;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            Platform.Android.AndroidPlatform.Activity = activity;
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            MessagingCenter.Unsubscribe<Page, AlertArguments>(typeof(Forms), "Xamarin.SendAlert");
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Forms), "Xamarin.SendAlert", async (page, alert) =>
                alert.SetResult(await Screen.Ask($"{alert.Title}: {alert.Message}", alert.Accept, alert.Cancel) == alert.Accept));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    internal interface IRenderer
    {
        object NativeView { get; }
        void SetElement(VisualElement element);
    }

    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IRenderer
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }
        object IRenderer.NativeView => Control;

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected void SetNativeControl(TNativeView control) => Control = control;

        void IRenderer.SetElement(VisualElement element)
        {
            var old = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
        }
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application) => AndroidPlatform.Show(application.MainPage);
    }

    internal static class AndroidPlatform
    {
        static readonly ConditionalWeakTable<Element, IRenderer> renderers = new ConditionalWeakTable<Element, IRenderer>();

        internal static global::Android.Content.Context Activity;

        /// <summary>The native view that the element's renderer made, if it has one.</summary>
        internal static object NativeViewOf(Element element) => renderers.TryGetValue(element, out var renderer) ? renderer.NativeView : null;

        internal static void Show(Page page)
        {
            page.IsPlatformEnabled = true;
            Attach(page);
            page.SendAppearing();
        }

        static void Attach(Element element)
        {
            var type = Registrar.Registered.GetHandlerType(element.GetType());
            if (type != null && typeof(IRenderer).IsAssignableFrom(type) && !renderers.TryGetValue(element, out _))
            {
                var renderer = (IRenderer)Activator.CreateInstance(type, Activity);
                renderers.Add(element, renderer);
                renderer.SetElement((VisualElement)element);
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Attach(child);
            }
        }
    }

    internal class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    internal class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => Thread.CurrentThread != Phone.UiThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light here, where Android follows the system's dark theme setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Phone.Post(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Phone.Post(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }), null, interval, interval);
        }

        public System.Reflection.Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        /// <summary>
        /// Fixed answers here: every named size is 14 and every colour name gives Color.Default,
        /// where Android looks each one up.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// Every view measures as an empty size request here, where Android measures the native
        /// view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        public void OpenUriAction(Uri uri) => Screen.Notify("Opens " + uri);

        // Not called by this app: there is no native layer behind them.
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
    }
}
