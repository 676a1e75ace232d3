/*
 * Builds the shared test world and the helpers the tests drive it with. Once for the whole "phone"
 * collection, PhoneFixture copies the notes beside the test binaries into a fresh temporary
 * folder, serves them over HTTP, points external storage into that folder and sends console output
 * to a log. Ui then starts the app, types lines and polls the screen text until it matches or
 * fifteen seconds pass.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Stubs;
using Xunit;

namespace TelraVex.Tests
{
    /// <summary>
    /// The app as the launcher starts it: the notes server on a copy of stubs/notes, external storage in a
    /// temporary folder, the screen and the app's log kept for the tests to read.
    /// </summary>
    public sealed class PhoneFixture : IDisposable
    {
        /// <summary>
        /// A new GUID per run keeps each run's folders apart from those of other runs.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "TelraVex.Tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string Served = Path.Combine(Root, "notes");
        public static readonly string Storage = Path.Combine(Root, "storage", "TelraVex");
        public static readonly StringWriter Log = new StringWriter();
        public static NotesServer Server;

        public PhoneFixture()
        {
            Directory.CreateDirectory(Served);
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "notes")))
            {
                File.Copy(file, Path.Combine(Served, Path.GetFileName(file)));
            }
            // The variable gets Storage's parent, so files the app keeps in its TelraVex folder
            // land in Storage.
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Path.GetDirectoryName(Storage));
            Console.SetOut(TextWriter.Synchronized(Log));
            // The screen prints nowhere, so the log holds only what the app writes, and tests can
            // wait for its length to grow.
            Screen.Out = TextWriter.Null;
            StartServer();
        }

        /// <summary>
        /// Static, so a test that disposed the server can start a new one on the same address.
        /// </summary>
        public static void StartServer() => Server = new NotesServer(Served, "http://localhost:8734/", TimeSpan.FromMilliseconds(300));

        public void Dispose()
        {
            Server.Dispose();
            Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// xUnit creates one PhoneFixture for every class in this collection and runs those classes one
    /// at a time, which the shared static state needs.
    /// </summary>
    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<PhoneFixture>
    {
    }

    public static class Ui
    {
        public static string Served(string name) => Path.Combine(PhoneFixture.Served, name);

        public static string Stored(string name) => Path.Combine(PhoneFixture.Storage, name);

        /// <summary>A fresh install started from the launcher's call, with empty storage.</summary>
        public static async Task Start()
        {
            if (Directory.Exists(PhoneFixture.Storage))
            {
                Directory.Delete(PhoneFixture.Storage, true);
            }
            await Phone.Start(typeof(Droid.SplashActivity).Assembly);
            await Shows("====");
        }

        public static async Task Type(params string[] lines)
        {
            foreach (var line in lines)
            {
                await Screen.Type(line);
            }
        }

        public static Task Shows(string text) => Until(() => Screen.Text.Contains(text));

        public static async Task Until(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                // The check comes after the condition, so a condition that is already true never
                // times out.
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(15), "Timed out; the screen shows:\n" + Screen.Text);
                await Task.Delay(20);
            }
        }

        /// <summary>Opens Mathematics and answers the storage request that the notes page makes.</summary>
        public static async Task OpenMathematics(string answer)
        {
            await Type("1");
            await Shows("Allow TelraVex to access Storage?");
            await Type(answer);
        }
    }
}
