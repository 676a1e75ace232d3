/*
 * Exercises the branches the job tests rely on, each from a fresh start through the shared fixture
 * and the Ui helpers. It covers how banner size follows the view type and screen height, how a
 * stored file is judged complete, and how permission and server failures end. Tests that change
 * shared state, such as the display height or the running server, restore it in finally.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Stubs;
using TelraVex.Controls;
using Xamarin.Forms;
using Xunit;

namespace TelraVex.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    [Collection("phone")]
    public class RuleTests
    {
        [Fact]
        public async Task AdBanners_TakeTheirSizeAndTheSmartBannerHeightFollowsTheScreen()
        {
            await Ui.Start();
            var metrics = Android.Content.Res.Resources.System.DisplayMetrics;
            // Four screen heights in pixels, each pair lying just either side of a step in the
            // smart banner's height.
            var banners = new[] { 1200, 1203, 2160, 2163 }.Select(px => (px, view: new AdMobView { AdUnitId = "unit", ViewType = Constants.SmartBanner })).ToList();
            try
            {
                foreach (var (px, view) in banners)
                {
                    // The height is set before the page is pushed, and the banner is awaited until
                    // it has taken a height.
                    metrics.HeightPixels = px;
                    await Phone.Run(() => Application.Current.MainPage.Navigation.PushAsync(new ContentPage { Content = view }));
                    await Ui.Until(() => view.HeightRequest > 0);
                    await Ui.Shows("ad: SmartBanner banner unit");
                }
            }
            finally
            {
                // Put back so later tests get the default screen height.
                metrics.HeightPixels = 1920;
            }
            // 1200 px gives 32 dp and 1203 gives 50; 2160 gives 50 and 2163 gives 90.
            Assert.Equal(new double[] { 32, 50, 50, 90 }, banners.Select(b => b.view.HeightRequest));

            var others = new StackLayout
            {
                Children =
                {
                    new AdMobView { AdUnitId = "unit", ViewType = Constants.Leaderboard },
                    new AdMobView { AdUnitId = "unit", ViewType = Constants.MediumRectangle },
                },
            };
            await Phone.Run(() => Application.Current.MainPage.Navigation.PushAsync(new ContentPage { Content = others }));
            // Leaderboard and medium rectangle banners keep the default HeightRequest of -1; only
            // the smart banner sets a height.
            await Ui.Shows("ad: Leaderboard banner unit, -1 dp high\nad: MediumRectangle banner unit, -1 dp high");
        }

        [Fact]
        public async Task PartAndLongerFiles_AreNotTakenForCompleteAndAreDownloadedAgain()
        {
            await Ui.Start();
            Directory.CreateDirectory(PhoneFixture.Storage);
            // Algebra is stored cut to its first 100 bytes and calculus with 50 extra zero bytes,
            // so neither matches the served length.
            File.WriteAllBytes(Ui.Stored("algebra.txt"), File.ReadAllBytes(Ui.Served("algebra.txt")).Take(100).ToArray());
            File.WriteAllBytes(Ui.Stored("calculus.txt"), File.ReadAllBytes(Ui.Served("calculus.txt")).Concat(new byte[50]).ToArray());

            await Ui.OpenMathematics("Allow");
            await Ui.Type("1");
            await Ui.Shows("Alert: Do you want to open file ?");
            await Ui.Type("Cancel", "3");
            // Both files are downloaded again rather than offered with the "ready" wording.
            await Ui.Shows("Alert: Do you want to open file ? " + Ui.Stored("calculus.txt"));

            Assert.Equal(File.ReadAllBytes(Ui.Served("algebra.txt")), File.ReadAllBytes(Ui.Stored("algebra.txt")));
            Assert.Equal(File.ReadAllBytes(Ui.Served("calculus.txt")), File.ReadAllBytes(Ui.Stored("calculus.txt")));
        }

        [Fact]
        public async Task StoragePermission_AllowAfterTheRationaleGoesOn()
        {
            await Ui.Start();
            await Ui.OpenMathematics("Deny");
            await Ui.Type("2");
            await Ui.Shows("Alert: You Need to Give Storage Permision");
            // Allowing the second request goes straight on to the download.
            await Ui.Type("OK", "Allow");
            await Ui.Shows("Alert: Do you want to open file ?");
            await Ui.Type("Cancel");

            Assert.Empty(Screen.Notices);
        }

        [Fact]
        public async Task ServerDown_WritesNoFileAndLogsTheFailure()
        {
            await Ui.Start();
            // With the server stopped, the download's request fails; finally starts a new server
            // for later tests.
            PhoneFixture.Server.Dispose();
            try
            {
                await Ui.OpenMathematics("Allow");
                // Only log text written after this point counts as the failure.
                var logged = PhoneFixture.Log.ToString().Length;
                await Ui.Type("1");
                await Ui.Until(() => PhoneFixture.Log.ToString().Length > logged);
            }
            finally
            {
                PhoneFixture.StartServer();
            }

            Assert.Contains("localhost:8734", PhoneFixture.Log.ToString());
            Assert.False(File.Exists(Ui.Stored("algebra.txt")));
        }
    }
}
