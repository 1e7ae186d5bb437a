/*
 * Contract for the login page view model. It holds a settable username, password, remember-me flag
 * and chosen language, plus label texts and the login and language-change commands.
 */
using FoodSafety.Common;
using FoodSafety.Common.Enums;
using Xamarin.Forms;

namespace FoodSafety.ViewModels.Interfaces
{
    public interface ILoginViewModel : IViewModel, IBaseViewModel
    {
        string Username { get; set; }
        string Password { get; set; }
        /// <summary>
        /// This has no setter, so the view model computes it and does not take it from the view.
        /// </summary>
        bool IsLoginButtonEnabled { get; }
        bool IsRememberMe { get; set; }
        /// <summary>
        /// Each language option has its own Xamarin.Forms FontAttributes, which lets the view style
        /// the two choices differently.
        /// </summary>
        FontAttributes EnglishFontAttributes { get; }
        FontAttributes SpanishFontAttributes { get; }
        SelectedLanguage SelectedLanguage { get; set; }

        AsyncRelayCommand LoginCommand { get; }
        AsyncRelayCommand ChangeLanguageCommand { get; }

        string UsernameLabelText { get; }
        string PasswordLabelText { get; }
        string RememberMeLabelText { get; }
        string LoginButtonText { get; }
        string SelectLanguageLabelText { get; }
        string ApplicationVersion { get; }

    }
}
