using FoodSafety.Core.Utilities;
using Cirrious.CrossCore;
using System;
using System.Net;
using System.Text;
using System.Net.Http;
using System.IO;
using System.Net.NetworkInformation;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Plugin.DeviceInfo;


namespace FoodSafety.Core.Services.DataConnection
{
	/// <summary>
	/// Every outcome, including a bad URL or no connection, comes back as a JSON string in the
	/// server's reply shape, with "response" carrying the status, so callers parse a reply instead
	/// of catching exceptions.
	/// </summary>
	public class DataConnection : IDataConnection
	{
		private IHttpClientCreator clientCreator;

		// shared between all class instances to avoid enterprise proxy multiple login
		private static HttpClient httpClient;
		IAppSettings appSettings;

		private Uri BaseUrl { get; set; }
		private string RequestString { get; set; }


		private IHttpClientCreator ClientCreator
		{
			get
			{
				clientCreator = clientCreator ?? Mvx.Resolve<IHttpClientCreator>();
				return clientCreator;
			}
		}



		private HttpClient HttpClient
		{
			get
			{
				// One client serves every instance. Its BaseAddress is fixed from BaseUrl on first
				// use, but each post passes BaseUrl explicitly, so a later URL change still takes
				// effect.
				httpClient = httpClient ?? SetUpClient(ClientCreator);
				return httpClient;
			}
		}


		private HttpClient SetUpClient(IHttpClientCreator creator)
		{
			var c = clientCreator.Create();

			c.BaseAddress = BaseUrl;
			c.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
			// When this one-minute limit expires, PostAsync throws TaskCanceledException, which
			// PostData turns into a null response.
			c.Timeout = new TimeSpan(0, 1, 0);

			return c;
		}

		private IAppSettings AppSettings
		{
			get
			{
				appSettings = appSettings ?? Mvx.Resolve<IAppSettings>();
				return appSettings;
			}
		}


		/// <summary>
		/// Method to post a request to the default server
		/// </summary>
		/// <param name="request">Request.</param>
		public async Task<string> PostAsync(JObject request)
		{

			try
			{
                // The URL is re-read from settings on every call. It must be set before
                // PostStringAsync, because PostData posts to BaseUrl.
                BaseUrl = new Uri(AppSettings.BaseUri);
			}
			catch (Exception e) when (e is NullReferenceException || e is ArgumentNullException)
			{
				// base uri property does not exist - something wrong with shared preferences
				Mvx.Trace(e.StackTrace);
				return FailedNoUrlResponse().ToString();
			}
			catch (Exception ex)
			{
				// base uri string is incorrectly formatted
				Mvx.Trace(ex.StackTrace);
				return FailedUrlResponse().ToString();
			}

			// JObject.Add throws if the key already exists, so the caller's request must not
			// already hold these keys, and the same JObject cannot be posted twice.
			request.Add("appId", AppSettings.AppId);
			request.Add("version", CrossDeviceInfo.Current.AppVersion);
			request.Add("deviceId", CrossDeviceInfo.Current.Id);

			return await PostStringAsync(request.ToString());
		}



		/// <summary>
		/// Posts data to server after it has been validated, and returns result as a string
		/// </summary>
		/// <param name="requestString">Request string.</param>
		async Task<string> PostStringAsync(string requestString)
		{
			// PostData reads the body from this property, so it must be set before that call.
			RequestString = requestString;

			string responseString;

			try
			{
				var response = await PostData();
				// PostData returns null on any failure, so reading Content throws the
				// NullReferenceException caught below.
				responseString = await response.Content.ReadAsStringAsync();
			}
			catch (WebException e)
			{
				// catches no network connection errors
				responseString = FailedSendOrTimeoutResponse(e).ToString();
			}
			catch (IOException ex)
			{
				// channel can't be used / communication port error or HTTP request cancelled (both timeouts)
				responseString = FailedTimeoutResponse(ex).ToString();
			}
			catch (NullReferenceException npE)
			{
				responseString = FailedTimeoutResponse(npE).ToString();
			}
			return responseString;

		}




		/// <summary>
		/// Verifies whether the server can be reached by sending it a ping request.
		/// </summary>
		/// <returns></returns>
		public async Task<bool> HostIsReachableAsync()
		{
			try
			{
				return await TryHostAsync();
			}
			catch (Exception ex)
			{
				// A non-JSON reply or a missing "response" key throws inside TryHostAsync and is
				// counted as unreachable.
				return false;
			}
		}




		/// <summary>
		/// Pings the server to check for connectivity.
		/// </summary>
		async Task<bool> TryHostAsync()
		{
			var result = await PingServerAsync();
			JObject data = JObject.Parse(result);
			// GetValue returns null when the key is absent, which makes ToString throw.
			string qResult = data.GetValue("response").ToString();
			return (qResult == "PASS");
		}




		/// <summary>
		/// Sends an asynchronous ping command to the server
		/// </summary>
		async Task<string> PingServerAsync()
		{
			JObject request = new JObject();
			request.Add("command", "ping");
			// The ping uses a fixed appId and skips PostAsync, so no version or device details are
			// added.
			request.Add("appId", "TESTAPP");

			try
			{
				BaseUrl = new Uri(AppSettings.BaseUri);
			}
			catch (NullReferenceException e)
			{
				// base uri property does not exist - something wrong with shared preferences
				Mvx.Trace(e.StackTrace);
				return FailedNoUrlResponse().ToString();
			}
			catch (Exception ex)
			{
				// base uri string is incorrectly formatted
				Mvx.Trace(ex.StackTrace);
				return FailedUrlResponse().ToString();
			}

			return await PostStringAsync(request.ToString());
		}


		// returns a correctly formatted "no data connection" response (as application data interprets it)
		private static JObject FailedSendOrTimeoutResponse(WebException e)
		{
			// The empty responseData keeps the shape callers expect from a real reply.
			JObject response = new JObject();
			response.Add("responseData", "");
			response.Add("responseMessage", e.Status.ToString());
			response.Add("response", "NODATACONNECTION");
			return response;
		}

		/// <summary>
		/// The message is the same whatever exception is passed in.
		/// </summary>
		private static JObject FailedTimeoutResponse(Exception e)
		{
			JObject response = new JObject();
			response.Add("responseData", "");
			response.Add("responseMessage", "No data connection!");
			response.Add("response", "NODATACONNECTION");
			return response;
		}

		private static JObject FailedUrlResponse()
		{
			JObject response = new JObject();
			response.Add("responseData", "");
			response.Add("responseMessage", "Problem with URL format");
			response.Add("response", "FAIL");
			return response;
		}

		private static JObject FailedNoUrlResponse()
		{
			JObject response = new JObject();
			response.Add("responseData", "");
			response.Add("responseMessage", "Empty URL");
			response.Add("response", "FAIL");
			return response;
		}

		async Task<HttpResponseMessage> PostData()
		{
			var content = new StringContent(RequestString, Encoding.UTF8, "application/json");

			HttpResponseMessage webResponse;

			try
			{
				webResponse = await HttpClient.PostAsync(BaseUrl, content);
		
			}
			catch (TaskCanceledException ex)
			{
				Mvx.Trace(ex.StackTrace);
				webResponse = null;
			}
			catch (Exception ex)
			{
				Mvx.Trace(ex.StackTrace);
				webResponse = null;
			}

			return webResponse;
		}




	}
}
