using System;
using System.ComponentModel;
using FoodSafety.Common.Enums;
using FoodSafety.Entities;

namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// State of the running app: databases, user, language, configuration and sync flags.
    /// PropertyChanged is raised for each change, under the property's name.
    /// </summary>
    public interface IApplicationContextService : INotifyPropertyChanged
    {
        string SharedDatabasePath { get; set; }
        string UserDatabasePath { get; set; }
        UserEntity LoggedInUser { get; set; }
        SelectedLanguage SelectedLanguage { get; set; }
        ConfigurationEntity Configuration { get; set; }
        /// <summary>
        /// The device's local time.
        /// </summary>
        DateTime CurrentDateTime { get; }
        bool IsForegroundSyncing { get; set; }
        bool IsBackgroundSyncing { get; set; }
    }
}
