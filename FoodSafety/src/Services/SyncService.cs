/*
 * Maintains the per-user SQLite database around a sync. UpdateSyncedStatus flags each
 * partner-detail row not yet synced as synced. DeleteRecordsOutOfPoolWeek removes unsynced rows
 * whose end falls outside the current Sunday-to-Saturday week and replaces each one with an
 * FSA_EXCEPTIONS row recording what was removed. The week is computed in local time from a clock
 * value fetched over HTTP from a configured URL, and a failure to get that value throws. Each
 * public method opens its own connection on the given path and disposes it on return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.Models;
using FoodSafety.Services.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace FoodSafety.Services
{
    /// <inheritdoc />
    public class SyncService : ISyncService
    {
        private readonly IApplicationContextService _applicationContextService;
        private readonly IDeviceInfoService _deviceInfoService;

        /// <summary>
        /// Initializes the SyncService Class.
        /// </summary>
        /// <param name="applicationContextService">The ApplicationContextService Instance.</param>
        /// <param name="deviceInfoService">The DeviceInfoService Instance.</param>
        public SyncService(IApplicationContextService applicationContextService, IDeviceInfoService deviceInfoService)
        {
            _applicationContextService = applicationContextService;
            _deviceInfoService = deviceInfoService;
        }

        /// <inheritdoc />
        public void UpdateSyncedStatus(string userDatabasePath)
        {
            using (SQLiteConnection dataBaseConnection = new SQLiteConnection(userDatabasePath))
            {
                // Reads the whole table into memory and filters there; a null ISSYNCED counts as
                // unsynced.
                List<FSA_PARTNER_DETAIL> fsaPartnerDetails = dataBaseConnection.Table<FSA_PARTNER_DETAIL>().ToList().Where(x => !(x.ISSYNCED ?? false))?.ToList();
                if (fsaPartnerDetails != null && fsaPartnerDetails.Any())
                {
                    foreach (FSA_PARTNER_DETAIL fsaPartnerDetail in fsaPartnerDetails)
                    {
                        fsaPartnerDetail.ISSYNCED = true;
                        dataBaseConnection.Update(fsaPartnerDetail);
                    }
                }
            }
        }

        /// <inheritdoc />
        public async Task<bool> DeleteRecordsOutOfPoolWeek(string userDatabasePath)
        {
            // Runs only when a configuration exists and pool-week deletion is not turned off. A
            // false return means nothing was deleted.
            if (_applicationContextService.Configuration == null || _applicationContextService.Configuration?.IsPoolWeekDeleteEnabled == false)
            {
                return false;
            }

            using (SQLiteConnection dataBaseConnection = new SQLiteConnection(userDatabasePath))
            {
                // Both the source table and FSA_CONFIGURATION must exist; otherwise nothing is
                // touched and false is returned.
                if (!TableExists("FSA_PARTNER_DETAIL", dataBaseConnection))
                {
                    return false;
                }

                if (!TableExists("FSA_CONFIGURATION", dataBaseConnection))
                {
                    return false;
                }

                // .Value cannot fail here, because GetServerDateTime throws instead of returning
                // null. Its exceptions propagate to the caller.
                var poolWeekStartDateTime = (await GetServerDateTime()).Value.ToLocalTime();
                // Steps back to Sunday at midnight, since Sunday is DayOfWeek 0; e.g. Wednesday
                // 14:30 minus 3 days gives Sunday, and .Date sets the time to 00:00.
                poolWeekStartDateTime = poolWeekStartDateTime.AddDays(-(int)poolWeekStartDateTime.DayOfWeek).Date;
                // Seven days later minus one minute puts the end of the week at Saturday 23:59.
                DateTime poolWeekEndDateTime = poolWeekStartDateTime.AddDays(7).Subtract(TimeSpan.FromMinutes(1));

                // Get Records which fall outside the pool week.
                var recordsToBeDeleted = dataBaseConnection.Table<FSA_PARTNER_DETAIL>().ToList().Where(x => !(x.ISSYNCED ?? false) && (x.ENDDATE.Add(x.ENDTIME.GetValueOrDefault().TimeOfDay) < poolWeekStartDateTime
                || x.ENDDATE.Add(x.ENDTIME.GetValueOrDefault().TimeOfDay) > poolWeekEndDateTime))?.ToList();
                // The end compared above is ENDDATE plus ENDTIME's time of day, or ENDDATE at
                // midnight when ENDTIME is null. Synced rows are never selected.
                if (recordsToBeDeleted != null && recordsToBeDeleted.Any())
                {
                    foreach (FSA_PARTNER_DETAIL record in recordsToBeDeleted)
                    {
                        // The exception row is built from the record before the record is deleted,
                        // then inserted. True is returned once at least one row has been replaced.
                        FSA_EXCEPTIONS recordToBeInserted = RecordsExceptions(record);
                        dataBaseConnection.Delete(record);
                        dataBaseConnection.Insert(recordToBeInserted);
                    }

                    return true;
                }

                return false;
            }
        }

        private async Task<DateTime?> GetServerDateTime()
        {
            // A blank time URL throws InvalidDataException instead of falling back to the device
            // clock.
            if (string.IsNullOrWhiteSpace(_applicationContextService.Configuration?.UTCAPIURL))
            {
                throw new InvalidDataException();
            }

            DateTime? utcTime = null;
            using (HttpClient client = new HttpClient())
            {
                var response = await client.GetAsync(_applicationContextService.Configuration?.UTCAPIURL);
                // A non-success status leaves utcTime null, which also ends in
                // InvalidDataException below.
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    // The response body is parsed as a JSON date value.
                    utcTime = JsonConvert.DeserializeObject<DateTime>(json);
                }
            }

            if (!utcTime.HasValue)
            {
                throw new InvalidDataException();
            }

            return utcTime;
        }

        private FSA_EXCEPTIONS RecordsExceptions(FSA_PARTNER_DETAIL record)
        {
            // Resolved through the service locator at call time; a null service leaves MESSAGE
            // null.
            IDisplayTextService displayTextService = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDisplayTextService>();
            // DSA_RANCH takes DSA_RANCHNAME when ISRANCHAVAILABLE is true, and
            // ALTERNATIVERANCHIDENTIFIER when it is false or null. REC_DEL_DATE and TIMEZONE come
            // from the current context and device, not from the record.
            return new FSA_EXCEPTIONS
            {
                NOAPPLICACION = record.NOAPLICACION,
                TIMEZONEOFFSET = record.TIMEZONE,
                PARTNER_ID = record.PARTNER_ID,
                DSA_RANCH = record.ISRANCHAVAILABLE ?? false ? record.DSA_RANCHNAME : record.ALTERNATIVERANCHIDENTIFIER,
                CREATED_BY = record.CREATED_BY,
                CREATION_DATE = record.CREATION_DATE,
                LAST_UPDATED_By = record.LAST_UPDATED_BY,
                LAST_UPDATE_DATE = record.LAST_UPDATE_DATE,
                REC_DEL_DATE = _applicationContextService.CurrentDateTime,
                MESSAGE = displayTextService?.RecordsDeleted,
                TIMEZONE = _deviceInfoService.GetTimeZone()
            };
        }

        private static bool TableExists(string tableName, SQLiteConnection connection)
        {
            // The name is bound as a parameter, and ExecuteScalar reads the first column of the
            // first match. Any row therefore means the table exists, and no row gives null.
            string strQry = "SELECT * FROM sqlite_master WHERE type = 'table' AND name = ?";
            return connection.CreateCommand(strQry, tableName).ExecuteScalar<string>() != null;
        }
    }
}
