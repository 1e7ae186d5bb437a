/*
 * Serves the pick-lists shown in the app by reading each lookup table through the user-data
 * wrapper and projecting rows to strings or small entities. Pesticides are narrowed by ranch: the
 * first visible job row for that ranch supplies a product and land type, which form a key searched
 * for in each pesticide's PERMITIDO_PARA text. Any step that finds nothing falls back to the full
 * pesticide list. Sample-leaf and plague lists choose English or Spanish columns from the context
 * service's SelectedLanguage, and inspection types come from fixed lists. Methods that use ?. turn
 * a null table into a null result, and the LINQ projections are deferred until enumerated.
 */
using FoodSafety.Entities;
using FoodSafety.Models;
using FoodSafety.Services.Interfaces;
using FoodSafety.Wrappers.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace FoodSafety.Services
{
    /// <inheritdoc cref="ILookupService" />
    public class LookupService : ILookupService
    {
        /// <summary>
        /// Read for SelectedLanguage each time a localized list is enumerated, because the language
        /// test sits inside the deferred Select.
        /// </summary>
        private readonly IApplicationContextService _applicationContextService;
        /// <summary>
        /// Source of every lookup table in this class, read through LoadAll.
        /// </summary>
        private readonly IUserDataWrapper _userDataWrapper;
        /// <summary>
        /// Initializes the LookupService Class.
        /// </summary>
        /// <param name="userDataWrapper">The UserDataWrapper Instance.</param>
        /// <param name="applicationContextService">The ApplicationContextService Instance.</param>
        public LookupService(IUserDataWrapper userDataWrapper, IApplicationContextService applicationContextService)
        {
            _userDataWrapper = userDataWrapper;
            _applicationContextService = applicationContextService;
        }

        /// <inheritdoc />
        public IEnumerable<PesticideEntity> GetAllPesticideEntity(string ranchOrAlternativeRanch)
        {
            // A null, empty or whitespace ranch skips the filter and returns every pesticide.
            if (string.IsNullOrWhiteSpace(ranchOrAlternativeRanch))
            {
                return AllPesticides();
            }

            // Takes the first job row that is visible and whose DSARANCH equals the ranch,
            // ignoring case. Hidden rows never match, and a null job table also leads to the
            // fallback below.
            FSA_MOBJOBS fsaMobJobs = _userDataWrapper.LoadAll<FSA_MOBJOBS>()?.FirstOrDefault(x => x.DSARANCH.Equals(ranchOrAlternativeRanch, StringComparison.CurrentCultureIgnoreCase) && x.ISVISIBLE);
            if (fsaMobJobs == null)
            {
                return AllPesticides();
            }

            // Builds the key matched against PERMITIDO_PARA, e.g. PRODUCT "Strawberry" with
            // LANDTYPE "NONORGANIC" gives "straw nonorg". NONORGANIC is tested before ORGANIC
            // because it contains it. The Replace calls work on the upper-cased text, so a
            // LANDTYPE like "Organic" gives "org" too.
            string permitidoPara = (fsaMobJobs.PRODUCT.ToLowerInvariant().Replace("berry", string.Empty) +
                                    " " +
                                    (fsaMobJobs.LANDTYPE.ToUpperInvariant().Contains("NONORGANIC")
                                        ? fsaMobJobs.LANDTYPE.ToUpperInvariant().Replace("NONORGANIC", "NonOrg")
                                        : fsaMobJobs.LANDTYPE.ToUpperInvariant().Contains("ORGANIC")
                                            ? fsaMobJobs.LANDTYPE.ToUpperInvariant().Replace("ORGANIC", "Org")
                                            : string.Empty)).ToLowerInvariant();
            // The key always holds the joining space, so it is blank only when the product reduces
            // to nothing and the land type is neither kind; e.g. PRODUCT "berry" with LANDTYPE
            // "Conventional" gives " " and falls back. Otherwise an unmatched land type leaves a
            // trailing space, e.g. "Raspberry" gives "rasp ".
            if (!string.IsNullOrWhiteSpace(permitidoPara))
            {
                // Both sides are lower-cased and matched as a substring, so "straw org" matches
                // "Straw Org / Rasp Org" but not "Straw NonOrg", which keeps the two land types
                // apart. Gives null when the pesticide table is null.
                return _userDataWrapper.LoadAll<FSA_PESTICIDE>()?
                            .Where(x => x.PERMITIDO_PARA.ToLowerInvariant().Contains(permitidoPara))
                            .Select(x => new PesticideEntity
                            {
                                PesticideName = x.PESTICIDE_NAME,
                                PesticideId = x.PESTICIDEID
                            });
            }

            return AllPesticides();
        }

        /// <inheritdoc />
        public IEnumerable<PDFRanchEntity> GetAllRanchEntityForPdfReport()
        {
            IEnumerable<string> ranches = GetAllRanches();
            // Each ranch becomes an unselected entry for the PDF report picker; a null ranch list
            // passes through as null.
            return ranches?.Select(x => new PDFRanchEntity
            {
                Name = x,
                IsSelected = false
            });
        }

        /// <inheritdoc />
        public IEnumerable<string> GetAllFinality()
        {
            // One PURPOSEOFAPP per purpose row, duplicates kept; null when the table is null.
            return _userDataWrapper.LoadAll<FSA_PURPOSE>()?.Select(x => x.PURPOSEOFAPP);
        }

        /// <inheritdoc />
        public IEnumerable<string> GetAllRanches()
        {
            // Only the first partner row is read, and its RANCHO text is split on commas without
            // trimming, so "A, B" yields "A" and " B". Null when there is no row or RANCHO is
            // null.
            return _userDataWrapper.LoadAll<FSA_PARTNERS>()?.FirstOrDefault()?.RANCHO?.Split(',');
        }

        /// <inheritdoc />
        public IEnumerable<string> GetAllMethodOfApplication()
        {
            return _userDataWrapper.LoadAll<FSA_METHODTYPE>().Select(x => x.MACHINERY);
        }

        /// <inheritdoc />
        public IEnumerable<string> GetAllSampleLeaf()
        {
            // English picks LEAF_DESCRIPTION_EN and any other language the Spanish column. The
            // language is read per row when the result is enumerated, not when the method is
            // called.
            return _userDataWrapper.LoadAll<FSA_SAMPLED_LEAF>()?.Select(x => _applicationContextService.SelectedLanguage == Common.Enums.SelectedLanguage.English ? x.LEAF_DESCRIPTION_EN : x.LEAF_DESCRIPTION_ES);
        }

        /// <inheritdoc />
        public IEnumerable<string> GetAllPlagueOrDisease()
        {
            return _userDataWrapper.LoadAll<FSA_PLAGUES_DISEASES>()?.Select(x => _applicationContextService.SelectedLanguage == Common.Enums.SelectedLanguage.English ? x.DESCRIPTION_EN : x.DESCRIPTION_ES);
        }

        /// <inheritdoc />
        public IEnumerable<string> GetAllWeather()
        {
            // CONDITION_MX is returned whatever the selected language.
            return _userDataWrapper.LoadAll<FSA_WEATHERCONDITION>().Select(x => x.CONDITION_MX);
        }

        /// <inheritdoc />
        public IEnumerable<string> GetAllInspectionMethodTypes()
        {
            // Built fresh on each call, with five entries for English and five for any other
            // language.
            List<string> inspectionTypeList = new List<string>();
            if (_applicationContextService.SelectedLanguage == Common.Enums.SelectedLanguage.English)
            {
                inspectionTypeList.Add("Plague");
                inspectionTypeList.Add("Sampled Leaf");
                inspectionTypeList.Add("Sampling Point");
                inspectionTypeList.Add("Hoop");
                inspectionTypeList.Add("Valve");
            }
            else
            {
                inspectionTypeList.Add("Plaga");
                inspectionTypeList.Add("Hoja Muestreada");
                inspectionTypeList.Add("Punto de Muestreo");
                inspectionTypeList.Add("Tunnel");
                inspectionTypeList.Add("Válvula / Llave");
            }

            return inspectionTypeList;
        }

        /// <summary>
        /// Fallback for GetAllPesticideEntity: every pesticide row mapped to its name and id, or
        /// null when the table is null.
        /// </summary>
        private IEnumerable<PesticideEntity> AllPesticides()
        {
            return _userDataWrapper.LoadAll<FSA_PESTICIDE>()?.Select(x => new PesticideEntity
            {
                PesticideName = x.PESTICIDE_NAME,
                PesticideId = x.PESTICIDEID
            });
        }
    }
}
