/*
 * Lists the subjects of the embedded notes.json, which is read and parsed with Json.NET each time
 * the page is built; the catalogue's Name becomes the title and its Subject list fills the list
 * view.
 */
using System.IO;
using Newtonsoft.Json;
using TelraVex.Models.JsonParserModel;
using TelraVex.ViewModel.Subject;
using Xamarin.Forms;

namespace TelraVex.Views
{
    /// <summary>
    /// The notes catalogue's subjects; a tapped subject opens its notes.
    /// </summary>
    public partial class SubjectPage : ContentPage
    {
        public SubjectPage()
        {
            InitializeComponent();
            BindingContext = new SubjectViewModel();
            // A missing resource name gives a null stream, which makes the StreamReader throw.
            using (var reader = new StreamReader(typeof(SubjectPage).Assembly.GetManifestResourceStream("notes.json")))
            {
                var catalogue = JsonConvert.DeserializeObject<JsonModel>(reader.ReadToEnd());
                Title = catalogue.Name;
                SubjectList.ItemsSource = catalogue.Subject;
            }
        }

        async void OnSubjectTapped(object sender, ItemTappedEventArgs e)
        {
            await Navigation.PushAsync(new SubjectDetailsPage((Subjects)e.Item));
        }
    }
}
