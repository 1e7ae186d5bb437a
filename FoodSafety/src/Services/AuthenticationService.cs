/*
 * Signs users in and out against a remote sync service, with a local shared store of credentials
 * for offline use. When the network is up, IsValidUser syncs with the given credentials and then
 * saves them with a sync time. When it is down, the credentials must match a saved record before
 * the login time is refreshed. GetUserDetails builds the session user from the partner and role
 * tables, and LogoutUser syncs one last time before clearing session and stored state.
 */
using FoodSafety.Common;
using FoodSafety.Entities;
using FoodSafety.Models;
using FoodSafety.Services.Interfaces;
using FoodSafety.Wrappers.Interface;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace FoodSafety.Services
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly IApplicationContextService _applicationContextService;
        private readonly IDisplayTextService _displayTextService;
        private readonly INetworkService _networkService;
        private readonly ISharedDataWrapper _sharedDataWrapper;
        private readonly IStorageService _storageService;

        private readonly IUserDataWrapper _userDataWrapper;

        public AuthenticationService(
            INetworkService networkService,
            IUserDataWrapper userDataWrapper,
            ISharedDataWrapper sharedDataWrapper,
            IApplicationContextService applicationContextService,
            IStorageService storageService,
            IDisplayTextService displayTextService)
        {
            _networkService = networkService;
            _userDataWrapper = userDataWrapper;
            _sharedDataWrapper = sharedDataWrapper;
            _applicationContextService = applicationContextService;
            _storageService = storageService;
            _displayTextService = displayTextService;
        }

        /// <summary>
        /// If Sync throws while online, the exception propagates and the shared record is not
        /// written or updated. An offline login can only succeed for credentials saved by an
        /// earlier login.
        /// </summary>
        public async Task IsValidUser(string userName, string encodedPassword)
        {
            if (_networkService.IsNetworkConnected)
            {
                await _userDataWrapper.Sync(new SyncParams { User = userName, Password = encodedPassword });
                InsertOrUpdateUserInSharedDb(userName, encodedPassword, true);
            }
            else
            {
                if (!AuthenticateOffline(userName, encodedPassword))
                {
                    // Reached offline when no saved record has exactly this username and password,
                    // for example on a user's first login on the device.
                    throw new CustomException(_displayTextService.FirstTimeUserConnectToInternet);
                }

                InsertOrUpdateUserInSharedDb(userName, encodedPassword, false);
            }
        }

        /// <summary>
        /// The username match ignores case under the current culture, but the password must match
        /// exactly. Returns null when no partner matches.
        /// </summary>
        public UserEntity GetUserDetails(string userName, string encodedPassword)
        {
            var partner = _userDataWrapper.LoadAll<FSA_PARTNERS>()
                ?.FirstOrDefault(x => string.Equals(x?.PRODUCTOR, userName, StringComparison.CurrentCultureIgnoreCase) && string.Equals(x?.PASSWORD, encodedPassword));

            if (partner != null)
            {
                // Role names are de-duplicated, so two role rows with the same name for this
                // partner give one entry.
                var roles = _userDataWrapper.LoadAll<FSA_USERROLE>()
                    .Where(x => x?.PARTNERID == partner.PARTNERID)
                    .Select(x => x.ROLENAME)
                    .Distinct()
                    .ToList();

                return new UserEntity
                {
                    UserName = userName,
                    EncodedPassword = encodedPassword,
                    PartnerId = partner.PARTNERID,
                    EmailId = partner.EMAILADDRESS,
                    Roles = roles
                };
            }

            return null;
        }

        public async Task LogoutUser()
        {
            // The finally block clears session state even when the final sync throws. The
            // exception still reaches the caller afterwards.
            try
            {
                await _userDataWrapper.Sync(new SyncParams { User = _applicationContextService.LoggedInUser?.UserName, Password = _applicationContextService.LoggedInUser?.EncodedPassword });
            }
            finally
            {
                // The chained assignment sets both the stored user detail and the logged-in user
                // to null.
                _storageService.UserDetailEntity = _applicationContextService.LoggedInUser = null;
                _storageService.Configuration = null;
                _applicationContextService.UserDatabasePath = string.Empty;
            }
        }

        /// <summary>
        /// Unlike GetUserDetails, the username here is compared with exact, case-sensitive string
        /// equality.
        /// </summary>
        private bool AuthenticateOffline(string userName, string encodedPassword)
        {
            return _sharedDataWrapper.LoadAll<FSA_SHAREDDATA>()?.FirstOrDefault(x => x.USERNAME == userName && x.PASSWORD == encodedPassword) != null;
        }

        /// <summary>
        /// Upserts keyed on the exact username and always overwrites the password and last login
        /// time. An offline login keeps the previous sync time, and a new record created offline
        /// gets a null sync time.
        /// </summary>
        private void InsertOrUpdateUserInSharedDb(string userName, string encodedPassword, bool isSynced)
        {
            var sharedData = _sharedDataWrapper.LoadAll<FSA_SHAREDDATA>()?.FirstOrDefault(x => x.USERNAME == userName);
            var currentDate = _applicationContextService.CurrentDateTime;

            if (sharedData == null)
            {
                _sharedDataWrapper.Insert(new FSA_SHAREDDATA { USERNAME = userName, PASSWORD = encodedPassword, LASTLOGGEDIN = currentDate, LASTSYNCTIME = isSynced ? currentDate : (DateTime?)null });
            }
            else
            {
                sharedData.PASSWORD = encodedPassword;
                sharedData.LASTLOGGEDIN = currentDate;
                sharedData.LASTSYNCTIME = isSynced ? currentDate : sharedData.LASTSYNCTIME;

                _sharedDataWrapper.Update(sharedData);
            }
        }
    }
}
