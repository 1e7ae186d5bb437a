// Stand-in for MvvmCross 3 (Cirrious.MvvmCross, portable part): view models, commands,
// property-change notification, navigation requests handed to the platform's view presenter,
// the application object, app start, the setup sequence, and the Color/Visibility plugin
// converters. Written from the calls this suite makes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.IoC;
using Cirrious.CrossCore.Platform;
using Cirrious.CrossCore.Plugins;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Views;

namespace Cirrious.MvvmCross.ViewModels
{
    public interface IMvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        bool ShouldAlwaysRaiseInpcOnUserInterfaceThread();
        void ShouldAlwaysRaiseInpcOnUserInterfaceThread(bool value);
        void RaisePropertyChanged<T>(Expression<Func<T>> property);
        void RaisePropertyChanged(string whichProperty);
        void RaisePropertyChanged(PropertyChangedEventArgs changedArgs);
    }

    public abstract class MvxNotifyPropertyChanged : MvxMainThreadDispatchingObject, IMvxNotifyPropertyChanged
    {
        bool shouldAlwaysRaiseInpcOnUserInterfaceThread = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool ShouldAlwaysRaiseInpcOnUserInterfaceThread() => shouldAlwaysRaiseInpcOnUserInterfaceThread;

        public void ShouldAlwaysRaiseInpcOnUserInterfaceThread(bool value) => shouldAlwaysRaiseInpcOnUserInterfaceThread = value;

        public void RaisePropertyChanged<T>(Expression<Func<T>> property) =>
            RaisePropertyChanged(this.GetPropertyNameFromExpression(property));

        public void RaisePropertyChanged(string whichProperty) => RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));

        public void RaiseAllPropertiesChanged() => RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));

        public void RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            if (PropertyChanged == null)
                return;
            if (shouldAlwaysRaiseInpcOnUserInterfaceThread)
                InvokeOnMainThread(() => PropertyChanged?.Invoke(this, changedArgs));
            else
                PropertyChanged?.Invoke(this, changedArgs);
        }
    }

    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();
        void Execute();
        bool CanExecute();
    }

    public class MvxCommand : IMvxCommand
    {
        readonly Action execute;
        readonly Func<bool> canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => canExecute == null || canExecute();
        public bool CanExecute() => CanExecute(null);
        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                execute();
        }
        public void Execute() => Execute(null);
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class MvxCommand<T> : IMvxCommand
    {
        readonly Action<T> execute;
        readonly Func<T, bool> canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => canExecute == null || canExecute((T)parameter);
        public bool CanExecute() => CanExecute(null);
        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                execute((T)parameter);
        }
        public void Execute() => Execute(null);
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }
    }

    public class MvxRequestedBy
    {
    }

    /// <summary>What a view presenter is asked to show: the view model type and its Init values by name.</summary>
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterBundle?.Data ?? new Dictionary<string, string>();
            PresentationValues = presentationBundle?.Data;
            RequestedBy = requestedBy;
        }

        public Type ViewModelType { get; }
        public IDictionary<string, string> ParameterValues { get; }
        public IDictionary<string, string> PresentationValues { get; }
        public MvxRequestedBy RequestedBy { get; }

        /// <summary>The public readable properties of an object, as strings, by name.</summary>
        public static IDictionary<string, string> ToSimplePropertyDictionary(object parameterValuesObject)
        {
            var values = new Dictionary<string, string>();
            if (parameterValuesObject == null)
                return values;
            foreach (var property in parameterValuesObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead))
                values[property.Name] = Convert.ToString(property.GetValue(parameterValuesObject), CultureInfo.InvariantCulture);
            return values;
        }
    }

    public interface IMvxViewModel
    {
        void Start();
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
    }

    /// <summary>
    /// Builds a view model through IoC, calls each public Init with the request's values matched to
    /// its parameter names (a missing name gives null or the type's default), then Start.
    /// </summary>
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        /// <summary>
        /// The savedState argument is never read in this stub. In MvvmCross, loading a view model
        /// also restores its saved state before Start is called.
        /// </summary>
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            var viewModel = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            foreach (var init in request.ViewModelType.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == "Init"))
            {
                var arguments = init.GetParameters().Select(p => ArgumentValue(p, request.ParameterValues)).ToArray();
                init.Invoke(viewModel, arguments);
            }
            viewModel.Start();
            return viewModel;
        }

        static object ArgumentValue(ParameterInfo parameter, IDictionary<string, string> values)
        {
            var type = parameter.ParameterType;
            if (!values.TryGetValue(parameter.Name, out var text) || text == null)
            {
                Mvx.Trace("Missing parameter {0} in navigation request", parameter.Name);
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text);
            return Convert.ChangeType(text, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Navigation: requests go to the registered view presenter on the main thread.</summary>
    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
            where TViewModel : IMvxViewModel =>
            ShowViewModel<TViewModel>(new MvxBundle(MvxViewModelRequest.ToSimplePropertyDictionary(parameterValuesObject)), presentationBundle, requestedBy);

        protected bool ShowViewModel<TViewModel>(IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
            where TViewModel : IMvxViewModel
        {
            var request = new MvxViewModelRequest(typeof(TViewModel), parameterBundle, presentationBundle, requestedBy);
            // This stub hands the request straight to the registered presenter. In MvvmCross, the
            // request instead goes through the view dispatcher that serves as the object's
            // Dispatcher.
            return Dispatcher?.RequestMainThreadAction(() => Mvx.Resolve<IMvxViewPresenter>().Show(request)) ?? false;
        }

        protected bool Close(IMvxViewModel viewModel) =>
            Dispatcher?.RequestMainThreadAction(() => Mvx.Resolve<IMvxViewPresenter>().Close(viewModel)) ?? false;
    }

    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        public virtual void Start()
        {
        }
    }

    public class MvxNullViewModel : MvxViewModel
    {
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public class MvxAppStart<TViewModel> : MvxNavigatingObject, IMvxAppStart where TViewModel : IMvxViewModel
    {
        public void Start(object hint = null)
        {
            if (hint != null)
                ShowViewModel<TViewModel>(hint);
            else
                ShowViewModel<TViewModel>();
        }
    }

    public interface IMvxApplication
    {
        void Initialize();
        void LoadPlugins(IMvxPluginManager pluginManager);
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        public virtual void LoadPlugins(IMvxPluginManager pluginManager)
        {
        }

        protected IEnumerable<Type> CreatableTypes() => GetType().GetTypeInfo().Assembly.CreatableTypes();

        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel =>
            Mvx.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
    }
}

namespace Cirrious.MvvmCross.Views
{
    using Cirrious.MvvmCross.ViewModels;

    public interface IMvxViewPresenter
    {
        void Show(MvxViewModelRequest request);
        void Close(IMvxViewModel toClose);
    }
}

namespace Cirrious.MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        public object DataContext { get; set; }
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }
}

