/*
 * Keeps the signed-in user, the chosen language and the app configuration as JSON text in the
 * platform settings store, each under its own fixed key. Each getter reads its key with empty text
 * as the default and treats blank text as unset, giving null, English or the helper default
 * configuration; otherwise it deserializes the text. Each setter serializes the value and writes
 * it, or writes empty text for a null value or blank JSON, which the getter then reads as unset.
 * The class holds no state of its own; every read and write goes through CrossSettings.Current.
 */
using System.Collections.Generic;
using FoodSafety.Common;
using FoodSafety.Common.Enums;
using FoodSafety.Entities;
using FoodSafety.Models;
using FoodSafety.Services.Interfaces;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace FoodSafety.Services
{
    /// <inheritdoc cref="IStorageService" />
    public class StorageService : IStorageService
    {
        /// <summary>
        /// The settings store is fetched again on each use; when it is null, the ?. calls skip
        /// every write and each getter gets null text, which it treats as unset.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        /// <inheritdoc />
        public UserEntity UserDetailEntity
        {
            get
            {
                // An empty stored value means no user, so null is returned.
                string appSettingsUserDetail = AppSettings?.GetValueOrDefault("settings_UserDetailKey", string.Empty);
                // Stored text that is not valid JSON for UserEntity makes DeserializeObject throw
                // rather than return null.
                return string.IsNullOrWhiteSpace(appSettingsUserDetail) ? null : JsonConvert.DeserializeObject<UserEntity>(appSettingsUserDetail);
            }
            set
            {
                // Null clears the stored user by writing empty text, which the getter reads back
                // as null.
                if (value == null)
                {
                    AppSettings?.AddOrUpdateValue("settings_UserDetailKey", string.Empty);
                    return;
                }

                string json = JsonConvert.SerializeObject(value);
                if (string.IsNullOrWhiteSpace(json))
                {
                    AppSettings?.AddOrUpdateValue("settings_UserDetailKey", string.Empty);
                    return;
                }

                AppSettings?.AddOrUpdateValue("settings_UserDetailKey", json);
            }
        }

        /// <inheritdoc />
        public SelectedLanguage SelectedLanguage
        {
            get
            {
                // The three keys are independent, so clearing the user leaves the language and the
                // configuration stored.
                string appSettingsSelectedLanguage = AppSettings?.GetValueOrDefault("settings_SelectedLanguageKey", string.Empty);
                // Stored as JSON; English is the default when nothing is stored.
                return string.IsNullOrWhiteSpace(appSettingsSelectedLanguage) ? SelectedLanguage.English : JsonConvert.DeserializeObject<SelectedLanguage>(appSettingsSelectedLanguage);
            }
            set
            {
                // An enum value cannot be null, so unlike the other setters there is no null
                // branch here.
                string json = JsonConvert.SerializeObject(value);
                if (string.IsNullOrWhiteSpace(json))
                {
                    AppSettings?.AddOrUpdateValue("settings_SelectedLanguageKey", string.Empty);
                    return;
                }

                AppSettings?.AddOrUpdateValue("settings_SelectedLanguageKey", json);
            }
        }

        /// <inheritdoc />
        public ConfigurationEntity Configuration
        {
            // Each read deserializes a new object, so changes made to a returned configuration are
            // not kept until it is assigned back.
            get
            {
                string appSettingsConfiguration = AppSettings?.GetValueOrDefault("settings_ConfigurationKey", string.Empty);
                // A missing configuration falls back to the helper default rather than null.
                return string.IsNullOrWhiteSpace(appSettingsConfiguration) ? Helpers.GetDefaultConfiguration() : JsonConvert.DeserializeObject<ConfigurationEntity>(appSettingsConfiguration);
            }
            set
            {
                // Null clears storage, so the next read returns the default configuration.
                if (value == null)
                {
                    AppSettings?.AddOrUpdateValue("settings_ConfigurationKey", string.Empty);
                    return;
                }

                string json = JsonConvert.SerializeObject(value);
                if (string.IsNullOrWhiteSpace(json))
                {
                    AppSettings?.AddOrUpdateValue("settings_ConfigurationKey", string.Empty);
                    return;
                }

                AppSettings?.AddOrUpdateValue("settings_ConfigurationKey", json);
            }
        }
    }
}
