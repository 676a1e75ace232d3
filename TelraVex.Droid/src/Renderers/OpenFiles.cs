/*
 * Opens the file at a given path in whichever app handles its type, by wrapping it in a
 * FileProvider content URI and starting a view intent from the current MainActivity.
 */
using System;
using TelraVex.Services;
using Xamarin.Forms;
using Xamarin.Essentials;
using TelraVex.Droid.Renderers;
using Android.Support.V4.Content;
using Android.Webkit;

[assembly: Dependency(typeof(OpenFiles))]
namespace TelraVex.Droid.Renderers
{
    public class OpenFiles : IOpenFile
    {
        public OpenFiles()
        {

        }

        public void OpenFile(string path)
        {
            Java.IO.File file = new Java.IO.File(path);
            // The authority must match a provider declared in the manifest, and the file must lie
            // under one of its configured paths, or GetUriForFile throws.
            var uri = FileProvider.GetUriForFile(MainActivity.Current, "com.RENVILOR_Notes.provider", file);

            var intent = new Android.Content.Intent(Android.Content.Intent.ActionView);
            intent.SetFlags(Android.Content.ActivityFlags.NewTask | Android.Content.ActivityFlags.NewDocument);
            var extension = MimeTypeMap.GetFileExtensionFromUrl(path);
            // The extension is lowercased before the MIME lookup, so PDF becomes pdf.
            string mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension.ToLower());
            // The read grant lets the receiving app open the content URI.
            intent.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);
            intent.SetDataAndType(uri, mimeType);
            MainActivity.Current.StartActivity(intent);
        }
    }
}
