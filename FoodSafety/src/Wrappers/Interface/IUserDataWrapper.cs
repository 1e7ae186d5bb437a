namespace FoodSafety.Wrappers.Interface
{
    /// <summary>
    /// Adds an insert that returns the ID of the new row.
    /// </summary>
    public interface IUserDataWrapper : IDataWrapper
    {
        /// <summary>
        /// Insert item in the database and return its ID
        /// </summary>
        int InsertAndGetId(object item);
    }
}
