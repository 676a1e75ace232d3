/*
 * Shows one subject's notes, titled with the subject's sub, and bound to a view model built from
 * that subject.
 */
using TelraVex.Models.JsonParserModel;
using TelraVex.ViewModel.SubjectDetails;
using Xamarin.Forms;

namespace TelraVex.Views
{
    /// <summary>
    /// A subject's notes; a tapped note is downloaded.
    /// </summary>
    public partial class SubjectDetailsPage : ContentPage
    {
        public SubjectDetailsPage(Subjects subject)
        {
            InitializeComponent();
            Title = subject.sub;
            BindingContext = new SubjectDetailsViewModel(subject);
        }

        /// <summary>
        /// Hands the tapped item, unchanged, to the view model's StartDownloadCommand.
        /// </summary>
        void OnNoteTapped(object sender, ItemTappedEventArgs e)
        {
            ((SubjectDetailsViewModel)BindingContext).StartDownloadCommand.Execute(e.Item);
        }
    }
}
