using FoodSafety.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FoodSafety.Wrappers.Interface
{
    /// <summary>
    /// Access to the local store for entities of any type, plus sync with the server.
    /// </summary>
    public interface IDataWrapper
    {
        /// <summary>
        /// Load all records of given type in the database
        /// </summary>
        IList<T> LoadAll<T>() where T:new();

        /// <summary>
        /// Insert item in the database
        /// </summary>
        void Insert(object item);

        /// <summary>
        /// Update item in the database
        /// </summary>
        void Update(object item);

        /// <summary>
        /// Delete item from the database
        /// </summary>
        void Delete(object item);

        /// <summary>
        /// Returns whether the sync succeeded; syncNow asks for an immediate sync instead of a
        /// deferred one.
        /// </summary>
        Task<bool> Sync(SyncParams syncParams, bool syncNow = true);
    }

}
