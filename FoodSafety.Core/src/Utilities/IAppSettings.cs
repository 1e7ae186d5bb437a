/*
 * Declares settings: a read-only app id and replication interval, and a settable base URI.
 */
namespace FoodSafety.Core.Utilities
{
    public interface IAppSettings
	{
		string AppId { get; }
		string BaseUri { get; set; }

		int ReplicationInterval { get; }
	}
}
