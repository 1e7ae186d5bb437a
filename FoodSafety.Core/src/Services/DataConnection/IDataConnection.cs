/*
 * Declares an asynchronous JSON POST returning the reply as a string, plus a host reachability
 * check.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace FoodSafety.Core.Services.DataConnection
{
	public interface IDataConnection
	{
		Task<string> PostAsync (JObject requestJObject);

		Task<bool> HostIsReachableAsync ();
	}
}
