/*
 * Drives the app end to end as a user would. Each test starts a fresh install through Ui.Start and
 * types lines onto the console screen. It waits with Ui.Shows or Ui.Until for the printed text,
 * then checks the screen, the popup stack, the log, stored files and what other apps were asked to
 * show. All tests share one PhoneFixture through the "phone" collection, so they run one after
 * another over the same notes server, storage folder and static screen and popup state. Ui.Start
 * empties storage, but a test that moves a served file must put it back before it ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Stubs;
using TelraVex.Droid.Renderers;
using TelraVex.Services;
using TelraVex.ViewModel.SubjectDetails;
using TelraVex.Views.NoInternet;
using TelraVex.Views.StandardPopup;
using Xamarin.Forms;
using Xunit;

namespace TelraVex.Tests
{
    /// <summary>One test a job of the plan, each through the app as the launcher starts it.</summary>
    [Collection("phone")]
    public class JobTests
    {
        /// <summary>
        /// The line the screen prints for the loaded smart banner; it follows the rows on the
        /// catalogue and subject pages, so expected texts end with it.
        /// </summary>
        const string Ad = "ad: SmartBanner banner ca-app-pub-0000000000000000/0000000000, 50 dp high";

        [Fact]
        public async Task Start_ShowsTheCatalogueSubjectsAndBanner()
        {
            await Ui.Start();

            // Carriage returns are stripped because AppendLine writes the platform newline; the
            // exact match also proves no popup or alert is open at start.
            Assert.Equal($"==== TelraVex Notes ====\n1. Mathematics\n2. Physics\n{Ad}\n", Screen.Text.Replace("\r", ""));
            // Starting as the launcher does must register the Android implementations of both file
            // services.
            Assert.IsType<AndroidFilePath>(DependencyService.Get<IFileService>());
            Assert.IsType<OpenFiles>(DependencyService.Get<IOpenFile>());
        }

        [Fact]
        public async Task OpenSubject_ListsItsNotesOnItsViewModel()
        {
            await Ui.Start();
            // Row 2 of the catalogue shown at start is Physics.
            await Ui.Type("2");
            await Ui.Shows("==== Physics ====\n1. Mechanics\n2. Optics\n" + Ad);

            var page = ((NavigationPage)Application.Current.MainPage).CurrentPage;
            // The rows must come from the page's bound view model, not only from the list's own
            // items.
            Assert.Equal(new[] { "Mechanics", "Optics" }, ((SubjectDetailsViewModel)page.BindingContext).MyListCollector.Select(m => m.Name));
        }

        [Fact]
        public async Task StoragePermission_DenyThenRationaleThenSettingsThenNoMoreAsking()
        {
            await Ui.Start();
            await Ui.OpenMathematics("Deny");
            // After a first denial, tapping a note shows the rationale alert, and its OK asks
            // again.
            await Ui.Type("1");
            await Ui.Shows("Alert: You Need to Give Storage Permision");
            // A second denial brings the alert that points to the settings instead.
            await Ui.Type("OK", "Deny");
            await Ui.Shows("Alert: Please Enable  Storage permsiion");
            // From then on, tapping a note shows that alert straight away, without a new system
            // request.
            await Ui.Type("Ok", "1");
            await Ui.Shows("Alert: Please Enable  Storage permsiion");
            Assert.DoesNotContain("Allow TelraVex", Screen.Text);
            await Ui.Type("Cancel");

            // Single also proves nothing else was opened beside the settings.
            Assert.Equal("The app settings of TelraVex are open", Screen.Notices.Single());
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            // Nothing was downloaded: the storage folder is missing or empty.
            Assert.False(Directory.Exists(PhoneFixture.Storage) && Directory.GetFiles(PhoneFixture.Storage).Any());
        }

        [Fact]
        public async Task Download_ShowsProgressStoresTheBytesAndOpensTheFile()
        {
            await Ui.Start();
            await Ui.OpenMathematics("Allow");
            await Ui.Type("1");
            // Waiting for 49% catches the progress popup partway through the download.
            await Ui.Shows("49%");
            // The offer to open names the full stored path, and it comes once the popup has
            // closed.
            await Ui.Shows("Alert: Do you want to open file ? " + Ui.Stored("algebra.txt"));

            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.Equal(File.ReadAllBytes(Ui.Served("algebra.txt")), File.ReadAllBytes(Ui.Stored("algebra.txt")));
            await Ui.Type("Ok");
            // Ok opens the file through a content URI with a MIME type matching its extension,
            // text/plain here and application/pdf for the pdf in the next test.
            Assert.Equal("Opens content://com.RENVILOR_Notes.provider/TelraVex/algebra.txt as text/plain", Screen.Notices.Single());

            // Back closes the popup; the download goes on and still offers its file.
            await Ui.Type("3", "back");
            await Ui.Shows("Alert: Do you want to open file ? " + Ui.Stored("calculus.txt"));
        }

        [Fact]
        public async Task AlreadyDownloaded_OffersTheFileWithoutDownloadingAgain()
        {
            await Ui.Start();
            // A complete copy is placed in storage before the note is tapped, with a fixed write
            // time, so a second download would show as a changed time.
            Directory.CreateDirectory(PhoneFixture.Storage);
            File.Copy(Ui.Served("geometry.pdf"), Ui.Stored("geometry.pdf"));
            var written = new DateTime(2020, 1, 1);
            File.SetLastWriteTimeUtc(Ui.Stored("geometry.pdf"), written);

            await Ui.OpenMathematics("Allow");
            await Ui.Type("2");
            // A file already complete in storage gets the "ready" wording rather than the offer
            // that follows a download.
            await Ui.Shows("Alert: File is ready. Do you want to open file from the location ?" + Ui.Stored("geometry.pdf"));
            await Ui.Type("Ok");

            Assert.Equal("Opens content://com.RENVILOR_Notes.provider/TelraVex/geometry.pdf as application/pdf", Screen.Notices.Single());
            // The unchanged write time proves the file was not downloaded again.
            Assert.Equal(written, File.GetLastWriteTimeUtc(Ui.Stored("geometry.pdf")));
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        [Fact]
        public async Task StopDownload_ClosesThePopupAndDoesNotOfferThePart()
        {
            await Ui.Start();
            await Ui.OpenMathematics("Allow");
            await Ui.Type("1");
            await Ui.Shows("49%");
            // Stop is tapped only once the download is partway, so part of the file is already
            // written.
            await Ui.Type("Stop");
            await Ui.Until(() => PopupNavigation.Instance.PopupStack.Count == 0);
            // Waits past the popup closing, so an offer made late would have time to appear before
            // it is checked absent.
            await Task.Delay(2500);

            Assert.DoesNotContain("Do you want to open file", Screen.Text);
            // The stopped download leaves a file shorter than the served one.
            Assert.True(new FileInfo(Ui.Stored("algebra.txt")).Length < new FileInfo(Ui.Served("algebra.txt")).Length);
        }

        [Fact]
        public async Task FailedDownload_WritesNothingLogsAndClosesThePopup()
        {
            await Ui.Start();
            // With the served file moved away, the server cannot find it; finally moves it back so
            // later tests still find it.
            File.Move(Ui.Served("calculus.txt"), Ui.Served("calculus.gone"));
            try
            {
                await Ui.OpenMathematics("Allow");
                // Row 2 still downloads normally and brings the page to a known state before the
                // failing download.
                await Ui.Type("2");
                await Ui.Shows("Alert: Do you want to open file ?");
                var page = ((NavigationPage)Application.Current.MainPage).CurrentPage;
                // After that download ends, the view model's progress is expected back at 0.
                Assert.Equal(0, ((SubjectDetailsViewModel)page.BindingContext).ProgressValue);
                // Cancel closes the offer; row 3 is the note whose served file was moved.
                await Ui.Type("Cancel", "3");
                await Ui.Until(() => PhoneFixture.Log.ToString().Contains("The request returned with HTTP status code NotFound"));
            }
            finally
            {
                File.Move(Ui.Served("calculus.gone"), Ui.Served("calculus.txt"));
            }

            // The failed download must close the popup, return to the notes page and leave no
            // file.
            await Ui.Until(() => PopupNavigation.Instance.PopupStack.Count == 0);
            await Ui.Shows("==== Mathematics ====");
            Assert.False(File.Exists(Ui.Stored("calculus.txt")));
        }

        [Fact]
        public async Task OfflinePage_IsPushedWhenTheNetworkGoesAndPoppedWhenItComesBack()
        {
            await Ui.Start();
            await Ui.Type("offline");
            // Losing the network pushes the offline page modally over the catalogue.
            await Ui.Shows("==== Offline ====");
            Assert.IsType<Nointernetpage>(Application.Current.MainPage.Navigation.ModalStack.Last());

            await Ui.Type("online");
            // Getting the network back pops it again.
            await Ui.Shows("==== TelraVex Notes ====");
            Assert.Empty(Application.Current.MainPage.Navigation.ModalStack);

            // Two live view models push one offline page; a dropped one is let go.
            await Ui.OpenMathematics("Allow");
            // A weak reference lets the test see whether the Mathematics view model can be
            // collected once its page is popped.
            var dropped = new WeakReference(((NavigationPage)Application.Current.MainPage).CurrentPage.BindingContext);
            await Ui.Type("offline");
            await Ui.Shows("==== Offline ====");
            Assert.IsType<Nointernetpage>(Assert.Single(Application.Current.MainPage.Navigation.ModalStack));
            // "back" pops the Mathematics page, leaving its view model held only by the weak
            // reference.
            await Ui.Type("online", "back");
            await Ui.Shows("==== TelraVex Notes ====");
            Assert.Empty(Application.Current.MainPage.Navigation.ModalStack);
            // Collecting and waiting for finalizers first means the reference is dead unless
            // something still holds the view model.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.False(dropped.IsAlive);
        }

        [Fact]
        public async Task ProgressBar_ShowsThePercentageThroughTheConverter()
        {
            await Ui.Start();
            // Pushed and sent on the UI thread, as the app would; MessagingCenter delivers to
            // subscribers of the MatterData type under that message name.
            await Phone.Run(() =>
            {
                PopupNavigation.PushAsync(new ProgressLoaderPopup(10));
                MessagingCenter.Send(new ProgressLoaderPopup.MatterData { GetData = 75 }, "SenderMatterInfo");
            });

            // The value 75 reaches the bar as 0.75 and the label as 75%.
            await Ui.Shows("==== Downloading ====\nprogress 0.75\n75%\n[Stop]");
        }
    }
}
