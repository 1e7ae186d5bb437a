namespace FoodSafety.Common.Enums
{
    /// <summary>
    /// The barcode scanner the configuration names.
    /// </summary>
    public enum DefaultBarcodeScanner
    {
        ZXing,
        ZXingNet
    }
}
