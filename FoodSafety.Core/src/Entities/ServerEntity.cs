/*
 * Tests whether a candidate server URL answers a testServerConnection command.
 * TestServerConnection sets AppSettings.BaseUri to the candidate before sending. A pass keeps that
 * URL and publishes ServerFoundMessage, and a fail sets BaseUri to null and publishes
 * ServerNotFoundMessage.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FoodSafety.Core.Messages;
using Cirrious.MvvmCross.Plugins.Messenger;
using FoodSafety.Core.Utilities;
using Cirrious.CrossCore;

namespace FoodSafety.Core.Entities
{
	public class ServerEntity : BaseConnectionEntity
	{

		private IMvxMessenger Messenger { get; set; }
		private string UrlToSave { get; set; }
		private IAppSettings AppSettings{ get; set; }

		public async Task TestServerConnection(string urlToSave, IMvxMessenger messenger)
		{
			Messenger = messenger;

			UrlToSave = urlToSave;

			AppSettings = Mvx.Resolve<IAppSettings> ();
			AppSettings.BaseUri = UrlToSave;

			JObject request = new JObject ();
			request.Add ("command", "testServerConnection");
			await SendRequest (request);
		}

		protected override void HandlePassResponse(JObject response, string message)
		{
			Messenger.Publish (new ServerFoundMessage (this));

			AppSettings.BaseUri = UrlToSave;
		}

		protected override void HandleFailResponse(JObject response, string message)
		{
			Messenger.Publish(new ServerNotFoundMessage(this));

			AppSettings.BaseUri = null;
		}

		/// <summary>
		/// Without a data connection nothing is published and BaseUri keeps the candidate URL.
		/// </summary>
		protected override void HandleNoDataConnection(string message)
		{
		}
	}
}
