using System;
using System.Threading.Tasks;
using FoodSafety.Entities;
using ZXing.Mobile;

namespace FoodSafety.Common
{
    /// <summary>
    /// Opens the camera scanner and reports what it read. Closing the scanner without a code
    /// gives the "Scanning Canceled!" text; a scanner failure gives an unsuccessful result.
    /// </summary>
    public static class BarcodeHelper
    {
        public static async Task<ScanResultEntity> Scan()
        {
            try
            {
                var result = await new MobileBarcodeScanner().Scan(new MobileBarcodeScanningOptions { TryHarder = true });
                return new ScanResultEntity { Success = true, Code = result?.Text ?? "Scanning Canceled!" };
            }
            catch (Exception exception)
            {
                return new ScanResultEntity { Success = false, Code = exception.Message };
            }
        }
    }
}
