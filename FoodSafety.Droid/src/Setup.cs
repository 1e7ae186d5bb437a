using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;

using Android.Content;
using Android.Views;

using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Platform;
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.Droid.Views;

using FoodSafety.Core;
using FoodSafety.Core.Services;
using FoodSafety.Core.Utilities;
using FoodSafety.Droid.Services;
using FoodSafety.Droid.Utility;

namespace FoodSafety.Droid
{
    /// <summary>
    /// Class that exends MvxAndroidSetup class that connects everything together.
    /// </summary>
    public class Setup : MvxAndroidSetup
    {
        /// <summary>
        /// The constructor sets the application context. 
        /// </summary>
        /// <param name="applicationContext">The applicationcontext that we want to set.</param>
        public Setup(Context applicationContext) : base(applicationContext)
        {
        }

        /// <summary>
        /// Creates the MvxApplication.
        /// </summary>
        /// <returns>The MvxApplication.</returns>
        protected override Cirrious.MvvmCross.ViewModels.IMvxApplication CreateApp()
        {
            return new Core.App();
        }

        /// <summary>
        /// Gets the assemblies that hold the value converters.
        /// </summary>
        protected override List<Assembly> ValueConverterAssemblies
        {
            get
            {
                var toReturn = base.ValueConverterAssemblies;
                // Adds the plugin and Core assemblies that hold the Color, Visibility and
                // IsChecked converters to the base list.
                toReturn.Add(typeof(Cirrious.MvvmCross.Plugins.Color.MvxNativeColorValueConverter).Assembly);
                toReturn.Add(typeof(Cirrious.MvvmCross.Plugins.Visibility.MvxVisibilityValueConverter).Assembly);
                toReturn.Add(typeof(Core.IsCheckedConverter).Assembly);
                return toReturn;
            }
        }

        protected override List<Type> ValueConverterHolders
        {
            get
            {
                var toReturn = base.ValueConverterHolders;
                toReturn.Add(typeof(Converters));
                return toReturn;
            }
        }

        protected override void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            // The base registers the converters of ValueConverterAssemblies and ValueConverterHolders.
            base.FillValueConverters(registry);
            // AddOrOverwrite replaces any converter already registered under "IsCheckedConverter",
            // so this instance is the one bindings get for that name.
            registry.AddOrOverwrite("IsCheckedConverter", new Core.IsCheckedConverter());
        }

        /// <summary>
        /// Creates the ViewPresenter that will be used for the application.
        /// </summary>
        /// <returns>The CustomPresenter.</returns>
        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            CustomPresenter customPresenter = new CustomPresenter();
            // The same presenter instance that MvvmCross uses is registered as ICustomPresenter,
            // so code that resolves ICustomPresenter talks to the live presenter rather than a
            // second copy.
            Mvx.RegisterSingleton<ICustomPresenter>(customPresenter);
            return customPresenter;
        }

        /// <summary>
        /// Loads the plugins that will be used by the application.
        /// </summary>
        /// <param name="pluginManager">The pluginmanager which is used to load the plugins.</param>
        public override void LoadPlugins(IMvxPluginManager pluginManager)
        {
            // The messenger plugin must be loaded because views and controls resolve
            // IMvxMessenger.
            pluginManager.EnsurePluginLoaded<Cirrious.MvvmCross.Plugins.Messenger.PluginLoader>();
            pluginManager.EnsurePluginLoaded<DeapExtensions.Binding.PluginLoader>();

            base.LoadPlugins(pluginManager);
        }

        protected override void InitializeLastChance()
        {
            // RegisterType gives a new instance on every resolve.
            // LazyConstructAndRegisterSingleton builds one instance on first resolve and shares it
            // after that.
            Mvx.RegisterType<IIndicatorService, Services.IndicatorService>();
            Mvx.LazyConstructAndRegisterSingleton<ISecurePersistance, Services.SecurePersistance>();
            Mvx.RegisterType<IHttpClientCreator, Services.MyAndroidHttpClientCreator>();
            Mvx.LazyConstructAndRegisterSingleton<IAppSettings, Settings>();
            Mvx.LazyConstructAndRegisterSingleton<IDataService, DataService>();
            Mvx.RegisterType<IConnectionStatusService, FoodSafety.Droid.Services.ConnectionStatusService>();
            Mvx.RegisterType<ICaptureComment, CaptureComment>();
            Mvx.RegisterType<ICaptureTaskValue, CaptureTaskValue>();
            Mvx.RegisterType<ICompanySelector, CompanySelector>();
            Mvx.RegisterType<IRequestServerUrl, RequestServerUrl>();
            Mvx.RegisterType<IInvalidateTargetSelector, InvalidateTargetSelector>();
            // The app services are registered before the base call so they already exist when
            // setup finishes.
            base.InitializeLastChance();
        }

        protected override IMvxTrace CreateDebugTrace()
        {
            // Trace output from Mvx.Trace goes through DebugTrace.
            return new DebugTrace();
        }

        /// <summary>
        /// Class for converters.
        /// </summary>
        public class Converters
        {
            /// <summary>
            /// Defines a readonly value for the IsChecked-converter.
            /// </summary>
            public readonly IsCheckedConverter TheLength = new IsCheckedConverter();
        }

    }
}
