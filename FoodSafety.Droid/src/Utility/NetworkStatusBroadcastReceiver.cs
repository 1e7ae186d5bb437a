/*
 * Turns each broadcast it receives into a ConnectionStatusChanged event without reading the
 * intent, so listeners must query the current network state themselves.
 */
using System;
using Android.App;
using Android.Content;

namespace FoodSafety.Droid.Utility
{
    [BroadcastReceiver]
    public class NetworkStatusBroadcastReceiver : BroadcastReceiver
    
    {
        public event EventHandler ConnectionStatusChanged;

        public override void OnReceive(Context context, Intent intent)
        {
         
            ConnectionStatusChanged?.Invoke(this, EventArgs.Empty); 
           
        }
    }
}
