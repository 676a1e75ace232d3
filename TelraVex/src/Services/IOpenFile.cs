/*
 * Platform hook that opens the file at a given path.
 */
namespace TelraVex.Services
{
    public interface IOpenFile
    {
        void OpenFile(string filePath);
    }
}
