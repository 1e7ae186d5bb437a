/*
 * Reports the device's current connection as WiFi, Mobile, Disconnected or Unknown, asking the
 * system ConnectivityManager afresh on every read of State.
 */
using Android.App;
using Android.Net;
using Cirrious.CrossCore;
using System;

namespace FoodSafety.Droid.Utility
{
    public class NetworkStatusMonitor
    {
        NetworkState state;

        public NetworkState State
        {
            get
            {
                UpdateNetworkStatus();
                return state;
            }
        }

        public void UpdateNetworkStatus()
        {
            try
            {
                state = NetworkState.Unknown;
                var c = (ConnectivityManager)Application.Context.GetSystemService(Application.ConnectivityService);
                NetworkInfo networkInfo = c.ActiveNetworkInfo;
                // ActiveNetworkInfo is null when no network is active. Reading
                // IsConnectedOrConnecting then throws NullReferenceException, which lands in the
                // catch and leaves Unknown rather than Disconnected.
                if (networkInfo.IsConnectedOrConnecting)
                {
                    // Any connected type other than Wifi counts as Mobile.
                    state = networkInfo.Type == ConnectivityType.Wifi ?
                        NetworkState.WiFi : NetworkState.Mobile;
                }
                else
                {
                    state = NetworkState.Disconnected;
                }
            }
            catch (NullReferenceException e)
            {
                Mvx.Trace(e.StackTrace);
                state = NetworkState.Unknown;
            }
        }

    }
}
