using System.Collections.Generic;
using System.Threading.Tasks;
using FoodSafety.Entities;

namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// Pesticide application records.
    /// </summary>
    public interface IApplicationService
    {
        Task<IEnumerable<ApplicationDetailEntity>> GetAllApplicationDetail();
        ApplicationDetailEntity GetApplicationDetail(int? applicationDetailId);
        /// <summary>
        /// Inserts a row per product (one row for a "no application" day), then syncs.
        /// </summary>
        Task<bool> InsertApplicationDetail(ApplicationDetailEntity applicationDetail);
        bool IsApplicationDetailValid(ApplicationDetailEntity applicationDetail);
    }
}
