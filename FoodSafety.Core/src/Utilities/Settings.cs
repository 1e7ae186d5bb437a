/*
 * Holds the app settings. The server base address is read from and written to secure storage under
 * the key "serverData", and that storage is resolved from the Mvx container on first use. The
 * replication interval and the app id are fixed values.
 */
using FoodSafety.Core.Services;
using Cirrious.CrossCore;
using FoodSafety.Core.Entities;
namespace FoodSafety.Core.Utilities
{
    public class Settings : IAppSettings
    {
        private ISecurePersistance securePersistance;
        private ISecurePersistance SecurePersistance
        {
            get
            {
                securePersistance = securePersistance ?? Mvx.Resolve<ISecurePersistance>();
                return securePersistance;
            }
        }

        private string baseUri = string.Empty;
        public string BaseUri
        {
            get
            {
                // The value is re-read from storage on every get, and a null result keeps the last
                // cached value, which starts out empty; the setter writes only to storage.
                baseUri = SecurePersistance.Value("serverData") ?? baseUri;
                return baseUri;
            }
            set
            {
                SecurePersistance.Put("serverData", value);
            }
        }

        public int ReplicationInterval
        {
            get
            {
                return 300000;
            }
        }
        
        public string AppId
        {
            get { return "FOODSAFETY"; }
        }
    }
}
