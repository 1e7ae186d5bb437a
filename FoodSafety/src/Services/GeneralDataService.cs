/*
 * Reads reference tables and writes report requests through the user data wrapper, shaping rows
 * into entities for callers. Each lookup loads the whole table with LoadAll and takes the first
 * matching row in memory, so when keys repeat the first row returned wins. The write path stamps
 * its row with the logged-in user, the current time and the selected language from the application
 * context, then calls Sync with that user's name and encoded password.
 */
using FoodSafety.Entities;
using FoodSafety.Models;
using FoodSafety.Services.Interfaces;
using FoodSafety.Common;
using FoodSafety.Wrappers.Interface;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FoodSafety.Services
{
    public class GeneralDataService : IGeneralDataService
    {
        private readonly IUserDataWrapper _userDataWrapper;
        private readonly IApplicationContextService _applicationContextService;
        private readonly IDisplayTextService _displayTextService;

        public GeneralDataService(IUserDataWrapper userDataWrapper, IApplicationContextService applicationContextService, IDisplayTextService displayTextService)
        {
            _userDataWrapper = userDataWrapper;
            _applicationContextService = applicationContextService;
            _displayTextService = displayTextService;
        }

        /// <summary>
        /// Stores the request with PROCESSED set to false, then syncs it. With no logged-in user
        /// the user-name fields stay null and USER_ID falls back to 0. LANGUAGE is 1 for English
        /// and 0 for any other selection.
        /// </summary>
        public async Task InsertPdfReport(PDFReportEntity report)
        {
            _userDataWrapper.Insert(new FSA_PDFREPORT
            {
                CREATION_DATE = _applicationContextService.CurrentDateTime,
                CREATED_BY = _applicationContextService.LoggedInUser?.UserName,
                EMAIL = report.Email,
                FROMDATE = report.FromDate,
                TODATE = report.ToDate,
                RANCH = report.Ranch,
                LAST_UPDATED_BY = _applicationContextService.LoggedInUser?.UserName,
                LAST_UPDATE_DATE = _applicationContextService.CurrentDateTime,
                USERNAME = _applicationContextService.LoggedInUser?.UserName,
                USER_ID = _applicationContextService.LoggedInUser?.PartnerId ?? default(int),
                LANGUAGE = _applicationContextService.SelectedLanguage == Common.Enums.SelectedLanguage.English ? 1 : 0,
                PROCESSED = false,
                TIMEZONE = Helpers.GetCurrentLocalUtcTimeZoneOffset()
            });

            await SyncIfNetworkAvailable();
        }

        /// <summary>
        /// SyncInterval is always 15, whatever the row holds. A DEFAULTBARCODESCANNER of "zxing" in
        /// any letter case gives ZXing, and any other value, null included, gives ZXingNet. The
        /// build number comes from the running platform's column, or is an empty string on other
        /// platforms. With no row, or a null table, the Helpers defaults are returned.
        /// </summary>
        public ConfigurationEntity GetConfiguration()
        {
            var config = _userDataWrapper.LoadAll<FSA_CONFIGURATION>()?.FirstOrDefault();

            if (config != null)
            {
                return new ConfigurationEntity
                {
                     SyncInterval = 15,
                     DefaultBarcodeScanner = string.Equals(config.DEFAULTBARCODESCANNER, "ZXING", System.StringComparison.CurrentCultureIgnoreCase) ? Common.Enums.DefaultBarcodeScanner.ZXing : Common.Enums.DefaultBarcodeScanner.ZXingNet,
                     BuildNumberOnServer = Device.RuntimePlatform == Device.Android ? config.ANDROID_BUILD_NUMBER : Device.RuntimePlatform == Device.iOS ? config.IOS_BUILD_NUMBER : string.Empty,
                     IsPoolWeekDeleteEnabled = config.ISOUTOFPOOLWEEKDELETEENABLED ?? false,
                     UTCAPIURL = config.UTCTIMEURL
                };
            }

            return Helpers.GetDefaultConfiguration();
        }

        /// <summary>
        /// Matches the trade name exactly and case-sensitively against PESTICIDE_NAME. Returns null
        /// when nothing matches or when the table loads as null.
        /// </summary>
        public ProductEntity GetPesticideDetails(string tradeName)
        {
            var pesticide = _userDataWrapper.LoadAll<FSA_PESTICIDE>()
                                   ?.FirstOrDefault(x => x.PESTICIDE_NAME == tradeName);

            if (pesticide != null)
            {
                return new ProductEntity(_displayTextService)
                {
                    PestReason = pesticide.PLAGA,
                    MeasureUnit2 = pesticide.MEASURING_UNIT2,
                    ReEntryInterval = pesticide.INTERVALO_DE_ENTRADA,
                    PreHarvestInterval = pesticide.DIAS_A_COSECHA
                };
            }

            return null;
        }

        /// <summary>
        /// Returns null both for a null table and for no matching row, so callers can't tell the
        /// two apart.
        /// </summary>
        public string GetActiveIngredient(int? pesticideId)
        {
            var activeIngredients = _userDataWrapper.LoadAll<FSA_ACTIVEINGREDIENT>();

            if (activeIngredients == null)
            {
                return null;
            }
           
            return activeIngredients.FirstOrDefault(x => x.PESTICIDEID == pesticideId)?.ACTIVEINGREDIENT;
        }

        /// <summary>
        /// The barcode is compared with SCIENTIFIC_NAME. English selects DESCRIPTION_EN and every
        /// other language selects DESCRIPTION_ES. A missing match yields null.
        /// </summary>
        public string GetPlagueOrDiseaseByBarcode(string barcode)
        {
            var plagueOrDisease = _userDataWrapper.LoadAll<FSA_PLAGUES_DISEASES>()
                                                  .FirstOrDefault(x => x.SCIENTIFIC_NAME == barcode);

            return _applicationContextService.SelectedLanguage == Common.Enums.SelectedLanguage.English ? plagueOrDisease?.DESCRIPTION_EN : plagueOrDisease?.DESCRIPTION_ES;
        }

        /// <summary>
        /// Both credentials are null when nobody is logged in.
        /// </summary>
        public async Task SyncIfNetworkAvailable() => await _userDataWrapper.Sync(new SyncParams
        {
            User = _applicationContextService.LoggedInUser?.UserName,
            Password = _applicationContextService.LoggedInUser?.EncodedPassword
        }, true);
    }
}
