/*
 * Saves field inspection records and lists them back for the logged-in user, converting between
 * the form's string fields and the table's nullable integers. A save either updates the row whose
 * ID matches the inspection, or runs a duplicate check, inserts a new row and writes the generated
 * id back onto the entity; both paths then sync. Listing reads the whole table, keeps the rows
 * created under the current user name, newest first, and marks those from the last six days as
 * editable.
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
    public class InspectionService : IInspectionService
    {
        private readonly IUserDataWrapper _userDataWrapper;
        private readonly IApplicationContextService _applicationContextService;
        private readonly IDisplayTextService _displayTextService;

        public InspectionService(IUserDataWrapper userDataWrapper, IApplicationContextService applicationContextService, IDisplayTextService displayTextService)
        {
            _userDataWrapper = userDataWrapper;
            _applicationContextService = applicationContextService;
            _displayTextService = displayTextService;
        }

        /// <summary>
        /// An InspectionId that matches no stored row takes the insert path; otherwise the matched
        /// row is edited in place.
        /// </summary>
        public async Task InsertOrUpdateInspection(InspectionEntity inspection)
        {
            var existingRecord = _userDataWrapper.LoadAll<FSA_INSPECTION_RECORDS>()
                                        .FirstOrDefault(x => x.ID == inspection.InspectionId);

            if (existingRecord == null)
            {
                // A duplicate must match the ranch, the ranch flag, valve, leaf, hoop, sampling
                // point and condition, plus the calendar day. The ranch is DSARANCH or
                // ALTERNATIVE_RANCH depending on IsDSARanch. Time of day is ignored, so two
                // inspections of the same spot on one day clash even when hours apart. Hoop and
                // sampling point go through the same conversion used when storing, so the
                // comparison sees the stored form.
                var duplicateRecord = _userDataWrapper.LoadAll<FSA_INSPECTION_RECORDS>()
                    .FirstOrDefault(x =>
                           (inspection.IsDSARanch ? x.DSARANCH == inspection.Ranch : x.ALTERNATIVE_RANCH == inspection.AltRanch) &&
                           x.ISRANCHAVAILABLE == inspection.IsDSARanch &&
                           x.VALVE == inspection.Valve &&
                           x.SAMPLED_LEAF == inspection.SampledLeaf &&
                           x.HOOP == (inspection.Hoop == null ? (int?)null : Helpers.ConvertStringToIntSafe(inspection.Hoop)) &&
                           x.PLAGUE_DISEASE_OR_CONDITION == inspection.PlagaOrDisease &&
                           x.INSPECTIONDATE?.Date == inspection.InspectionDate?.Date &&
                           x.SAMPLING_POINT == (inspection.SamplePoint == null ? (int?)null : Helpers.ConvertStringToIntSafe(inspection.SamplePoint))
                    );

                if (duplicateRecord != null)
                {
                    // LoggingService.Error returns early for CustomException, so this rejection is
                    // not logged if it is passed there.
                    throw new CustomException(_displayTextService.AlreadyExist);
                }

                // Only one of DSARANCH and ALTERNATIVE_RANCH is filled; the other is null. Only
                // the hours and minutes of InspectionTime are kept: 14:37:52 is stored as 14:37:00
                // on the inspection day. A null time gives midnight, and a null date gives a null
                // INSPECTIONDATE. The id from InsertAndGetId is written back onto the caller's
                // entity, so a later save of the same object updates this row rather than
                // inserting again.
                inspection.InspectionId =  _userDataWrapper.InsertAndGetId(new FSA_INSPECTION_RECORDS
                {
                    INSPECTIONDATE = inspection.InspectionDate?.Date.
                                        Add(new TimeSpan(inspection.InspectionTime?.Hours ?? default(int), inspection.InspectionTime?.Minutes ?? default(int), 0)),
                    DSARANCH = inspection.IsDSARanch ? inspection.Ranch : null,
                    ALTERNATIVE_RANCH = !inspection.IsDSARanch ? inspection.AltRanch : null,
                    ISRANCHAVAILABLE = inspection.IsDSARanch,
                    VALVE = inspection.Valve,
                    HOOP = inspection.Hoop == null ? (int?)null : Helpers.ConvertStringToIntSafe(inspection.Hoop),
                    SAMPLING_POINT = inspection.SamplePoint == null ? (int?)null : Helpers.ConvertStringToIntSafe(inspection.SamplePoint),
                    SAMPLED_LEAF = inspection.SampledLeaf,
                    PLAGUE_DISEASE_OR_CONDITION = inspection.PlagaOrDisease,
                    QUANTITY_OR_VALUE = inspection.Quantity == null ? (int?)null : Helpers.ConvertStringToIntSafe(inspection.Quantity),
                    TOTAL_SAMPLE_COUNT = inspection.TotalSampleCount == null ? (int?)null : Helpers.ConvertStringToIntSafe(inspection.TotalSampleCount),
                    PHOTO = inspection.Photo,
                    COMMENTS = inspection.Comment,
                    CREATION_DATE = _applicationContextService.CurrentDateTime,
                    CREATED_BY = _applicationContextService.LoggedInUser?.UserName,
                    LAST_UPDATED_BY = _applicationContextService.LoggedInUser?.UserName,
                    LAST_UPDATED_DATE = _applicationContextService.CurrentDateTime
                });
            }
            else
            {
                // Rewrites each field the same way as the insert path. CREATION_DATE and
                // CREATED_BY are left untouched, so the row stays listed for its original creator.
                existingRecord.INSPECTIONDATE = inspection.InspectionDate?.Date.
                                                  Add(new TimeSpan(inspection.InspectionTime?.Hours ?? default(int), inspection.InspectionTime?.Minutes ?? default(int), 0));
                existingRecord.DSARANCH = inspection.IsDSARanch ? inspection.Ranch : null;
                existingRecord.ALTERNATIVE_RANCH = !inspection.IsDSARanch ? inspection.AltRanch : null;
                existingRecord.ISRANCHAVAILABLE = inspection.IsDSARanch;
                existingRecord.VALVE = inspection.Valve;
                existingRecord.HOOP = inspection.Hoop == null ? (int?)null : Helpers.ConvertStringToIntSafe(inspection.Hoop);
                existingRecord.SAMPLING_POINT = inspection.SamplePoint == null ? (int?)null : Helpers.ConvertStringToIntSafe(inspection.SamplePoint);
                existingRecord.SAMPLED_LEAF = inspection.SampledLeaf;
                existingRecord.PLAGUE_DISEASE_OR_CONDITION = inspection.PlagaOrDisease;
                existingRecord.QUANTITY_OR_VALUE = inspection.Quantity == null ? (int?)null : Helpers.ConvertStringToIntSafe(inspection.Quantity);
                existingRecord.TOTAL_SAMPLE_COUNT = inspection.TotalSampleCount == null ? (int?)null : Helpers.ConvertStringToIntSafe(inspection.TotalSampleCount);
                existingRecord.PHOTO = inspection.Photo;
                existingRecord.COMMENTS = inspection.Comment;
                existingRecord.LAST_UPDATED_BY = _applicationContextService.LoggedInUser?.UserName;
                existingRecord.LAST_UPDATED_DATE = _applicationContextService.CurrentDateTime;

                _userDataWrapper.Update(existingRecord);
            }

            // Runs after either path, so a stored row goes to Sync at once. A thrown duplicate
            // skips the sync.
            await SyncIfNetworkAvailable();
        }

        /// <summary>
        /// The returned task is already complete because nothing is awaited. OrderByDescending,
        /// Where and Select are deferred, so the user-name filter and the editable cutoff use the
        /// values current when the result is enumerated. With no logged-in user, only rows whose
        /// CREATED_BY is null are kept. IsEditable compares full timestamps: with now at 09:00, a
        /// row from six days earlier at 08:00 is not editable and one at 10:00 is. A null date is
        /// never editable.
        /// </summary>
        public async Task<IEnumerable<InspectionEntity>> GetInspectionDetails() =>
            _userDataWrapper.LoadAll<FSA_INSPECTION_RECORDS>()
                .OrderByDescending(i => i.INSPECTIONDATE)       
                .Where(x => x.CREATED_BY == _applicationContextService.LoggedInUser?.UserName)
                .Select(x => new InspectionEntity(_displayTextService)
                {
                    InspectionId = x.ID,
                    IsDSARanch = x.ISRANCHAVAILABLE ?? default(bool),
                    Ranch = x.DSARANCH,
                    Valve = x.VALVE,
                    AltRanch = x.ALTERNATIVE_RANCH,
                    Photo = x.PHOTO,
                    IsEditable = x.INSPECTIONDATE >= _applicationContextService.CurrentDateTime.AddDays(-6),
                    Hoop = x.HOOP?.ToString(),
                    SamplePoint = x.SAMPLING_POINT?.ToString(),
                    SampledLeaf = x.SAMPLED_LEAF,
                    PlagaOrDisease = x.PLAGUE_DISEASE_OR_CONDITION,
                    Quantity = x.QUANTITY_OR_VALUE?.ToString(),
                    InspectionDate = x.INSPECTIONDATE,
                    InspectionTime = x.INSPECTIONDATE?.TimeOfDay,
                    TotalSampleCount = x.TOTAL_SAMPLE_COUNT?.ToString(),
                    Comment = x.COMMENTS
                });

        /// <summary>
        /// Passes true as the flag, as GeneralDataService does; LoggingService passes false.
        /// </summary>
        private async Task SyncIfNetworkAvailable() => await _userDataWrapper.Sync(new SyncParams
        {
            User = _applicationContextService.LoggedInUser?.UserName,
            Password = _applicationContextService.LoggedInUser?.EncodedPassword
        }, true);
    }
}
