namespace FoodSafety.Entities
{
    /// <summary>
    /// Scan result entity.
    /// </summary>
    public class ScanResultEntity
    {
        /// <summary>
        /// Gets or sets a value indicating if scan was successful.
        /// </summary>
        /// <value><c>true</c> if the scan was successful; otherwise, <c>false</c>.</value>
        public bool Success { get; set; }
        /// <summary>
        /// Gets or sets the scan code.
        /// </summary>
        /// <value>The scan code.</value>
        public string Code { get; set; }
    }
}
