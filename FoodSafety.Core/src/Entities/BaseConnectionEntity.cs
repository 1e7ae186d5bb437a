/*
 * Sends a JSON command through a DataConnection and turns the JSON reply into exactly one call to
 * one of three abstract handlers that subclasses implement. SendRequest posts the request, awaits
 * the reply string and passes it to HandleResponse, which reads the "response", "responseMessage"
 * and "responseData" fields. A reply that cannot be parsed, or that lacks the "response" or
 * "responseMessage" field, goes to the fail handler with an empty object and an empty message.
 */
using FoodSafety.Core.Services.DataConnection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace FoodSafety.Core.Entities
{
    public abstract class BaseConnectionEntity
    {
        protected abstract void HandlePassResponse(JObject response, string message);
        protected abstract void HandleFailResponse(JObject response, string message);
        protected abstract void HandleNoDataConnection(string message);
        /// <summary>
        /// Replaced by a new DataConnection on every SendRequest call.
        /// </summary>
        private DataConnection dataConnection;

        protected async Task SendRequest(JObject request)
        {
            dataConnection = new DataConnection();
            string result = await dataConnection.PostAsync(request);
            HandleResponse(result);
        }

        /// <summary>
        /// The "response" value picks the handler: "PASS" goes to HandlePassResponse,
        /// "NODATACONNECTION" to HandleNoDataConnection, and "FAIL" or any other non-empty value to
        /// HandleFailResponse. For example
        /// {"response":"PASS","responseMessage":"ok","responseData":{}} calls HandlePassResponse
        /// with an empty object and "ok".
        /// </summary>
        private void HandleResponse(String jsonString)
        {
            JObject root, responseData;
            string responseMessage, response;
            try
            {
                root = JObject.Parse(jsonString);
                // A missing or non-object responseData becomes an empty JObject, so the handlers
                // never receive null from here.
                responseData = root.GetValue("responseData") as JObject ?? new JObject();
                // When a field is missing, GetValue returns null and the ToString call throws the
                // NullReferenceException caught below.
                responseMessage = root.GetValue("responseMessage").ToString();
                response = root.GetValue("response").ToString();
            }
            catch (JsonReaderException)
            {
                // JsonReaderException derives from JsonException, so it has to be caught before
                // the more general JsonException clause.
                HandleFailResponse(new JObject(), "");
                return;
            }
            catch (JsonException)
            {
                HandleFailResponse(new JObject(), "");
                return;
            }
            catch (NullReferenceException)
            {
                HandleFailResponse(new JObject(), "");
                return;
            }
            if (root.Count == 0)
            {
                HandleFailResponse(new JObject(), "");
                return;
            }
            if (string.IsNullOrEmpty(response))
            {
                HandleFailResponse(new JObject(), "");
                return;
            }
            switch (response)
            {
                case "PASS":
                    HandlePassResponse(responseData, responseMessage);
                    break;
                case "FAIL":
                    HandleFailResponse(responseData, responseMessage);
                    break;
                case "NODATACONNECTION":
                    HandleNoDataConnection(responseMessage);
                    break;
                default:
                    HandleFailResponse(responseData, responseMessage);
                    break;
            }
        }
    }
}
