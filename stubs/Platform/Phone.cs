// Stand-in for Android's part in running the app: the one UI thread with its SynchronizationContext (the
// main looper), and the start of the activity marked MainLauncher = true.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Plugin.Permissions;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;

namespace Stubs
{
    public static class Phone
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        public static Thread UiThread { get; } = new Thread(Loop) { IsBackground = true, Name = "main" };

        static Phone() => UiThread.Start();

        class Looper : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state) => queue.Add(() => callback(state));

            public override void Send(SendOrPostCallback callback, object state)
            {
                if (Thread.CurrentThread == UiThread)
                {
                    callback(state);
                }
                else
                {
                    Run(() => callback(state)).Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new Looper());
            foreach (var work in queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("The app crashed on the UI thread: " + e);
                }
                if (queue.Count == 0)
                {
                    Screen.Refresh();
                }
            }
        }

        public static void Post(Action action) => queue.Add(action);

        /// <summary>Runs the action on the UI thread; the task ends when it has run.</summary>
        public static Task Run(Action action)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try
                {
                    action();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }

        /// <summary>
        /// Starts the app as a freshly installed one: no popups, dialogs or granted permissions, the network
        /// up; then the activity of the assembly that is marked MainLauncher = true.
        /// </summary>
        public static Task Start(Assembly app) => Run(() =>
        {
            ((PopupNavigation.Stack)PopupNavigation.Instance).Pages.Clear();
            ((DevicePermissions)CrossPermissions.Current).Reset();
            Connectivity.Set(NetworkAccess.Internet);
            Screen.Reset();
            var launcher = app.GetTypes().Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            new Activity().StartActivity(launcher);
        });
    }
}
