/*
 * Builds the app's dependency container, registers its views, view models and services, and picks
 * the first page. The constructor runs InitializeApp, which exposes the container through the
 * service locator, creates the shared database and stores its path in the application context. It
 * then gives navigation the app root and installs default control styles. Next it reads the stored
 * user: with none, the login page becomes root; with a user, the roles choose the application
 * list, the inspection list, or clearing the stored user and returning to login.
 */
using System;
using System.Threading.Tasks;
using CommonServiceLocator;
using FoodSafety.Common;
using FoodSafety.Services.Interfaces;
using FoodSafety.Views.Interfaces;
using Unity;
using Unity.Lifetime;
using Unity.ServiceLocation;
using Xamarin.Forms;
using Rg.Plugins.Popup;
using FoodSafety.ViewModels;
using FoodSafety.ViewModels.Interfaces;
using Plugin.Toasts;
using FoodSafety.Services;
using System.Net.Http;
using Xamarin.Forms.Xaml;
using FoodSafety.CustomControls;
using FoodSafety.Views;
using FoodSafety.Entities;
using FoodSafety.Wrappers.Interface;
using FoodSafety.Wrappers;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;

namespace FoodSafety
{
    public class App : Application
    {
        #region Constructors

        public App()
        {
            // All setup runs synchronously inside the constructor, so a root page is already set
            // when construction returns.
            InitializeApp();
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// The order of the steps matters: registrations must exist before any resolve, the shared
        /// database path must be set before anything needing it is built, and navigation needs the
        /// app root before SetRoot is called.
        /// </summary>
        private void InitializeApp()
        {
            var unityContainer = new UnityContainer();
            // Pointing the service locator at this container lets code that cannot take
            // constructor injection resolve the same registrations, including the same singleton
            // instances.
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocator(unityContainer));

            // (STEP 1)
            RegisterTypes(unityContainer);

            // (STEP 2) Resolve application context service first and populate the shared and user database path
            var applicationContextService = unityContainer.Resolve<IApplicationContextService>();
            // The shared path must be stored before anything resolves ISharedDataWrapper. That
            // wrapper is a container singleton whose constructor opens its connection only when
            // the path is non-blank, so resolving it earlier would leave it without a connection
            // for the life of the container.
            var sqliteService = unityContainer.Resolve<ISQLiteManagerService>();
            applicationContextService.SharedDatabasePath = sqliteService.CreateCommonDatabase();

            // (STEP 3)
            var navigationService = unityContainer.Resolve<INavigationService>();
            // Navigation is handed the Application instance here because each branch below calls
            // SetRoot.
            navigationService.AppRoot = this;

            // (STEP 4)
            var storageService = unityContainer.Resolve<IStorageService>();

            // (STEP 5)  
            SetDefaultStylesForControls();

            // (STEP 6) Retrieve user entity from storage and load respective views based on role
            var loggedInUserEntity = storageService.UserDetailEntity;
            // A null stored user means nobody is signed in, so the login page is initialized and
            // shown.
            if (loggedInUserEntity is null)
            {
                var loginView = unityContainer.Resolve<ILoginView>();
                // Initialize runs on a thread-pool task that is not awaited, and the task is
                // passed to LogTaskExceptions. SetRoot therefore runs at once, and the page may
                // still be loading when it first appears.
                Task.Run(async () => await loginView.Initialize()).LogTaskExceptions();
                navigationService.SetRoot(loginView);
            }
            else
            {
                // (STEP 7) Re-initialize authentication layer to refresh token
                var authService = unityContainer.Resolve<IAuthenticationService>();

                // (STEP 8) user is valid, set relevant values
                applicationContextService.UserDatabasePath = sqliteService.CreateUserDatabase(loggedInUserEntity.UserName);
                // The stored user, language and configuration are copied into the singleton
                // context so that every later consumer reads the same values for this session.
                applicationContextService.LoggedInUser = loggedInUserEntity;
                applicationContextService.SelectedLanguage = storageService.SelectedLanguage;
                applicationContextService.Configuration = storageService.Configuration;
                // More than one role, or the single role Food Safety User, opens the application
                // list. For example, Roles = [Food Safety Inspection, X] has a count of 2 and
                // lands here. Null Roles makes the comparison null > 0, which is false, so it
                // falls through.
                if (applicationContextService.LoggedInUser?.Roles?.Count > 0 &&
                    (applicationContextService.LoggedInUser?.Roles?.Count > 1 ||
                     applicationContextService.LoggedInUser?.Roles?.Contains("Food Safety User") == true))
                {
                    var listApplicationView = unityContainer.Resolve<IListApplicationView>();
                    Task.Run(async () => await listApplicationView.Initialize()).LogTaskExceptions();
                    navigationService.SetRoot(listApplicationView);
                }
                else if (applicationContextService.LoggedInUser?.Roles?.Contains("Food Safety Inspection") == true)
                {
                    // Reached only when exactly one role exists and it is Food Safety Inspection.
                    // A second role would have sent the user to the application list, and zero
                    // roles fail this Contains check.
                    var listInspectionView = unityContainer.Resolve<IListInspectionView>();
                    Task.Run(async () => await listInspectionView.Initialize()).LogTaskExceptions();
                    navigationService.SetRoot(listInspectionView);
                }
                else
                {
                    // (STEP 9) user is not valid, clear the settings related to user
                    storageService.UserDetailEntity = applicationContextService.LoggedInUser = null;
                    // Reached for null or empty roles, or for a single role other than the two
                    // named ones. Clearing both storage and the context means the next launch also
                    // starts at login, and the user database path is emptied as well.
                    storageService.Configuration = applicationContextService.Configuration = null;
                    applicationContextService.UserDatabasePath = string.Empty;
                    var loginView = unityContainer.Resolve<ILoginView>();
                    Task.Run(async () => await loginView.Initialize()).LogTaskExceptions();
                    navigationService.SetRoot(loginView);
                }
            }
        }

