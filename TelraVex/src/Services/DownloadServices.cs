/*
 * Downloads a file from a URL into platform storage, reports percentage progress, and then offers
 * to open the file. DownloadFile reads the response headers, asks for storage permission and
 * resolves the target path through IFileService. It then either offers the file already on disk or
 * streams the body into it in fixed-size chunks. The expected length and the path are kept in
 * fields, so PerformFileOpenFuntion, which runs after the loop, can check the file on disk before
 * handing it to IOpenFile. Both paths close a popup on the shared popup stack, and a
 * MessagingCenter message can end the copy loop early.
 */
using Plugin.Permissions.Abstractions;
using static TelraVex.Views.StandardPopup.ProgressLoaderPopup;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.Permissions;


namespace TelraVex.Services
{
    public class DownloadServices
    {
        static DownloadServices _ServiceClientInstance;
        HttpClient client;
        /// <summary>
        /// Sets the size of both the read buffer and the FileStream's own buffer.
        /// </summary>
        private int bufferSize = 4095;
        /// <summary>
        /// Created on the first read, so every caller shares one instance, its HttpClient and the
        /// path and length fields.
        /// </summary>
        public static DownloadServices ServiceClientInstance
        {
            get
            {
                if (_ServiceClientInstance == null)
                {
                    _ServiceClientInstance = new DownloadServices();
                }
                return _ServiceClientInstance;
            }
        }

        /// <summary>
        /// Holds the expected length of the last download, or -1 when the server sent no
        /// Content-Length. PerformFileOpenFuntion compares the file size with it, so with -1 the
        /// open prompt never appears.
        /// </summary>
        long totalDataGet { get; set; }

        /// <summary>
        /// Static, so the path of the most recent download is shared and read again after the copy
        /// loop.
        /// </summary>
        public static string _FilePath { get; set; }

        PermissionStatus StoragePermissionStatus;

        public DownloadServices()
        {
            client = new HttpClient();
        }

