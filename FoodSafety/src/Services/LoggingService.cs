/*
 * Reports exceptions to App Center Crashes and writes each one as an error row to the user
 * database, then syncs. Rows raised before a user is logged in and a database path is set wait in
 * an in-memory queue. The queue is flushed after the next row that can be written. It lives only
 * in this instance, so queued rows are never persisted on their own.
 */
using FoodSafety.Models;
using FoodSafety.Services.Interfaces;
using FoodSafety.Common;
using FoodSafety.Wrappers.Interface;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Zumero;

namespace FoodSafety.Services
{
    public class LoggingService : ILoggingService
    {
        private readonly IApplicationContextService _applicationContextService;
        private readonly IUserDataWrapper _userDataWrapper;
        private readonly IDeviceInfoService _deviceInfoService;
        /// <summary>
        /// Errors still waiting for a logged-in user and a database path, oldest first.
        /// </summary>
        private readonly List<FSA_ERRORTABLE> _errorsNotInsertedToDb;

        public LoggingService(IUserDataWrapper userDataWrapper, IApplicationContextService applicationContextService, IDeviceInfoService deviceInfoService)
        {
            _userDataWrapper = userDataWrapper;
            _applicationContextService = applicationContextService;
            _deviceInfoService = deviceInfoService;
            _errorsNotInsertedToDb = new List<FSA_ERRORTABLE>();
        }

        public void Error(Exception exception,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0, string userName = "")
        {
            // A CustomException is neither tracked nor stored, and a null exception does nothing.
            if (exception is Common.CustomException)
            {
                return;
            }

            if (exception != null)
            {
                // The caller's userName is only a fallback for when no user is logged in. It
                // labels the crash report but does not let the row be stored.
                var user = _applicationContextService.LoggedInUser?.UserName ?? userName;

                if (!string.IsNullOrWhiteSpace(user))
                {
                    Crashes.TrackError(exception, new Dictionary<string, string>
                    {
                        {"User", user }
                    });
                }
                else
                {
                    Crashes.TrackError(exception, null);
                }

                // A ZumeroException keeps its full ToString in MESSAGE: type, message, inner
                // exceptions and stack trace. Other exceptions keep only Message.
                var error = new FSA_ERRORTABLE 
                        {
                            CLASS = sourceFilePath,
                            DATETIME = Helpers.ConvertToServerDateTime(_applicationContextService.CurrentDateTime),
                            LINENUMBER = sourceLineNumber.ToString(),
                            MESSAGE = exception is ZumeroException ? exception.ToString() : exception.Message,
                            METHOD = memberName,
                            SOURCE = exception.Source,
                            STACKTRACE = exception.StackTrace,
                            USERID = user,
                            APP_VERSION = _deviceInfoService.ApplicationVersion(),
                            OS = Device.RuntimePlatform,
                            OS_VERSION = _deviceInfoService.OSVersion(),
                            BUILD_NUMBER = _deviceInfoService.BuildNumber()
                        };

                // Either missing piece queues the row and returns before any sync.
                if (_applicationContextService.LoggedInUser == null || string.IsNullOrWhiteSpace(_applicationContextService.UserDatabasePath))
                {
                    _errorsNotInsertedToDb.Add(error);
                    return;
                }

                _userDataWrapper.Insert(error);

                // The current error is inserted first, so queued rows land after it.
                InsertPreviouslyNotInsertedRecordsToDb();

               // The sync runs on the thread pool and Error returns without waiting for it; the
               // task is handed to Helpers.LogTaskExceptions.
               Helpers.LogTaskExceptions(Task.Run(SyncData));
            }
        }

        private async Task SyncData() => await _userDataWrapper.Sync(new Models.SyncParams
        {
            User = _applicationContextService.LoggedInUser?.UserName,
            Password = _applicationContextService.LoggedInUser?.EncodedPassword
        }, false);

      

        /// <summary>
        /// Inserts from the head of the queue and removes a row only after Insert returns. If an
        /// insert throws, that row stays first in the queue, and the exception leaves Error before
        /// the sync starts.
        /// </summary>
        private void InsertPreviouslyNotInsertedRecordsToDb()
        {
            if (_errorsNotInsertedToDb == null || _errorsNotInsertedToDb?.Count == 0)
            {
                return;
            }

            while (_errorsNotInsertedToDb?.Count > 0)
            {
                _userDataWrapper.Insert(_errorsNotInsertedToDb[0]);
                _errorsNotInsertedToDb?.RemoveAt(0);
            }
        }
    }
}
