/*
 * Reads and writes application records stored as FSA_PARTNER_DETAIL rows through the user data
 * wrapper and maps them to and from ApplicationDetailEntity. Reads either list every row newest
 * first, load one row by id, or prefill product fields from the logged-in partner's latest real
 * application. Inserting derives a land type, product label and Sunday-to-Saturday pool week from
 * the entry. It then writes one row for a "no application" entry, or one row per product, and
 * finishes by calling the wrapper's Sync with the logged-in user's credentials.
 * IsApplicationDetailValid is the separate check for same-day conflicts between application and
 * no-application rows of one partner and ranch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.Entities;
using FoodSafety.Models;
using FoodSafety.Services.Interfaces;
using FoodSafety.Wrappers.Interface;

namespace FoodSafety.Services
{
    /// <summary>
    /// Every read and write goes through _userDataWrapper; the logged-in user and the timestamps
    /// for audit fields come from _applicationContextService.
    /// </summary>
    public class ApplicationService : IApplicationService
    {
        /// <summary>
        /// Multiplier from hectares to acres; for example 10 hectares times 2.47105 gives 24.7105,
        /// which InsertApplicationDetail rounds to 24.71.
        /// </summary>
        private const double ConversionFactor = 2.47105;

        private readonly IApplicationContextService _applicationContextService;
        private readonly IDisplayTextService _displayTextService;
        private readonly IUserDataWrapper _userDataWrapper;

        /// <summary>
        /// Only stores the three dependencies; none of them is checked for null here.
        /// </summary>
        public ApplicationService(IUserDataWrapper userDataWrapper, IApplicationContextService applicationContextService, IDisplayTextService displayTextService)
        {
            _userDataWrapper = userDataWrapper;
            _applicationContextService = applicationContextService;
            _displayTextService = displayTextService;
        }

        /// <summary>
        /// Has no await, so it completes synchronously. The result is a lazy sequence, so the
        /// mapping runs only when the caller enumerates it. If LoadAll returns null, the ?. makes
        /// the result null instead of an empty sequence. Numeric UNIT, HECTARE and TEMPERATURE
        /// become strings and stay null when unset. Nullable NOAPLICACION and ISRANCHAVAILABLE
        /// become false when unset.
        /// </summary>
        public async Task<IEnumerable<ApplicationDetailEntity>> GetAllApplicationDetail()
        {
            return _userDataWrapper.LoadAll<FSA_PARTNER_DETAIL>()
                ?.OrderByDescending(i => i.CREATION_DATE)
                .Select(x => new ApplicationDetailEntity(_displayTextService)
                {
                    PartnerDetailId = x.PARTNER_DETAILID,
                    DsaRanchName = x.DSA_RANCHNAME,
                    StartDate = x.FECHA,
                    Productco = x.PRODUCTCO,
                    TotalAmount = x.UNIT?.ToString(),
                    Metrics = x.METRICS,
                    Bloques = x.BLOQUES,
                    Hectare = x.HECTARE?.ToString(),
                    SecondMetrics = x.METRICS2,
                    Variedad = x.VARIEDAD,
                    Plaga = x.PLAGA,
                    Macuinaria = x.MACUINARIA,
                    Metodo = x.METODO,
                    IntervaloDeEntrada = x.INTERVALO_DE_ENTRADA,
                    DiasACosecha = x.DIAS_A_COSECHA,
                    Pesticide = x.PESTICIDE,
                    TechnicianName = x.TECHNICIAN_NAME,
                    Temperature = x.TEMPERATURE?.ToString(),
                    WeatherCondition = x.WEATHER_CONDITION,
                    OperatorName = x.OPERATOR_NAME,
                    Finalidad = x.FINALIDAD,
                    EndDate = x.ENDDATE,
                    IsNotAnApplication = x.NOAPLICACION ?? default(bool),
                    StartDateTime = x.STARTTIME,
                    EndDateTime = x.ENDTIME,
                    AlternativeRanchIdentifier = x.ALTERNATIVERANCHIDENTIFIER,
                    IsDSARanch = x.ISRANCHAVAILABLE ?? default(bool)
                });
        }

        /// <summary>
        /// A null id means "prefill a new entry". A non-null id means "load that row". Both paths
        /// return a non-null entity, falling back to one with five empty-string product fields.
        /// </summary>
        public ApplicationDetailEntity GetApplicationDetail(int? applicationDetailId)
        {
            FSA_PARTNER_DETAIL fsaPartnerDetail;

            if (!applicationDetailId.HasValue)
            {
                // NOAPLICACION == false skips rows where the flag is true or null. Ordering by
                // LAST_UPDATE_DATE descending makes FirstOrDefault pick the most recently updated
                // match, whose product, pest, pesticide and interval values prefill the form.
                fsaPartnerDetail = _userDataWrapper.LoadAll<FSA_PARTNER_DETAIL>()?
                    .OrderByDescending(pd => pd.LAST_UPDATE_DATE)
                    .FirstOrDefault(pd => pd.PARTNER_ID == _applicationContextService.LoggedInUser?.PartnerId &&
                                          pd.NOAPLICACION == false);

                // The fallback uses empty strings rather than nulls for the five fields the
                // prefill sets. Every other property keeps its default.
                return fsaPartnerDetail == null
                    ? new ApplicationDetailEntity(_displayTextService)
                    {
                        Productco = string.Empty,
                        Plaga = string.Empty,
                        Pesticide = string.Empty,
                        IntervaloDeEntrada = string.Empty,
                        DiasACosecha = string.Empty
                    }
                    : new ApplicationDetailEntity(_displayTextService)
                    {
                        Productco = fsaPartnerDetail.PRODUCTCO,
                        Plaga = fsaPartnerDetail.PLAGA,
                        Pesticide = fsaPartnerDetail.PESTICIDE,
                        IntervaloDeEntrada = fsaPartnerDetail.INTERVALO_DE_ENTRADA,
                        DiasACosecha = fsaPartnerDetail.DIAS_A_COSECHA
                    };
            }

            // If LoadAll returns null or no row has this id, fsaPartnerDetail stays null and
            // control reaches the empty entity at the end.
            fsaPartnerDetail = _userDataWrapper.LoadAll<FSA_PARTNER_DETAIL>()?.FirstOrDefault(x => x.PARTNER_DETAILID == applicationDetailId);

            if (fsaPartnerDetail != null)
            {
                // Same field mapping as GetAllApplicationDetail, including the string conversion
                // of UNIT, HECTARE and TEMPERATURE and the false default for both nullable flags.
                return new ApplicationDetailEntity(_displayTextService)
                {
                    PartnerDetailId = fsaPartnerDetail.PARTNER_DETAILID,
                    DsaRanchName = fsaPartnerDetail.DSA_RANCHNAME,
                    StartDate = fsaPartnerDetail.FECHA,
                    Productco = fsaPartnerDetail.PRODUCTCO,
                    TotalAmount = fsaPartnerDetail.UNIT?.ToString(),
                    Metrics = fsaPartnerDetail.METRICS,
                    Bloques = fsaPartnerDetail.BLOQUES,
                    Hectare = fsaPartnerDetail.HECTARE?.ToString(),
                    SecondMetrics = fsaPartnerDetail.METRICS2,
                    Variedad = fsaPartnerDetail.VARIEDAD,
                    Plaga = fsaPartnerDetail.PLAGA,
                    Macuinaria = fsaPartnerDetail.MACUINARIA,
                    Metodo = fsaPartnerDetail.METODO,
                    IntervaloDeEntrada = fsaPartnerDetail.INTERVALO_DE_ENTRADA,
                    DiasACosecha = fsaPartnerDetail.DIAS_A_COSECHA,
                    Pesticide = fsaPartnerDetail.PESTICIDE,
                    TechnicianName = fsaPartnerDetail.TECHNICIAN_NAME,
                    Temperature = fsaPartnerDetail.TEMPERATURE?.ToString(),
                    WeatherCondition = fsaPartnerDetail.WEATHER_CONDITION,
                    OperatorName = fsaPartnerDetail.OPERATOR_NAME,
                    Finalidad = fsaPartnerDetail.FINALIDAD,
                    EndDate = fsaPartnerDetail.ENDDATE,
                    IsNotAnApplication = fsaPartnerDetail.NOAPLICACION ?? default(bool),
                    StartDateTime = fsaPartnerDetail.STARTTIME,
                    EndDateTime = fsaPartnerDetail.ENDTIME,
                    AlternativeRanchIdentifier = fsaPartnerDetail.ALTERNATIVERANCHIDENTIFIER,
                    IsDSARanch = fsaPartnerDetail.ISRANCHAVAILABLE ?? default(bool)
                };
            }

            // Reached only when an id was given but no row matched it.
            return new ApplicationDetailEntity(_displayTextService)
            {
                Productco = string.Empty,
                Plaga = string.Empty,
                Pesticide = string.Empty,
                IntervaloDeEntrada = string.Empty,
                DiasACosecha = string.Empty
            };
        }

        /// <summary>
        /// Always ends by calling SyncIfNetworkAvailable and returns its result, even when no row
        /// was inserted because the product list was empty.
        /// </summary>
        public async Task<bool> InsertApplicationDetail(ApplicationDetailEntity applicationDetail)
        {
            // The job row is matched by DSARANCH, against DsaRanchName for a DSA ranch or against
            // AlternativeRanchIdentifier otherwise. A missing match leaves fsaMobJobs null, which
            // later makes landType and productcode null.
            var fsaMobJobs = _userDataWrapper.LoadAll<FSA_MOBJOBS>()
                ?.FirstOrDefault(x => x.DSARANCH.Equals(applicationDetail.IsDSARanch
                    ? applicationDetail.DsaRanchName
                    : applicationDetail.AlternativeRanchIdentifier));

            // Groups the job's LANDTYPE into three codes using a case-insensitive current-culture
            // comparison. For example "Substrate Organic" gives "Org", "conventional" gives
            // "NonOrg" and "TRANSITION" gives "Trans". Any other value, or none, gives null.
            var landType =
                fsaMobJobs?.LANDTYPE?.Equals("NONORGANIC", StringComparison.CurrentCultureIgnoreCase) == true ||
                fsaMobJobs?.LANDTYPE?.Equals("SUBSTRATE NONORGANIC", StringComparison.CurrentCultureIgnoreCase) == true ||
                fsaMobJobs?.LANDTYPE?.Equals("CONVENTIONAL", StringComparison.CurrentCultureIgnoreCase) == true
                    ? "NonOrg"
                    : fsaMobJobs?.LANDTYPE?.Equals("ORGANIC", StringComparison.CurrentCultureIgnoreCase) == true ||
                      fsaMobJobs?.LANDTYPE?.Equals("SUBSTRATE ORGANIC", StringComparison.CurrentCultureIgnoreCase) ==
                      true
                        ? "Org"
                        : fsaMobJobs?.LANDTYPE?.Equals("TRANSITION", StringComparison.CurrentCultureIgnoreCase) == true
                            ? "Trans"
                            : null;

            // Upper-cases the job's product and removes "BERRY", so "Strawberry" becomes "STRAW".
            // PRODUCT later joins it with landType and trims, for example "STRAW Org". When both
            // are null the label is an empty string.
            var productcode = fsaMobJobs?.PRODUCT?.ToUpperInvariant().Replace("BERRY", string.Empty);

            // Both pool-week dates come from StartDate. Every row this call inserts shares them.
            GetPoolWeekDetails(applicationDetail, out var weekStart, out var weekEnd);

            // A "no application" entry writes a single row with no product, dose, time or weather
            // fields. ENDDATE is set to StartDate, so the row covers one day.
            if (applicationDetail.IsNotAnApplication)
            {
                _userDataWrapper.Insert(new FSA_PARTNER_DETAIL
                {
                    PARTNER_ID = _applicationContextService.LoggedInUser?.PartnerId ?? 0,
                    DSA_RANCHNAME = applicationDetail.IsDSARanch ? applicationDetail.DsaRanchName : null,
                    ALTERNATIVERANCHIDENTIFIER = !applicationDetail.IsDSARanch
                        ? applicationDetail.AlternativeRanchIdentifier
                        : null,
                    FECHA = applicationDetail.StartDate,
                    ENDDATE = applicationDetail.StartDate,
                    NOAPLICACION = applicationDetail.IsNotAnApplication,
                    ISRANCHAVAILABLE = applicationDetail.IsDSARanch ? true : false,
                    TIMEZONE = Helpers.GetCurrentLocalUtcTimeZoneOffset(),
                    POOLWEEKSTARTDATE = weekStart,
                    POOLWEEKENDDATE = weekEnd,
                    LANDTYPE = landType,
                    CREATION_DATE = _applicationContextService.CurrentDateTime,
                    CREATED_BY = _applicationContextService.LoggedInUser?.UserName,
                    LAST_UPDATE_DATE = _applicationContextService.CurrentDateTime,
                    LAST_UPDATED_BY = _applicationContextService.LoggedInUser?.UserName,
                    PRODUCT = $"{productcode} {landType}".Trim()
                });
            }
            else
            {
                // With no products, no row is written, but the sync still runs and its result is
                // returned.
                if (applicationDetail.ProductList.Count <= 0)
                {
                    return await SyncIfNetworkAvailable();
                }

                // Each non-null product becomes its own row. The rows repeat the shared header
                // fields (ranch, dates, times, method, operator) and differ only in product
                // fields, amounts and dose.
                foreach (var productEntity in applicationDetail.ProductList)
                {
                    if (productEntity != null)
                    {
                        // Hectare and total amount stay null when the entity's string is null.
                        // Otherwise they go through Helpers.ConvertStringToDecimalSafe.
                        var hectare = applicationDetail.Hectare == null ? default(decimal?) : Helpers.ConvertStringToDecimalSafe(applicationDetail.Hectare);
                        var totalAmount = productEntity.TotalAmount == null ? default(decimal?) : Helpers.ConvertStringToDecimalSafe(productEntity.TotalAmount);
                        // A zero or missing hectare gives null acres. This feeds the dose guard
                        // below, which then stores a null DOSIS instead of dividing by zero.
                        var acre = hectare == null || hectare == 0 ? default(decimal?) : Math.Round(hectare.Value * (decimal)ConversionFactor, 2);

                        // DOSIS is total amount per acre, computed after acres are rounded. For
                        // example a total of 50 over 10 hectares gives 24.71 acres and a dose of
                        // about 2.0235. It is null when either the total or acres is null or zero.
                        // DOSE_PER_HECTARE is the product's own Dose string converted, not derived
                        // from the total.
                        _userDataWrapper.Insert(new FSA_PARTNER_DETAIL
                        {
                            PARTNER_ID = _applicationContextService.LoggedInUser?.PartnerId ?? 0,
                            DSA_RANCHNAME = applicationDetail.IsDSARanch ? applicationDetail.DsaRanchName : null,
                            ALTERNATIVERANCHIDENTIFIER = !applicationDetail.IsDSARanch
                                ? applicationDetail.AlternativeRanchIdentifier
                                : null,
                            FECHA = applicationDetail.StartDate,
                            ENDDATE = applicationDetail.EndDate,
                            NOAPLICACION = applicationDetail.IsNotAnApplication,
                            ISRANCHAVAILABLE = applicationDetail.IsDSARanch ? true : false,
                            TIMEZONE = Helpers.GetCurrentLocalUtcTimeZoneOffset(),
                            POOLWEEKSTARTDATE = weekStart,
                            POOLWEEKENDDATE = weekEnd,
                            LANDTYPE = landType,
                            TEMPERATURE = applicationDetail.Temperature == null ? default(int?) : Helpers.ConvertStringToIntSafe(applicationDetail.Temperature),
                            STARTTIME =
                                Helpers.ConvertToDateTimeWithHoursAndMinutesOnly(applicationDetail.StartDateTime),
                            ENDTIME = Helpers.ConvertToDateTimeWithHoursAndMinutesOnly(applicationDetail.EndDateTime),
                            BLOQUES = applicationDetail.Bloques,
                            VARIEDAD = applicationDetail.Variedad,
                            METODO = applicationDetail.Metodo,
                            MACUINARIA = applicationDetail.Macuinaria,
                            TECHNICIAN_NAME = applicationDetail.TechnicianName,
                            WEATHER_CONDITION = applicationDetail.WeatherCondition,
                            OPERATOR_NAME = applicationDetail.OperatorName,
                            FINALIDAD = applicationDetail.Finalidad,
                            PESTICIDE = productEntity.ActiveIngredient,
                            PRODUCTCO = productEntity.TradeName,
                            METRICS = productEntity.MeasureUnit1,
                            METRICS2 = productEntity.MeasureUnit2,
                            PLAGA = productEntity.PestReason,
                            INTERVALO_DE_ENTRADA = productEntity.ReEntryInterval,
                            DIAS_A_COSECHA = productEntity.PreHarvestInterval,
                            ACRES = acre,
                            HECTARE = hectare,
                            DOSIS = totalAmount == null || totalAmount == 0 || acre == null || acre == 0 ? default(decimal?) : totalAmount / acre,
                            DOSE_PER_HECTARE = productEntity.Dose == null ? default(decimal?) : Helpers.ConvertStringToDecimalSafe(productEntity.Dose),
                            UNIT = totalAmount,
                            CREATION_DATE = _applicationContextService.CurrentDateTime,
                            CREATED_BY = _applicationContextService.LoggedInUser?.UserName,
                            LAST_UPDATE_DATE = _applicationContextService.CurrentDateTime,
                            LAST_UPDATED_BY = _applicationContextService.LoggedInUser?.UserName,
                            PRODUCT = $"{productcode} {landType}".Trim()
                        });
                    }
                }
            }

            // Runs after the no-application insert or after the product loop.
            return await SyncIfNetworkAvailable();
        }

        /// <summary>
        /// Returns true when no existing row of the logged-in partner conflicts on the same ranch
        /// and calendar day. Only the Date part of FECHA and StartDate is compared. The ranch is
        /// matched by DSA_RANCHNAME for a DSA ranch and by ALTERNATIVERANCHIDENTIFIER otherwise.
        /// </summary>
        public bool IsApplicationDetailValid(ApplicationDetailEntity applicationDetail)
        {
            // A "no application" entry is blocked by any row that day, whether it is an
            // application or another no-application row.
            if (applicationDetail.IsNotAnApplication)
            {
                return (applicationDetail.IsDSARanch
                    ? _userDataWrapper.LoadAll<FSA_PARTNER_DETAIL>()
                        .FirstOrDefault(pd =>
                            pd?.PARTNER_ID == _applicationContextService.LoggedInUser?.PartnerId &&
                            pd?.DSA_RANCHNAME == applicationDetail.DsaRanchName &&
                            pd?.FECHA.Date == applicationDetail.StartDate.Date)
                    : _userDataWrapper.LoadAll<FSA_PARTNER_DETAIL>()
                        .FirstOrDefault(pd =>
                            pd?.PARTNER_ID == _applicationContextService.LoggedInUser?.PartnerId &&
                            pd?.ALTERNATIVERANCHIDENTIFIER == applicationDetail.AlternativeRanchIdentifier &&
                            pd?.FECHA.Date == applicationDetail.StartDate.Date)) == null;
            }

            // A real application is blocked only by a no-application row that day (NOAPLICACION ==
            // true). Several application rows on one day are allowed.
            return (applicationDetail.IsDSARanch
                ? _userDataWrapper.LoadAll<FSA_PARTNER_DETAIL>()
                    .FirstOrDefault(pd =>
                        pd?.PARTNER_ID == _applicationContextService.LoggedInUser?.PartnerId &&
                        pd?.DSA_RANCHNAME == applicationDetail.DsaRanchName &&
                        pd?.FECHA.Date == applicationDetail.StartDate.Date &&
                        pd?.NOAPLICACION == true)
                : _userDataWrapper.LoadAll<FSA_PARTNER_DETAIL>()
                    .FirstOrDefault(pd =>
                        pd?.PARTNER_ID == _applicationContextService.LoggedInUser?.PartnerId &&
                        pd?.ALTERNATIVERANCHIDENTIFIER == applicationDetail.AlternativeRanchIdentifier &&
                        pd?.FECHA.Date == applicationDetail.StartDate.Date &&
                        pd?.NOAPLICACION == true)) == null;
        }

        /// <summary>
        /// DayOfWeek counts from Sunday as 0, so the week runs Sunday to Saturday. A Wednesday
        /// start (3) moves back three days to Sunday, and the end is six days later. AddDays keeps
        /// StartDate's time of day in both values.
        /// </summary>
        private static void GetPoolWeekDetails(ApplicationDetailEntity applicationDetail, out DateTime weekStart,
            out DateTime weekEnd)
        {
            weekStart = applicationDetail.StartDate.AddDays(-(int)applicationDetail.StartDate.DayOfWeek);
            weekEnd = weekStart.AddDays(6);
        }

        /// <summary>
        /// Sends the logged-in user's name and encoded password to the wrapper's Sync with the flag
        /// true, and returns whatever Sync reports. Both credentials are null when no user is
        /// logged in.
        /// </summary>
        private async Task<bool> SyncIfNetworkAvailable()
        {
            return await _userDataWrapper.Sync(new SyncParams
            {
                User = _applicationContextService.LoggedInUser?.UserName,
                Password = _applicationContextService.LoggedInUser?.EncodedPassword
            }, true);
        }
    }
}
