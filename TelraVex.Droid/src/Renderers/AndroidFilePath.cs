/*
 * Builds the full path for a caller-named file inside a TelraVex folder at the root of primary
 * external storage, creating that folder when missing; the file itself is not created.
 */
using System;
using Xamarin.Forms;
using TelraVex.Droid.Renderers;
using Xamarin.Essentials;
using TelraVex.Services;
[assembly: Dependency(typeof(AndroidFilePath))]
namespace TelraVex.Droid.Renderers
{
    public class AndroidFilePath : IFileService
    {
        public string GetStorageFolderPath(string getfilename)
        {
            // The primary external storage, emulated or not, under which provider_paths.xml's
            // external-path root lies.
            string externalStoragePath = Android.OS.Environment.ExternalStorageDirectory.ToString();
            Java.IO.File myNewFolder = new Java.IO.File(externalStoragePath + Java.IO.File.Separator + "TelraVex");
            // Mkdir returns false when the folder already exists; the result is ignored.
            myNewFolder.Mkdir();
            Java.IO.File file = new Java.IO.File(myNewFolder, getfilename);

            return file.Path;
        }
    }
}
