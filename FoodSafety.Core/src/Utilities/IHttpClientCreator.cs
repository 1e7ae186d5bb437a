/*
 * Declares a factory method that returns an HttpClient for callers to use.
 */
using System.Net.Http;


namespace FoodSafety.Core.Utilities
{
	public interface IHttpClientCreator
	{
		HttpClient Create ();
	}
}
