using System.Collections.Generic;
using FoodSafety.Entities;

namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// The lists the pickers choose from, read from the user database.
    /// </summary>
    public interface ILookupService
    {
        /// <summary>
        /// The pesticides allowed for the crop and land type of the ranch's job.
        /// </summary>
        IEnumerable<PesticideEntity> GetAllPesticideEntity(string ranchOrAlternativeRanch);
        IEnumerable<PDFRanchEntity> GetAllRanchEntityForPdfReport();
        IEnumerable<string> GetAllFinality();
        IEnumerable<string> GetAllRanches();
        IEnumerable<string> GetAllMethodOfApplication();
        IEnumerable<string> GetAllSampleLeaf();
        IEnumerable<string> GetAllPlagueOrDisease();
        IEnumerable<string> GetAllWeather();
        IEnumerable<string> GetAllInspectionMethodTypes();
    }
}
