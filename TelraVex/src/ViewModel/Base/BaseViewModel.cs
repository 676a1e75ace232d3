using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Essentials;
using TelraVex.Views.NoInternet;

namespace TelraVex.ViewModel.Base
{
    public class BaseViewModel:BindableObject
    {
        readonly EventHandler<ConnectivityChangedEventArgs> connectivityChanged;

        public BaseViewModel()
        {
            // The static event holds this instance only through a weak reference, so a view model
            // that its page dropped can be collected, and its finalizer removes the handler.
            var viewModel = new WeakReference<BaseViewModel>(this);
            connectivityChanged = (sender, e) =>
            {
                if (viewModel.TryGetTarget(out var target))
                {
                    target.Connectivity_ConnectivityChanged(sender, e);
                }
            };
            Connectivity.ConnectivityChanged += connectivityChanged;
        }

        ~BaseViewModel()
        {
            Connectivity.ConnectivityChanged -= connectivityChanged;
        }

        private async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.NetworkAccess == NetworkAccess.Internet)
            {

                try
                {
                    // Pops the offline page only, so one live view model pops it and another modal
                    // stays.
                    if (App.Current.MainPage.Navigation.ModalStack.LastOrDefault() is Nointernetpage)
                    {
                        await App.Current.MainPage.Navigation.PopModalAsync();
                    }
                }
                catch
                {
                }

            }
            else if (!(App.Current.MainPage.Navigation.ModalStack.LastOrDefault() is Nointernetpage))
            {
                // Every live view model is told of one change, so only the first pushes the
                // offline page.
                await App.Current.MainPage.Navigation.PushModalAsync(new Nointernetpage());
                
            }
        }


    }

}
