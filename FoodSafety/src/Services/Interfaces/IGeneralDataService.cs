using System.Threading.Tasks;
using FoodSafety.Entities;

namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// Reports, configuration and pesticide and plague lookups, and the sync on demand.
    /// </summary>
    public interface IGeneralDataService
    {
        Task InsertPdfReport(PDFReportEntity report);
        ConfigurationEntity GetConfiguration();
        ProductEntity GetPesticideDetails(string tradeName);
        string GetActiveIngredient(int? pesticideId);
        string GetPlagueOrDiseaseByBarcode(string barcode);
        Task SyncIfNetworkAvailable();
    }
}
