// Stand-in for the parts of Android that the head calls: activities and intents, external storage (a folder
// of this machine), files, mime types, FileProvider (checked against the project's manifest and
// provider_paths.xml, as Android does) and the screen's metrics (1080x1920 px at density 3.0).
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Stubs;

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Environment
    {
        /// <summary>The folder that EXTERNAL_STORAGE names, else one under the temp folder.</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var path = System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "TelraVex-storage");
                }
                Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Density { get; set; } = 3f;
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public static Resources System { get; } = new Resources();

        public Android.Util.DisplayMetrics DisplayMetrics { get; set; } = new Android.Util.DisplayMetrics();
    }
}

namespace Android.Content
{
    public class Context
    {
        public Res.Resources Resources => Res.Resources.System;
    }

    [Flags]
    public enum ActivityFlags { GrantReadUriPermission = 0x1, NewDocument = 0x80000, NewTask = 0x10000000 }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action) => Action = action;

        public string Action { get; }
        public ActivityFlags Flags { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }

    public class Activity : Android.Content.Context
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        /// <summary>Creates and starts the activity; as on Android, its theme must be a style of the project.</summary>
        public void StartActivity(Type type)
        {
            // Unlike Android, which starts an activity later through its lifecycle, this creates
            // it and runs OnCreate at once on the calling thread with a null bundle; a type
            // without exactly one Activity attribute throws from Single.
            var theme = type.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Single().Theme;
            var styles = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "values"), "*.xml")
                .SelectMany(file => XDocument.Load(file).Root.Elements("style")).Select(style => "@style/" + (string)style.Attribute("name"));
            if (theme != null && !styles.Contains(theme))
            {
                throw new InvalidOperationException("Resource not found: " + theme);
            }
            ((Activity)Activator.CreateInstance(type)).OnCreate(null);
        }

        public void StartActivity(Android.Content.Intent intent)
        {
            // Only a view intent shows anything here; any other intent is dropped silently, where
            // Android would hand it to a matching app or throw ActivityNotFoundException.
            if (intent.Action == Android.Content.Intent.ActionView)
            {
                Screen.Notify($"Opens {intent.Data} as {intent.Type}");
            }
        }
    }
}

namespace Android.Runtime
{
    /// <summary>Xamarin.Android's hook that updates library resource ids; the stand-ins have no libraries.</summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;

        Uri(string text) => this.text = text;

        public static Uri Parse(string text) => new Uri(text);

        public override string ToString() => text;
    }
}

namespace Android.Views
{
    public class View
    {
        public View(Android.Content.Context context) => Context = context;

        public Android.Content.Context Context { get; }
        public Android.Content.Res.Resources Resources => Context.Resources;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Android.Content.Context context) : base(context)
        {
        }

        public class LayoutParams
        {
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; }
            public int Height { get; }
        }
    }
}

namespace Android.Widget
{
    public class LinearLayout
    {
        public class LayoutParams : Android.Views.ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }
}

namespace Android.Webkit
{
    public class MimeTypeMap
    {
        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        public static string GetFileExtensionFromUrl(string url)
        {
            var name = url.Split('?', '#')[0];
            name = name.Substring(name.LastIndexOf('/') + 1);
            var dot = name.LastIndexOf('.');
            return dot < 0 ? "" : name.Substring(dot + 1);
        }

        /// <summary>Null for an extension no type is known for, as on Android.</summary>
        public string GetMimeTypeFromExtension(string extension)
        {
            var type = HeyRed.Mime.MimeTypesMap.GetMimeType("file." + extension);
            return type == "application/octet-stream" && extension != "bin" ? null : type;
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class FileProvider
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        /// <summary>
        /// As on Android: the authority must be a FileProvider of the manifest, not exported and granting uri
        /// permissions, and the file must lie under an external-path root of its paths resource.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
        {
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));
            var provider = manifest.Descendants("provider").FirstOrDefault(p =>
                (string)p.Attribute(android + "authorities") == authority && (string)p.Attribute(android + "name") == "android.support.v4.content.FileProvider")
                ?? throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            if ((string)provider.Attribute(android + "exported") != "false" || (string)provider.Attribute(android + "grantUriPermissions") != "true")
            {
                throw new InvalidOperationException("Provider must not be exported and must grant uri permissions");
            }
            var resource = (string)provider.Elements("meta-data")
                .Single(m => (string)m.Attribute(android + "name") == "android.support.FILE_PROVIDER_PATHS").Attribute(android + "resource");
            var paths = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", resource.TrimStart('@') + ".xml"));
            var target = Path.GetFullPath(file.Path);
            // Only external-path roots are looked at, where Android's FileProvider also honours
            // files-path, cache-path and the other root kinds, so a file under one of those throws
            // here.
            foreach (var root in paths.Root.Elements("external-path"))
            {
                var folder = Path.GetFullPath(Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, (string)root.Attribute("path") ?? "")).TrimEnd('/') + "/";
                if (target.StartsWith(folder))
                {
                    var rest = target.Substring(folder.Length).Split('/').Select(System.Uri.EscapeDataString);
                    return Android.Net.Uri.Parse($"content://{authority}/{(string)root.Attribute("name")}/{string.Join("/", rest)}");
                }
            }
            throw new ArgumentException("Failed to find configured root that contains " + target);
        }
    }
}

namespace Java.IO
{
    public class File
    {
        public static readonly string Separator = "/";

        public File(string path) => Path = path;

        public File(File parent, string child) : this(parent.Path + Separator + child)
        {
        }

        public string Path { get; }

        /// <summary>Makes one folder level; false when it exists or its parent does not.</summary>
        public bool Mkdir()
        {
            if (Directory.Exists(Path) || !Directory.Exists(System.IO.Path.GetDirectoryName(Path)))
            {
                return false;
            }
            Directory.CreateDirectory(Path);
            return true;
        }

        public override string ToString() => Path;
    }
}
