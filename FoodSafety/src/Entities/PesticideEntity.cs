namespace FoodSafety.Entities
{
    /// <summary>
    /// Represents the 'Pesticide' table.
    /// </summary>
    public class PesticideEntity
    {
        /// <summary>
        /// Gets or sets the pesticide name.
        /// </summary>
        /// <value>The pesticide name.</value>
        public string PesticideName { get; set; }
        /// <summary>
        /// Gets or sets the pesticide identifier.
        /// </summary>
        /// <value>The pesticide identifier.</value>
        public int PesticideId { get; set; }
    }
}
