namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// Sounds played by the platform.
    /// </summary>
    public interface ISoundService
    {
        void PlayErrorSound();
    }
}
