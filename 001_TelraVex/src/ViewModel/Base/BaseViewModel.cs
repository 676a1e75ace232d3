using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Essentials;
using TelraVex.Views.NoInternet;

namespace TelraVex.ViewModel.Base
{
    public class BaseViewModel:BindableObject
    {
        public BaseViewModel()
        {
            // Subscribing to a static event keeps this instance referenced by the event, so the
            // finalizer cannot run while the subscription exists.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        ~BaseViewModel()
        {
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
        }

        private async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.NetworkAccess == NetworkAccess.Internet)
            {

                try
                {
                    // Pops whatever modal is on top, assuming it is the offline page; the catch
                    // swallows the failure when no modal is open.
                    await App.Current.MainPage.Navigation.PopModalAsync();
                }
                catch
                {
                }

            }
            else
            {
                // Every view model instance subscribes, so each live instance pushes its own
                // offline page on one change.
                Nointernetpage nointernetpage = new Nointernetpage();
                await App.Current.MainPage.Navigation.PushModalAsync(nointernetpage);
                
            }
        }


    }

}