        public async Task DownloadFile(string url, IProgress<double> progress, CancellationToken token)
        {
            try
            {
                // ResponseHeadersRead returns once the headers arrive, so the body is streamed
                // below instead of buffered whole in memory.
                var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token);
                if (!response.IsSuccessStatusCode)
                {
                    response.Dispose();
                    throw new Exception(string.Format(
                    "The request returned with HTTP status code {0}", response.StatusCode));
                }

                // Permission is asked only after the server answered successfully, so a failing
                // URL never prompts.
                StoragePermissionStatus = await GetStoragePermission();

                if (StoragePermissionStatus == PermissionStatus.Granted)
                {
                    var requestUri = new Uri(url);
                    var fileNameSend = Path.GetFileName(requestUri.AbsolutePath);
                    // A missing Content-Length becomes -1, which turns off progress reports and
                    // makes the size match below fail.
                    var totalData = response.Content.Headers.ContentLength.GetValueOrDefault(-1L);                                      
                    var canReportProgress = totalData != -1 && progress != null;                                        

                    // The file name is the last segment of the URL path, with the query ignored:
                    // .../docs/a.pdf?x=1 gives a.pdf.
                    var filePath = DependencyService.Get<IFileService>().GetStorageFolderPath(fileNameSend);

                    _FilePath = filePath;
                    // Read before OpenStream creates the file, so a file that did not exist counts
                    // as 0 bytes.
                    var filesize = GetFileSize(filePath);
                    totalDataGet = totalData;
                    using (var fileStream = OpenStream(filePath))
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        // A file already of the expected length counts as complete: nothing is
                        // read from the response, and the user is only offered to open it.
                        if (File.Exists(filePath) && totalData == filesize)
                        {
                            try
                            {                                
                                await PopupNavigation.Instance.PopAsync();

                                if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "File is ready. Do you want to open file from the location ?" + filePath, "Ok",
                                    "Cancel"))
                                {
                                    DependencyService.Get<IOpenFile>().OpenFile(_FilePath);
                                }
                                return;
                            }
                            catch (Exception)
                            {
                                // Errors from the popup or the alert are dropped here, and the
                                // method returns normally.
                                return;
                            }
                        }
                        else
                        {
                            ///Start Actual downloding
                            var totalRead = 0L;
                            var buffer = new byte[bufferSize];
                            var isMoreDataToRead = true;
                            // A longer stale file would keep its bytes past the new end.
                            fileStream.SetLength(0);

                            // Another sender can stop the loop early by publishing MatterDataStop
                            // with MoreDataToLoad false. An earlier download's subscription is
                            // removed first, so only this loop's stays.
                            MessagingCenter.Unsubscribe<MatterDataStop>(this, "MatterDataStop");
                            MessagingCenter.Subscribe<MatterDataStop>(this, "MatterDataStop", (value) =>
                            {
                                isMoreDataToRead = value.MoreDataToLoad;
                            });


                            do
                            {
                                // Cancellation lands in the outer catch, which logs it and passes it
                                // on; the partly written file is left on disk.
                                token.ThrowIfCancellationRequested();

                                // A read of 0 bytes marks the end of the body. The token is passed
                                // to the read as well as checked above.
                                var read = await stream.ReadAsync(buffer, 0, buffer.Length, token);

                                if (read == 0)
                                {
                                    isMoreDataToRead = false;
                                }
                                else
                                {
                                    await fileStream.WriteAsync(buffer, 0, read);

                                    totalRead += read;

                                    if (canReportProgress)
                                    {
                                        // Percent of Content-Length: 2,048 of 8,192 bytes reports
                                        // 25.0.
                                        progress.Report((double)totalRead / totalData * 100);
                                    }
                                }
                            }
                            while (isMoreDataToRead);
                            // Not awaited: this returns at its first await, so DownloadFile
                            // finishes and the using blocks close the file while the prompt steps
                            // are still pending.
                            PerformFileOpenFuntion();
                        }
                    }
                }
                else
                {
                    // Without permission nothing is written, and the method returns normally.
                    response.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Every failure, including a bad HTTP status and cancellation, is logged here and
                // passed on, so the caller can tell it from success.
                System.Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Follow-up to a finished copy loop. It checks the saved path against the saved expected
        /// length before prompting, and drops any prompt errors.
        /// </summary>
        async void PerformFileOpenFuntion()
        {
            // The user may have closed the popup with back while the file downloaded.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }
            // By the time this delay ends, the caller's using blocks have closed and flushed the
            // file stream, so the size read next is the full written length.
            await Task.Delay(2000);
            ///Perform File Open Task
            var filesize = GetFileSize(_FilePath);
            // If MatterDataStop ended the loop early, the file is short of the expected length and
            // no prompt appears.
            if (File.Exists(_FilePath) && totalDataGet == filesize)
            {
                try
                {

                    if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Do you want to open file ? " + _FilePath, "Ok",
                       "Cancel"))
                    {
                        DependencyService.Get<IOpenFile>().OpenFile(_FilePath);
                    }
                }
                catch (Exception)
                {
                }
            }
        }



        /// <summary>
        /// Returns the storage permission status and asks the user when it is not yet granted,
        /// using alerts and possibly the app settings screen. Exceptions caught here end in an
        /// alert and return the last status held in the field.
        /// </summary>
        async Task<PermissionStatus> GetStoragePermission()
        {
            try
            {
                StoragePermissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                if (StoragePermissionStatus != PermissionStatus.Granted)
                {
                    // The explanatory alert is shown only when the platform reports that a
                    // rationale should be shown.
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "You Need to Give Storage Permision", "OK");
                    }

                    try
                    {
                        var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Storage });
                        
                     StoragePermissionStatus = results[Permission.Storage];

                    if (StoragePermissionStatus != PermissionStatus.Granted)
                    {
                        // Still denied, and the platform wants no rationale, so the user is
                        // offered the app settings instead.
                        if (!await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                        {
                            if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
                                 "Alert", "Please Enable  Storage permsiion ", "Ok", "Cancel"))
                            {
                                CrossPermissions.Current.OpenAppSettings();
                            }
                        }
                    }

                    return StoragePermissionStatus;
                    }
                    catch (OperationCanceledException oex)
                    {
                        if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
                            "Alert", "Please Enable Storage Permission ", "Ok", "Cancel"))
                        {
                            CrossPermissions.Current.OpenAppSettings();
                        }

                        System.Console.WriteLine("Text load cancelled: " + oex.Message);

                        return StoragePermissionStatus;
                    }
                }
                else
                {
                    return StoragePermissionStatus;
                }
            }
            catch (Exception ex)
            {
                if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
                   "Alert", "Please Enable Camera to Capture Image ", "Ok", "Cancel"))
                {
                    CrossPermissions.Current.OpenAppSettings();
                }
                System.Console.WriteLine(ex.Message);
                return StoragePermissionStatus;
            }
        }

        Stream OpenStream(string path)
        {
            // OpenOrCreate does not truncate, so an already complete file keeps its bytes; the
            // download branch empties the file before writing.
            return new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, bufferSize);

        }

        /// <summary>
        /// Returns 0 for a missing file, so a missing file and an empty one look the same to the
        /// length checks.
        /// </summary>
        private static long GetFileSize(string FilePath)
        {
            if (File.Exists(FilePath))
            {
                return new FileInfo(FilePath).Length;
            }

            return 0;
        }

    }
}
