/*
 * Backs the settings screen by showing the connection URL from IAppSettings and offering two
 * commands: done closes the screen, and change-URL publishes ShowUrlSettingsMessage, leaving the
 * editing to whichever subscriber handles it. Messenger, AppSettings and both commands are created
 * on first access.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using FoodSafety.Core.Messages;
using FoodSafety.Core.Utilities;

namespace FoodSafety.Core.ViewModels
{
	public class SettingsViewModel : BaseViewModel
	{

        private IMvxMessenger messenger;
        public IMvxMessenger Messenger
        {
            get
            {
                messenger = messenger ?? Mvx.Resolve<IMvxMessenger>();
                return messenger;
            }
        }
		private IAppSettings appSettings;
		public IAppSettings AppSettings {
			get {
				appSettings = appSettings ?? Mvx.Resolve<IAppSettings>();
				return appSettings;
			}
		}

		MvxCommand settingsDoneCommand;
		public IMvxCommand SettingsDoneCommand {
			get {
				settingsDoneCommand = settingsDoneCommand ?? new MvxCommand(DoSettingsDone);
				return settingsDoneCommand;
			}
		}
		MvxCommand settingsChangeUrlCommand;
		public IMvxCommand SettingsChangeUrlCommand {
			get {
				settingsChangeUrlCommand = settingsChangeUrlCommand ?? new MvxCommand(DoSettingsChangeUrl);
				return settingsChangeUrlCommand;
			}
		}

		string connectionUrl;
		public string ConnectionUrl {
			get {
				// Each read returns AppSettings.BaseUri afresh; the setter stores its value and
				// raises a change notification, which makes bindings read BaseUri again.
				connectionUrl = AppSettings.BaseUri;
				return connectionUrl;
			}
			set {
				connectionUrl = value;
				RaisePropertyChanged (() => ConnectionUrl);
			}
		}

		void DoSettingsDone()
		{
			Close (this);
		}

		void DoSettingsChangeUrl()
		{
			Messenger.Publish (new ShowUrlSettingsMessage (this));
		}




	}
}
