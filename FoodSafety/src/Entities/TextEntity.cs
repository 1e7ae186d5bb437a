namespace FoodSafety.Entities
{
    /// <summary>
    /// Text entity.
    /// </summary>
    public class TextEntity
    {
        /// <summary>
        /// Gets or sets the spanish text.
        /// </summary>
        /// <value>The spanish text.</value>
        public string SpanishText { get; set; }
        /// <summary>
        /// Gets or sets the english text.
        /// </summary>
        /// <value>The english text.</value>
        public string EnglishText { get; set; }
    }
}
