/*
 * Platform hook that turns a file name into a full storage path.
 */
using Xamarin.Essentials;

namespace TelraVex.Services
{
   public interface IFileService
    {
        string GetStorageFolderPath(string sendfilename);
    }
}
