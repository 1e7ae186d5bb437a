/*
 * Declares string storage by key: read, write, and a parameterless ContainsKey check.
 */
namespace FoodSafety.Core.Services
{
    public interface ISecurePersistance
	{		
        bool ContainsKey();
        string Value(string key);
        void Put(string key, string value);
    }
}
