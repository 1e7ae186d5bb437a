/*
 * Validates a username and password with the server and, on a pass, copies the returned profile
 * and feature flags into SessionController and secure storage. LoginRequest stores the credentials
 * and messenger, clears IsLoggedIn and awaits SendRequest. The pass handler reads those stored
 * credentials, so LoginRequest must run first. IsLoggedIn is set true only as the pass handler's
 * last step, so an exception partway leaves it false. Failures and lost connections are published
 * as messages, while a pass publishes nothing.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using Cirrious.MvvmCross.Plugins.Messenger;
using FoodSafety.Core.Messages;
using Cirrious.CrossCore;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Services;
using Cirrious.CrossCore.Platform;

namespace FoodSafety.Core.Entities
{
	public class LoginEntity : BaseConnectionEntity
	{
		private string UserName { get; set; }
		private string Password { get; set; }
		private IMvxMessenger Messenger { get; set; }
		private ISecurePersistance securePersistance;
		private ISecurePersistance SecurePersistance {
			get {
				// Resolved from the Mvx container on first use and cached in the backing field.
				securePersistance = securePersistance ?? Mvx.Resolve<ISecurePersistance>();
				return securePersistance;
			}
		}

		public async Task LoginRequest(string username, string password, IMvxMessenger messenger)
		{
			UserName = username;
			Password = password;
			Messenger = messenger;
			
			// Cleared before sending so the session reads as logged out until the pass handler
			// completes.
			SessionController.Instance.IsLoggedIn = false;

			JObject request = new JObject ();
			request.Add ("command", "validateUser");
			request.Add ("username", UserName);
			request.Add ("password", Password);
			await SendRequest (request);
		}

		protected override void HandlePassResponse(JObject response, string message)
		{
			SessionController SC = SessionController.Instance;
			SC.UserName = UserName;

			SecurePersistance.Put ("username", UserName);
			SecurePersistance.Put ("password", Password);

			// Only the in-memory copy is blanked; the value written to secure storage just above
			// remains.
			Password = "";

			// employee, name, initials, manager, defaultCompany and companies are read without an
			// existence check, so a response missing any of them throws before IsLoggedIn is set.
			SC.Employee = response["employee"].ToString ();
			SecurePersistance.Put ("employee", SC.Employee);

			SC.Name = response["name"].ToString ();
			SecurePersistance.Put ("name", SC.Name);

			SC.Initials = response ["initials"].ToString ();
			SecurePersistance.Put ("initials", SC.Initials);

			// The flag is parsed from its string form: a JSON true gives "True", which converts,
			// but any text other than true or false makes Convert.ToBoolean throw a
			// FormatException.
			SC.IsManager = Convert.ToBoolean(response["manager"].ToString());
			SecurePersistance.Put ("manager", SC.IsManager.ToString());
			
			// Optional flags default to false when the property is absent, and the resolved value
			// is always persisted, so "False" is stored even when the server omits the flag.
			if (response.Property("supportsManagerComments") != null) { 
				SC.SupportsManagerComments = Convert.ToBoolean(response["supportsManagerComments"].ToString ());
			}

			else {
				SC.SupportsManagerComments = false;
			}

			SecurePersistance.Put ("supportsManagerComments", SC.SupportsManagerComments.ToString ());

			if (response.Property ("supportsMultipleManagerSignOff") != null) {
				SC.SupportsMultipleManagerSignOff = Convert.ToBoolean (response ["supportsMultipleManagerSignOff"]); 
			}

			else {
				SC.SupportsMultipleManagerSignOff = false;
			}

			SecurePersistance.Put("supportsMultipleManagerSignOff", SC.SupportsMultipleManagerSignOff.ToString());

			if (response.Property("allowTargetTab") != null) {
				SC.AllowTargetTab = Convert.ToBoolean(response["allowTargetTab"].ToString());
			}

			else { 
				SC.AllowTargetTab = false;
			}

			SecurePersistance.Put("allowTargetTab", SC.AllowTargetTab.ToString());

			if (response.Property ("supportsExtendedStepComments") != null) {
				SC.SupportsExtendedStepComments = Convert.ToBoolean (response ["supportsExtendedStepComments"].ToString ()); 
			}

			else {
				SC.SupportsExtendedStepComments = false;
			}

			SecurePersistance.Put ("supportsExtendedStepComments", SC.SupportsExtendedStepComments.ToString());

			SC.Company = response ["defaultCompany"].ToString ();
			SecurePersistance.Put ("company", SC.Company);

			// The session gets the deserialized list, while secure storage gets the raw JSON text
			// of the array.
			SC.Companies = JsonConvert.DeserializeObject<List<string>> (response["companies"].ToString());
			SecurePersistance.Put ("companies", response ["companies"].ToString());

			try
			{
				// Applied only when present and an integer, for example 250; otherwise the session
				// keeps its previous value, and any exception is traced rather than ending the
				// login.
				if(response.Property("maxStepValueLength") != null && response["maxStepValueLength"] != null && response["maxStepValueLength"].Type == JTokenType.Integer)
				{
					SC.MaxStepValueLength = (int)response["maxStepValueLength"];
				}
			}
			catch (Exception ex)
			{
				Mvx.Trace(MvxTraceLevel.Error, "Exception: {0}", ex.ToString());
			}
			
			SC.IsLoggedIn = true;
		}

		protected override void HandleFailResponse(JObject response, string message)
		{
			Messenger.Publish (new LoginErrorMessage (this, message));
		}

		protected override void HandleNoDataConnection(string message)
		{
			Messenger.Publish(new ConnectionErrorMessage(this));
		}

	}

}
