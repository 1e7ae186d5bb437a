using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CommonServiceLocator;
using FoodSafety.Common.Enums;
using FoodSafety.Entities;
using FoodSafety.Models;
using FoodSafety.Services.Interfaces;
using FoodSafety.Wrappers.Interface;
using Zumero;

namespace FoodSafety.Common
{
    /// <summary>
    /// Conversions, the default configuration, the last-sync text and error handling shared by the
    /// services and view models.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// The device's offset from UTC now, e.g. "-06:00" or "+05:30".
        /// </summary>
        public static string GetCurrentLocalUtcTimeZoneOffset()
        {
            var offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
            return (offset < TimeSpan.Zero ? "-" : "+") + offset.ToString(@"hh\:mm");
        }

        /// <summary>
        /// Text typed in the current culture; text that is not a number gives 0.
        /// </summary>
        public static decimal ConvertStringToDecimalSafe(string value)
        {
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out var result) ? result : 0;
        }

        /// <summary>
        /// Text that is not a whole number gives 0.
        /// </summary>
        public static int ConvertStringToIntSafe(string value)
        {
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.CurrentCulture, out var result) ? result : 0;
        }

        /// <summary>
        /// Drops seconds and below: 14:37:50.5 becomes 14:37:00 on the same day.
        /// </summary>
        public static DateTime? ConvertToDateTimeWithHoursAndMinutesOnly(DateTime? dateTime)
        {
            return dateTime?.Date.Add(new TimeSpan(dateTime.Value.Hour, dateTime.Value.Minute, 0));
        }

        /// <summary>
        /// The server keeps its times in UTC.
        /// </summary>
        public static DateTime? ConvertToServerDateTime(DateTime dateTime)
        {
            return dateTime.ToUniversalTime();
        }

        /// <summary>
        /// Used until a configuration row has been synced: no pool-week archiving and no update
        /// prompt.
        /// </summary>
        public static ConfigurationEntity GetDefaultConfiguration()
        {
            return new ConfigurationEntity
            {
                SyncInterval = 15,
                DefaultBarcodeScanner = DefaultBarcodeScanner.ZXingNet,
                IsPoolWeekDeleteEnabled = false,
                BuildNumberOnServer = string.Empty
            };
        }

        /// <summary>
        /// For tasks nobody awaits: a fault is logged instead of being lost.
        /// </summary>
        public static void LogTaskExceptions(this Task task)
        {
            task.ContinueWith(t =>
            {
                foreach (var exception in t.Exception.Flatten().InnerExceptions)
                {
                    try
                    {
                        ServiceLocator.Current.GetInstance<ILoggingService>().Error(exception);
                    }
                    catch (Exception loggingException)
                    {
                        Console.WriteLine(exception + Environment.NewLine + loggingException);
                    }
                }
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Stamps the current time as the user's last sync in the shared database. A user not yet
        /// stored there (the first sign-in) gets the time when the sign-in stores the user.
        /// </summary>
        public static void UpdateLastSyncedTime(string user, string password)
        {
            var sharedDataWrapper = ServiceLocator.Current.GetInstance<ISharedDataWrapper>();
            var sharedData = sharedDataWrapper.LoadAll<FSA_SHAREDDATA>()
                ?.FirstOrDefault(x => x.USERNAME == user && x.PASSWORD == password);

            if (sharedData == null)
            {
                return;
            }

            sharedData.LASTSYNCTIME = ServiceLocator.Current.GetInstance<IApplicationContextService>().CurrentDateTime;
            sharedDataWrapper.Update(sharedData);
        }

        /// <summary>
        /// The logged-in user's last sync as the list pages show it: today, yesterday or a date,
        /// with the time. Empty when the user has never synced.
        /// </summary>
        public static string GetFormattedSyncTime(IApplicationContextService applicationContextService)
        {
            var userName = applicationContextService.LoggedInUser?.UserName;
            var lastSyncTime = ServiceLocator.Current.GetInstance<ISharedDataWrapper>().LoadAll<FSA_SHAREDDATA>()
                ?.FirstOrDefault(x => x.USERNAME == userName)?.LASTSYNCTIME;

            if (lastSyncTime == null)
            {
                return string.Empty;
            }

            var displayTextService = ServiceLocator.Current.GetInstance<IDisplayTextService>();
            var time = lastSyncTime.Value.ToString("hh:mm tt");
            var today = applicationContextService.CurrentDateTime.Date;

            if (lastSyncTime.Value.Date == today)
            {
                return string.Format(displayTextService.LastSyncedToday, time);
            }

            if (lastSyncTime.Value.Date == today.AddDays(-1))
            {
                return string.Format(displayTextService.LastSyncedYesterday, time);
            }

            return string.Format(displayTextService.LastSyncedSomeDay, lastSyncTime.Value.ToString("M/d/yyyy"), time);
        }

        /// <summary>
        /// The text shown to the user for an error: a CustomException's own message, the display
        /// text for a sync or network failure, else the exception's message.
        /// </summary>
        public static string GenerateUserFriendlyErrorMessage(this Exception exception)
        {
            if (exception is CustomException)
            {
                return exception.Message;
            }

            if (exception is ZumeroException || exception is HttpRequestException || exception is WebException)
            {
                var displayTextService = ServiceLocator.Current.GetInstance<IDisplayTextService>();
                var message = exception.Message ?? string.Empty;

                if (exception is ZumeroException && message.IndexOf("authentication", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return displayTextService.AuthenticationFailed;
                }

                if (message.IndexOf("permission", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return displayTextService.PermissionDenied;
                }

                if (message.IndexOf("deadlock", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return displayTextService.TooManyDeadlocks;
                }

                return displayTextService.NetworkConnectionFailed;
            }

            return exception.Message;
        }
    }
}