namespace Cirrious.MvvmCross.Platform
{
    using Cirrious.MvvmCross.ViewModels;

    /// <summary>
    /// Start-up in MvvmCross's order: trace, IoC, main-thread dispatcher, platform services,
    /// application, plugins, the application's Initialize, the view presenter, value converters,
    /// then the last chance.
    /// </summary>
    public abstract class MvxSetup
    {
        public virtual void Initialize()
        {
            MvxTrace.Initialize(CreateDebugTrace());
            MvxSimpleIoCContainer.Initialize();
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(CreateMainThreadDispatcher());
            InitializePlatformServices();
            Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            var pluginManager = new MvxPluginManager();
            Mvx.RegisterSingleton<IMvxPluginManager>(pluginManager);
            var app = CreateApp();
            Mvx.RegisterSingleton(app);
            LoadPlugins(pluginManager);
            app.LoadPlugins(pluginManager);
            app.Initialize();
            Mvx.RegisterSingleton(CreatePresenter());
            var registry = new MvxValueConverterRegistry();
            Mvx.RegisterSingleton<IMvxValueConverterRegistry>(registry);
            Mvx.RegisterSingleton<IMvxValueConverterLookup>(registry);
            FillValueConverters(registry);
            InitializeLastChance();
        }

        protected virtual IMvxTrace CreateDebugTrace() => null;

        protected abstract IMvxMainThreadDispatcher CreateMainThreadDispatcher();

        /// <summary>Where a platform registers its own services, right after the dispatcher.</summary>
        protected virtual void InitializePlatformServices()
        {
        }

        protected abstract IMvxApplication CreateApp();

        protected abstract IMvxViewPresenter CreatePresenter();

        public virtual void LoadPlugins(IMvxPluginManager pluginManager)
        {
        }

        protected virtual List<Assembly> ValueConverterAssemblies => new List<Assembly>();

        protected virtual List<Type> ValueConverterHolders => new List<Type>();

        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            var fillable = (MvxValueConverterRegistry)registry;
            fillable.Fill(ValueConverterAssemblies);
            fillable.Fill(ValueConverterHolders);
        }

        protected virtual void InitializeLastChance()
        {
        }
    }
}

namespace Cirrious.MvvmCross.Plugins.Color
{
    /// <summary>Hands an MvxColor to the platform view unchanged; a view applies it natively.</summary>
    public class MvxNativeColorValueConverter : MvxValueConverter<MvxColor, object>
    {
        /// <summary>
        /// In MvvmCross this plugin turns the colour into the platform's own colour type. This stub
        /// returns the MvxColor itself, so views receive an MvxColor.
        /// </summary>
        protected override object Convert(MvxColor value, Type targetType, object parameter, CultureInfo culture) => value;
    }
}

namespace Cirrious.MvvmCross.Plugins.Visibility
{
    public enum MvxVisibility
    {
        Visible,
        Collapsed
    }

    public class MvxVisibilityValueConverter : MvxValueConverter<object, MvxVisibility>
    {
        protected override MvxVisibility Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is bool flag ? (flag ? MvxVisibility.Visible : MvxVisibility.Collapsed) : (value != null ? MvxVisibility.Visible : MvxVisibility.Collapsed);
    }

    public class MvxInvertedVisibilityValueConverter : MvxValueConverter<object, MvxVisibility>
    {
        protected override MvxVisibility Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is bool flag ? (flag ? MvxVisibility.Collapsed : MvxVisibility.Visible) : (value != null ? MvxVisibility.Collapsed : MvxVisibility.Visible);
    }
}
