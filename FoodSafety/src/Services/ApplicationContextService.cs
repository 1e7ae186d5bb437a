/*
 * Holds the app's shared state: both database paths, the logged-in user, the language, the
 * configuration and the two sync flags. Every setter stores the value and raises a change
 * notification, even when the new value equals the old one, so listeners react to every
 * assignment. CurrentDateTime is computed on each read and raises no notification.
 */
using System;
using FoodSafety.Common;
using FoodSafety.Common.Enums;
using FoodSafety.Entities;
using FoodSafety.Services.Interfaces;

namespace FoodSafety.Services
{
    /// <inheritdoc cref="IApplicationContextService" />
    public class ApplicationContextService : BaseNotifyPropertyChanged, IApplicationContextService
    {
        private string _sharedDatabasePath;
        private string _userDatabasePath;
        private UserEntity _loggedInUser;
        private SelectedLanguage _selectedLanguage;
        private ConfigurationEntity _configuration;
        /// <summary>
        /// The foreground and background sync flags are independent; nothing here stops both from
        /// being true at once.
        /// </summary>
        private bool _isForegroundSyncing;
        private bool _isBackgroundSyncing;

        public string SharedDatabasePath
        {
            get => _sharedDatabasePath;
            set
            {
                _sharedDatabasePath = value;
                OnPropertyChanged(nameof(SharedDatabasePath));
            }
        }

        /// <summary>
        /// The user data wrapper opens this file whenever it changes.
        /// </summary>
        public string UserDatabasePath
        {
            get => _userDatabasePath;
            set
            {
                _userDatabasePath = value;
                OnPropertyChanged(nameof(UserDatabasePath));
            }
        }

        public UserEntity LoggedInUser
        {
            get => _loggedInUser;
            set
            {
                // A null user is accepted and notified like any other value.
                _loggedInUser = value;
                OnPropertyChanged(nameof(LoggedInUser));
            }
        }

        /// <summary>
        /// The display texts reload their translations whenever this changes.
        /// </summary>
        public SelectedLanguage SelectedLanguage
        {
            get => _selectedLanguage;
            set
            {
                _selectedLanguage = value;
                OnPropertyChanged(nameof(SelectedLanguage));
            }
        }

        public ConfigurationEntity Configuration
        {
            get => _configuration;
            set
            {
                _configuration = value;
                OnPropertyChanged(nameof(Configuration));
            }
        }

        /// <summary>
        /// Local time, read fresh on every access, so two reads within one operation can differ.
        /// </summary>
        public DateTime CurrentDateTime => DateTime.Now;

        public bool IsForegroundSyncing
        {
            get => _isForegroundSyncing;
            set
            {
                _isForegroundSyncing = value;
                OnPropertyChanged(nameof(IsForegroundSyncing));
            }
        }

        public bool IsBackgroundSyncing
        {
            get => _isBackgroundSyncing;
            set
            {
                _isBackgroundSyncing = value;
                OnPropertyChanged(nameof(IsBackgroundSyncing));
            }
        }
    }
}
