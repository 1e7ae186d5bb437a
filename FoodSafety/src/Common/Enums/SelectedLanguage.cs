namespace FoodSafety.Common.Enums
{
    /// <summary>
    /// The two languages of the user interface.
    /// </summary>
    public enum SelectedLanguage
    {
        English,
        Spanish
    }
}
