/*
 * Plain settings holder with no change notification; UTCAPIURL is a public field, unlike the other
 * members, which are properties.
 */
using FoodSafety.Common.Enums;

namespace FoodSafety.Entities
{
    public class ConfigurationEntity
    {
        public int? SyncInterval { get; set; }
        public DefaultBarcodeScanner DefaultBarcodeScanner { get; set; }
        public string UTCAPIURL;
        public bool IsPoolWeekDeleteEnabled { get; set; }
        public string BuildNumberOnServer { get; set; }
    }
}
