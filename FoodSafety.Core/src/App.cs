/*
 * Sets up the dependency container and the first screen. Service classes are registered by a
 * naming convention, and the login view model is registered as the start.
 */
using Cirrious.CrossCore;
using Cirrious.CrossCore.IoC;
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using FoodSafety.Core.Services;
using FoodSafety.Core.ViewModels;

namespace FoodSafety.Core
{
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            // Each creatable type whose name ends in "Service" is registered under its interfaces
            // and is built only when it is first resolved.
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();
            RegisterAppStart<LoginViewModel>();
        }

        public override void LoadPlugins(IMvxPluginManager pluginManager)
        {
            base.LoadPlugins(pluginManager);
        }
    }
}
