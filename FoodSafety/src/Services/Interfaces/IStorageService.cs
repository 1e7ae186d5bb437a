using FoodSafety.Common.Enums;
using FoodSafety.Entities;

namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// What the app keeps in the device settings between runs.
    /// </summary>
    public interface IStorageService
    {
        /// <summary>
        /// The remembered user, or null.
        /// </summary>
        UserEntity UserDetailEntity { get; set; }
        SelectedLanguage SelectedLanguage { get; set; }
        ConfigurationEntity Configuration { get; set; }
    }
}
