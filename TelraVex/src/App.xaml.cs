/*
 * Opens on the subject list inside a NavigationPage, onto which later pages are pushed.
 */
using TelraVex.Views;
using Xamarin.Forms;

namespace TelraVex
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new NavigationPage(new SubjectPage());
        }
    }
}
