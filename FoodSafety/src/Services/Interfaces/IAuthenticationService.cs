using System.Threading.Tasks;
using FoodSafety.Entities;

namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// Sign-in and sign-out.
    /// </summary>
    public interface IAuthenticationService
    {
        /// <summary>
        /// Throws when the user may not sign in.
        /// </summary>
        Task IsValidUser(string userName, string encodedPassword);

        /// <summary>
        /// The user with roles from the user database, or null.
        /// </summary>
        UserEntity GetUserDetails(string userName, string encodedPassword);

        Task LogoutUser();
    }
}