        /// <summary>
        /// Types registered without a lifetime manager are built fresh on every resolve, so views
        /// and some view models are new each time. Those registered with
        /// ContainerControlledLifetimeManager are single instances shared by everything that
        /// resolves them from this container.
        /// </summary>
        private static void RegisterTypes(IUnityContainer unityContainer)
        {
            // A null container leaves nothing registered, and any resolve that follows would fail.
            if (unityContainer == null)
                return;

            unityContainer.RegisterType<ILoginView, LoginView>();
            unityContainer.RegisterType<IPesticideView, PesticideView>();
            unityContainer.RegisterType<IRanchView, RanchView>();
            unityContainer.RegisterType<ICreateApplicationView, CreateApplicationView>();
            unityContainer.RegisterType<IListApplicationView, ListApplicationView>();
            unityContainer.RegisterType<IApplicationDetailView, ApplicationDetailView>();
            unityContainer.RegisterType<IPDFReportView, PDFReportView>();
            unityContainer.RegisterType<IPDFRanchView, PDFRanchView>();
            unityContainer.RegisterType<IAddProductView, AddProductView>();
            unityContainer.RegisterType<IListProductView, ListProductView>();
            unityContainer.RegisterType<IListInspectionView, ListInspectionView>();
            unityContainer.RegisterType<ICreateInspectionView, CreateInspectionView>();
            unityContainer.RegisterType<ISampleLeafView, SampleLeafView>();
            unityContainer.RegisterType<IPlagueOrDiseaseView, PlagueOrDiseaseView>();
            unityContainer.RegisterType<IInspectionPopupView, InspectionPopupView>();
            unityContainer.RegisterType<ILoginViewModel, LoginViewModel>();
            unityContainer.RegisterType<IPesticideViewModel, PesticideViewModel>();
            unityContainer.RegisterType<IRanchViewModel, RanchViewModel>();
            unityContainer.RegisterType<IPDFRanchViewModel, PDFRanchViewModel>();
            // Because this view model is a singleton, its state persists between the different
            // times its view is resolved and shown.
            unityContainer.RegisterType<ICreateApplicationViewModel, CreateApplicationViewModel>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IListApplicationViewModel, ListApplicationViewModel>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IApplicationDetailViewModel, ApplicationDetailViewModel>();
            unityContainer.RegisterType<IPDFReportViewModel, PDFReportViewModel>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IListProductViewModel, ListProductViewModel>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IAddProductViewModel, AddProductViewModel>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IListInspectionViewModel, ListInspectionViewModel>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<ICreateInspectionViewModel, CreateInspectionViewModel>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<ISampleLeafViewModel, SampleLeafViewModel>();
            unityContainer.RegisterType<IPlagueOrDiseaseViewModel, PlagueOrDiseaseViewModel>();
            unityContainer.RegisterType<IInspectionPopupViewModel, InspectionPopupViewModel>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IUserDataSyncService, UserDataSyncService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<ILoggingService, LoggingService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<INavigationService, NavigationService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IApplicationContextService, ApplicationContextService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IStorageService, StorageService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IDialogService, FoodSafety.Services.DialogService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<INetworkService, NetworkService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IAuthenticationService, AuthenticationService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IDisplayTextService, DisplayTextService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IApplicationService, ApplicationService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<ILookupService, LookupService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IGeneralDataService, GeneralDataService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IInspectionService, InspectionService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<ISyncService, FoodSafety.Services.SyncService>(new ContainerControlledLifetimeManager());
            // These platform implementations come from Xamarin's DependencyService and are
            // registered as fixed instances, so constructor injection hands out the same objects
            // that DependencyService returned.
            unityContainer.RegisterInstance(DependencyService.Get<ISoundService>(), new ContainerControlledLifetimeManager());
            unityContainer.RegisterInstance(DependencyService.Get<IDeviceInfoService>(), new ContainerControlledLifetimeManager());
            unityContainer.RegisterInstance(DependencyService.Get<ISQLiteManagerService>(), new ContainerControlledLifetimeManager());
            unityContainer.RegisterInstance(DependencyService.Get<IToastNotificator>(), new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IUserDataWrapper, UserDataWrapper>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<ISharedDataWrapper, SharedDataWrapper>(new ContainerControlledLifetimeManager());
        }

        /// <summary>
        /// These styles are added without keys, which makes them implicit: they apply to every
        /// control of exactly the target type unless a control sets its own Style. Adding a second
        /// implicit style for the same type would throw, so this method is meant to run once.
        /// </summary>
        private static void SetDefaultStylesForControls()
        {
            // Current is this App instance, because Application sets it during construction, and
            // Resources may still be null at this point.
            if (Current.Resources == null)
            {
                Current.Resources = new ResourceDictionary();
            }

            // The font size comes from the platform's Small named size, so labels scale with each
            // platform's own default rather than a fixed number.
            Current.Resources.Add(new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black }
                }
            });

            Current.Resources.Add(new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.DesaturatedDarkCyan },
                    new Setter { Property = Button.TextColorProperty, Value = Color.Black }
                }
            });

            Current.Resources.Add(new Style(typeof(NavigationPage))
            {
                Setters =
                {
                    new Setter { Property = NavigationPage.BarBackgroundColorProperty, Value = Colors.DesaturatedDarkCyan  },
                    new Setter { Property = NavigationPage.BarTextColorProperty, Value = Color.White }
                }
            });

            // This style targets CustomListView exactly, so plain ListView controls keep their
            // default separators and row heights.
            Current.Resources.Add(new Style(typeof(CustomListView))
            {
                Setters =
                {
                    new Setter { Property = ListView.SeparatorVisibilityProperty, Value = SeparatorVisibility.None },
                    new Setter { Property = ListView.HasUnevenRowsProperty, Value = true }
                }
            });
        }

        #endregion

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
