using System.Collections.Generic;
using System.Threading.Tasks;
using FoodSafety.Entities;

namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// Inspection records.
    /// </summary>
    public interface IInspectionService
    {
        /// <summary>
        /// Updates the stored record with the inspection's id, or inserts a new one unless an equal
        /// one exists; then syncs.
        /// </summary>
        Task InsertOrUpdateInspection(InspectionEntity inspection);

        /// <summary>
        /// The current user's inspections, newest first.
        /// </summary>
        Task<IEnumerable<InspectionEntity>> GetInspectionDetails();
    }
}
