/*
 * Lists the mods of one subject and downloads a chosen mod's file behind a progress popup, once
 * storage permission is granted. The command runs PerformDownload, which asks for permission,
 * opens ProgressLoaderPopup, sets IsDownloading and hands a Progress<double> to the download
 * service. Each report goes through GetProgress into ProgressValue, whose setter forwards nonzero
 * values to the popup through MessagingCenter. The finally block clears IsDownloading and then
 * resets ProgressValue to zero, which sends no message. The constructor also starts a permission
 * check that it does not await.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using TelraVex.Models.JsonParserModel;
using TelraVex.Views;
using Rg.Plugins.Popup.Services;
using static TelraVex.Services.DownloadServices;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using TelraVex.Views.StandardPopup;
using TelraVex.ViewModel.Base;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TelraVex.ViewModel.SubjectDetails
{
    public class SubjectDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// True only from just before the download call until PerformDownload's finally block;
        /// GetProgress drops any report that arrives while it is false.
        /// </summary>
        bool _isDownloading = false;

        private double _progressValue = 0;

        private ObservableCollection<Mod> _MyListCollector;

        PermissionStatus StoragePermissionStatus;


        public double ProgressValue
        {
            get
            {
                return _progressValue;
            }
            set
            {

                _progressValue = value;
                OnPropertyChanged("ProgressValue");


                // Zero is skipped so that the reset in PerformDownload's finally sends the popup
                // no reading; for example, reports 0.4 then 0.9 followed by the reset send only
                // 0.4 and 0.9.
                if (_progressValue != 0)
                {

                    // Reaches any MessagingCenter subscriber for this message type and key, with
                    // the new value in GetData.
                    MessagingCenter.Send<ProgressLoaderPopup.MatterData>(new ProgressLoaderPopup.MatterData() { GetData = ProgressValue }, "SenderMatterInfo");
                }
            }
        }


        public bool IsDownloading
        {
            get
            {
                return _isDownloading;
            }
            set
            {
                _isDownloading = value;
                OnPropertyChanged("IsDownloading");
            }
        }


        public ObservableCollection<Mod> MyListCollector
        {
            get
            {
                return _MyListCollector;
            }
            set
            {
                _MyListCollector = value;
                OnPropertyChanged("MyListCollector");
            }
        }


        public SubjectDetailsViewModel(Subjects subjects)
        {
            // The command passes its CommandParameter to PerformDownload as obj, and
            // PerformDownload casts it to Mod.
            StartDownloadCommand = new Command(PerformDownload);

            // This call is not awaited, so its alerts can appear while the page opens; its result
            // only lands in StoragePermissionStatus, and PerformDownload asks again anyway.
            GetStoragePermission();

            // Copies subjects.Mod into a new collection; a null list makes this constructor throw
            // ArgumentNullException.
            MyListCollector = new ObservableCollection<Mod>(subjects.Mod);
        }


        /// <summary>
        /// Async void because it is the command's handler; a failed or cancelled download's exception
        /// is caught here, so none escapes to the caller's synchronization context.
        /// </summary>
        internal async void PerformDownload(object obj)
        {

            var progressIndicator = new Progress<double>(GetProgress);


            var cts = new CancellationTokenSource();

            try
            {


                StoragePermissionStatus = await GetStoragePermission();

                // Any status other than Granted ends the method quietly, running only the reset in
                // finally.
                if (StoragePermissionStatus == PermissionStatus.Granted)
                {
                    // The popup gets the current ProgressValue, which is zero after any earlier
                    // download's reset.
                    await PopupNavigation.PushAsync(new ProgressLoaderPopup(ProgressValue), true);

                    // The as cast yields null for a parameter that is not a Mod; senderData.url
                    // then throws, and the catch below pops the popup.
                    var senderData = obj as Mod;

                    IsDownloading = true;

                    await ServiceClientInstance.DownloadFile(senderData.url, progressIndicator, cts.Token);
                }

            }
            catch (Exception)
            {
                // A failed or cancelled download closes the popup here, unless the user closed it
                // with back.
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
            finally
            {
                IsDownloading = false;
                ProgressValue = 0;
            }
        }


        public void GetProgress(double value)
        {
            // Progress<double> posts its reports, so the last ones can arrive after the reset in
            // PerformDownload's finally; they are dropped so the next popup starts from zero.
            if (IsDownloading)
            {
                ProgressValue = value;
            }
        }


        public ICommand StartDownloadCommand { get; }

        /// <summary>
        /// Returns at once when permission is already granted. Otherwise it shows the rationale
        /// alert if the platform asks for one, requests the permission, and, if it is still not
        /// granted and no rationale should be shown, offers to open the app settings. Each path
        /// stores its result in StoragePermissionStatus and returns it.
        /// </summary>
        async Task<PermissionStatus> GetStoragePermission()
        {
            try
            {

                StoragePermissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

                if (StoragePermissionStatus == PermissionStatus.Granted)
                {
                    return StoragePermissionStatus;
                }

                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                {
                    await App.Current.MainPage.DisplayAlert("Alert", "You Need to Give Storage Permision", "OK");
                }

                try
                {
                    var permissionResult = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);

                    // Only Storage was requested, so the result is read under that key.
                    StoragePermissionStatus = permissionResult[Permission.Storage];

                    if (StoragePermissionStatus == PermissionStatus.Granted)
                    {

                        return StoragePermissionStatus;

                    }
                    else if (!await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                    {

                        // Not granted and no rationale to show, so the user is offered the
                        // settings page to grant the permission by hand.
                        if (await App.Current.MainPage.DisplayAlert("Alert", "Please Enable  Storage permsiion ", "Ok", "Cancel"))
                        {
                            CrossPermissions.Current.OpenAppSettings();
                        }


                    }

                    // Opening settings does not change this value; the next PerformDownload checks
                    // the permission again.
                    return StoragePermissionStatus;

                }
                catch (OperationCanceledException ex)
                {

                    if (await App.Current.MainPage.DisplayAlert("Alert", "Please Enable Storage Permission ", "Ok", "Cancel"))
                    {
                        CrossPermissions.Current.OpenAppSettings();
                    }



                    Console.WriteLine($"Text load cancelled: {ex.Message}");

                    return StoragePermissionStatus;
                }
            }
            catch (Exception er)
            {

                if (await App.Current.MainPage.DisplayAlert("Alert", "Please Enable Camera to Capture Image ", "Ok", "Cancel"))
                {
                    CrossPermissions.Current.OpenAppSettings();
                }

                Console.WriteLine(er.Message);
                // Any other failure, such as one from the first check or an alert, returns the
                // last stored status, which can still be the field's default value.
                return StoragePermissionStatus;
            }

        }

    }
}
