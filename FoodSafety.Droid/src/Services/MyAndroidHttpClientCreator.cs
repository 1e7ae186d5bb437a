using System.Net.Http;

using FoodSafety.Core.Utilities;

using Xamarin.Android.Net;

namespace FoodSafety.Droid.Services
{
    /// <summary>
    /// Makes the one HttpClient DataConnection shares, on Android's own handler so requests go
    /// through the phone's network. DataConnection adds the address, headers and timeout.
    /// </summary>
    public class MyAndroidHttpClientCreator : IHttpClientCreator
    {
        public HttpClient Create()
        {
            return new HttpClient(new AndroidClientHandler());
        }
    }
}
