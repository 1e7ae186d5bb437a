/*
 * Pairs an email address with its label, which is read from the injected display text service each
 * time EmailText is accessed.
 */
using FoodSafety.Services.Interfaces;

namespace FoodSafety.Entities
{
    public class EmailEntity
    {
        private readonly IDisplayTextService _displayTextService;

        public EmailEntity(IDisplayTextService displayTextService)
        {
            _displayTextService = displayTextService;
        }

        public string Email { get; set; }
        public string EmailText
        {
            get
            {
                return _displayTextService.Email;
            }
        }
    }
}
