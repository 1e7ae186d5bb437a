using System.Collections.Generic;

namespace FoodSafety.Entities
{
    /// <summary>
    /// Represents the 'partner' table.
    /// </summary>
    public class UserEntity
    {
        public string UserName { get; set; }
        public string EncodedPassword { get; set; }
        /// <summary>
        /// Gets or sets the partner identifier.
        /// </summary>
        /// <value>The partner identifier.</value>
        public int PartnerId { get; set; }
        /// <summary>
        /// Roles below is not stored in the table and stays null until it is assigned.
        /// </summary>
        public string EmailId { get; set; }

        #region Not Mapped To DB.

        /// <summary>
        /// gets or sets the partner roles.
        /// </summary>
        /// <value>The roles.</value>
        public List<string> Roles { get; set; }
        #endregion
    }
}
