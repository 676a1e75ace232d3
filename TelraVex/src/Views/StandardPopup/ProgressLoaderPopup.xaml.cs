/*
 * A popup bound to itself whose Percentage notifies its bindings on each set; messages move that
 * value while the popup is on screen, and the stop button posts a message back.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace TelraVex.Views.StandardPopup
{
    /// <summary>
    /// Shows a download's percentage, received under "SenderMatterInfo" while it shows; Stop asks the
    /// download to end.
    /// </summary>
    public partial class ProgressLoaderPopup : PopupPage
    {
        public class MatterData
        {
            public double GetData { get; set; }
        }

        public class MatterDataStop
        {
            public bool MoreDataToLoad { get; set; }
        }

        double _percentage;

        public double Percentage
        {
            get { return _percentage; }
            set
            {
                _percentage = value;
                OnPropertyChanged(nameof(Percentage));
            }
        }

        public ProgressLoaderPopup(double progressValue)
        {
            InitializeComponent();
            Percentage = progressValue;
            // Set after Percentage, so the binding reads the starting value as it attaches.
            BindingContext = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Unsubscribed again on disappearing, so a closed popup takes no further updates.
            MessagingCenter.Subscribe<MatterData>(this, "SenderMatterInfo", data => Percentage = data.GetData);
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<MatterData>(this, "SenderMatterInfo");
            base.OnDisappearing();
        }

        void OnStopClicked(object sender, EventArgs e)
        {
            // MoreDataToLoad is false in every message sent; the popup does not close itself here.
            MessagingCenter.Send(new MatterDataStop { MoreDataToLoad = false }, "MatterDataStop");
        }
    }
}
