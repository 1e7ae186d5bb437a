using Android.App;
using Android.Content;

using FoodSafety.Core.Services;

namespace FoodSafety.Droid.Services
{
    /// <summary>
    /// Keeps string values in the app's private shared preferences, so they survive restarts. A key
    /// that was never put reads null, and putting null removes the key.
    /// </summary>
    public class SecurePersistance : ISecurePersistance
    {
        const string PreferencesName = "FoodSafety.SecureData";

        ISharedPreferences Preferences
        {
            get { return Application.Context.GetSharedPreferences(PreferencesName, FileCreationMode.Private); }
        }

        /// <summary>
        /// Whether anything has been stored yet.
        /// </summary>
        public bool ContainsKey()
        {
            return Preferences.All.Count > 0;
        }

        public string Value(string key)
        {
            return Preferences.GetString(key, null);
        }

        public void Put(string key, string value)
        {
            Preferences.Edit().PutString(key, value).Commit();
        }
    }
}
