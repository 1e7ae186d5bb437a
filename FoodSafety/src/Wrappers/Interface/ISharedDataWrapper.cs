namespace FoodSafety.Wrappers.Interface
{
    /// <summary>
    /// Access to the database shared by every user of the device.
    /// </summary>
    public interface ISharedDataWrapper : IDataWrapper
    {
    }
}
