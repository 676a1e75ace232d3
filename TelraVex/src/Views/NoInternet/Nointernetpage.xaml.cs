/*
 * A content page whose layout comes wholly from its XAML.
 */
using Xamarin.Forms;

namespace TelraVex.Views.NoInternet
{
    public partial class Nointernetpage : ContentPage
    {
        public Nointernetpage()
        {
            InitializeComponent();
        }
    }
}
