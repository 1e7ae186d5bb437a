/*
 * Runs a background sync for each user listed in the shared database. SyncAllUsersData returns
 * without work when offline, when the shared database path is blank, or when a foreground or
 * background sync is already running. Otherwise it syncs users one after another while
 * IsBackgroundSyncing is held. For each user it opens that user's database, prunes unsynced
 * records outside the pool week, runs the Zumero sync with the stored credentials, logs timing to
 * App Center Analytics, marks unsynced rows as synced and records the last sync time. An exception
 * from any user stops the remaining users and is rethrown after the flag is cleared.
 */
using FoodSafety.Models;
using FoodSafety.Services.Interfaces;
using FoodSafety.Wrappers.Interface;
using Microsoft.AppCenter.Analytics;
using System;
using FoodSafety.Common;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Zumero;

namespace FoodSafety.Services
{
    /// <inheritdoc cref="IUserDataSyncService" />
    public class UserDataSyncService : IUserDataSyncService
    {
        private readonly IApplicationContextService _applicationContextService;
        private readonly INetworkService _networkService;
        private readonly ISharedDataWrapper _sharedDataWrapper;
        private readonly ISyncService _syncService;
        private readonly ISQLiteManagerService _sqLiteManagerService;

        /// <summary>
        /// Initializes the UserDataSyncService Class.
        /// </summary>
        /// <param name="sharedDataWrapper">The ISharedDataWrapper Instance.</param>
        /// <param name="applicationContextService">The IApplicationContextService Instance.</param>
        /// <param name="networkService">The INetworkService Instance.</param>
        /// <param name="syncService">The ISyncService Instance.</param>
        /// <param name="sqLiteManagerService">The ISQLiteManagerService Instance.</param>
        public UserDataSyncService(ISharedDataWrapper sharedDataWrapper, IApplicationContextService applicationContextService, INetworkService networkService, ISyncService syncService, ISQLiteManagerService sqLiteManagerService)
        {
            _sharedDataWrapper = sharedDataWrapper;
            _applicationContextService = applicationContextService;
            _networkService = networkService;
            _syncService = syncService;
            _sqLiteManagerService = sqLiteManagerService;
        }

        /// <inheritdoc />
        public async Task SyncAllUsersData()
        {
            try
            {
                if (!_networkService.IsNetworkConnected)
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(_applicationContextService.SharedDatabasePath))
                {
                    return;
                }

                if (_applicationContextService.IsForegroundSyncing || _applicationContextService.IsBackgroundSyncing)
                {
                    return;
                }

                var users = _sharedDataWrapper.LoadAll<FSA_SHAREDDATA>();
                // A null user list leaves the flag untouched and syncs nobody.
                if (users != null)
                {
                    // Set before the loop so a foreground sync started meanwhile sees it; the catch
                    // clears it on errors too.
                    _applicationContextService.IsBackgroundSyncing = true;
                    foreach (var user in users)
                    {
                        // Awaited one at a time, so users sync in sequence and a failure for one
                        // skips every user after it.
                        await SyncDataForUser(user);
                    }

                    _applicationContextService.IsBackgroundSyncing = false;
                }
            }
            catch
            {
                // Clears the flag whatever failed, including in the guard checks above, then
                // rethrows so the caller sees the error.
                _applicationContextService.IsBackgroundSyncing = false;
                throw;
            }
        }

        private async Task SyncDataForUser(FSA_SHAREDDATA user)
        {
            // Gets the path of the user's database by USERNAME; a blank path skips this user.
            var userDatabasePath = _sqLiteManagerService.CreateUserDatabase(user.USERNAME);
            if (string.IsNullOrWhiteSpace(userDatabasePath))
            {
                return;
            }

            SyncParams syncParams = new SyncParams
            {
                User = user.USERNAME,
                Password = user.PASSWORD
            };

            // Users with a blank name or password are skipped before any record is deleted.
            if (string.IsNullOrWhiteSpace(syncParams.User) || string.IsNullOrWhiteSpace(syncParams.Password))
            {
                return;
            }

            // Pruning runs before the sync and its boolean result is ignored. A failure to fetch
            // the clock value throws, aborting this user and every later one.
            await _syncService.DeleteRecordsOutOfPoolWeek(userDatabasePath);
            var startTime = _applicationContextService.CurrentDateTime;
            // The synchronous Zumero call runs on a pool thread. URL, file and scheme come from
            // SyncParams' static members, and the credentials come from this user.
            await Task.Run(() => { ZumeroClient.Sync(userDatabasePath, string.Empty, SyncParams.URL, SyncParams.DBFile, SyncParams.Scheme, syncParams.User, syncParams.Password); });
            var endTime = _applicationContextService.CurrentDateTime;
            // Start and end bracket only the Zumero call, not the pruning.
            TrackSyncEvent(syncParams.User, startTime, endTime);
            // Reached only when Sync returned without throwing, so rows are marked synced only
            // after a completed sync.
            _syncService.UpdateSyncedStatus(userDatabasePath);
            Helpers.UpdateLastSyncedTime(syncParams.User, syncParams.Password);
        }

        private void TrackSyncEvent(string user, DateTime startTime, DateTime endTime)
        {
            // Times use the en-US full date/time pattern "F" whatever the device culture, while
            // Total Seconds uses "G" in the current culture. Network Type is empty unless cellular
            // is the only connection.
            Analytics.TrackEvent("Syncing Time in BackGround", new Dictionary<string, string>
            {
                { "Start Time", $"{startTime.ToString("F", CultureInfo.CreateSpecificCulture("en-US"))}" },
                { "End Time", $"{endTime.ToString("F", CultureInfo.CreateSpecificCulture("en-US"))}" },
                { "Total Seconds", $"{(endTime - startTime).TotalSeconds:G}" },
                { "User", user },
                { "Active Connection Types", _networkService.ActiveConnectionTypes},
                { "Network Type", _networkService.GetNetworkType()}
            });
        }
    }
}
