/*
 * Sends App Center analytics events and attaches the server base URI, device ID and current
 * session employee to each event. A key the caller already supplied is left as it is.
 */
using Cirrious.CrossCore;
using System.Collections.Generic;
using Plugin.DeviceInfo;
using Microsoft.AppCenter.Analytics;
using FoodSafety.Core.Controllers;

namespace FoodSafety.Core.Utilities
{
	public class AnalyticsUtilities
	{
		static IAppSettings appSettings;
		static IAppSettings AppSettings
		{
			get
			{
				// Resolves the settings from the Mvx container on first use, then reuses the
				// cached instance on later reads.
				appSettings = appSettings ?? Mvx.Resolve<IAppSettings>();
				return appSettings;
			}
		}

		public static void TrackEvent(string eventDescription, Dictionary<string, string> eventKeyValuePairs = null)
		{
			// Any dictionary the caller passes is changed in place, so the added keys stay in it
			// after the call.
			if (eventKeyValuePairs == null) eventKeyValuePairs = new Dictionary<string, string>();
			if (!eventKeyValuePairs.ContainsKey("Server URL")) eventKeyValuePairs.Add("Server URL", AppSettings?.BaseUri);
			if (!eventKeyValuePairs.ContainsKey("Device ID")) eventKeyValuePairs.Add("Device ID", CrossDeviceInfo.Current.Id);
			if (!eventKeyValuePairs.ContainsKey("User")) eventKeyValuePairs.Add("User", SessionController.Instance?.Employee);
			Analytics.TrackEvent(eventDescription, eventKeyValuePairs);
		}
	}
}
