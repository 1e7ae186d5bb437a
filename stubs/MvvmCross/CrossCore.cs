// Stand-in for MvvmCross 3 (Cirrious.CrossCore, portable part): IoC with constructor injection,
// trace, main-thread dispatching, colours, value-converter registry and plugin manager, written
// from the calls this suite makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.IoC;
using Cirrious.CrossCore.Platform;

namespace Cirrious.CrossCore
{
    public static class Mvx
    {
        /// <summary>
        /// With no container set up, this stub makes one on first use. The library reads
        /// MvxSingleton&lt;IMvxIoCProvider&gt;.Instance with no such fallback, so a call made
        /// before setup fails there.
        /// </summary>
        static IMvxIoCProvider Provider => MvxSingleton<IMvxIoCProvider>.Instance ?? MvxSimpleIoCContainer.Initialize();

        public static TService Resolve<TService>() where TService : class => Provider.Resolve<TService>();
        public static object Resolve(Type type) => Provider.Resolve(type);
        public static bool CanResolve<TService>() where TService : class => Provider.CanResolve(typeof(TService));
        public static bool TryResolve<TService>(out TService service) where TService : class
        {
            service = CanResolve<TService>() ? Resolve<TService>() : null;
            return service != null;
        }

        public static T IocConstruct<T>() where T : class => (T)Provider.IoCConstruct(typeof(T));
        public static object IocConstruct(Type type) => Provider.IoCConstruct(type);
        public static void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface =>
            Provider.RegisterType(typeof(TInterface), () => Provider.IoCConstruct(typeof(TType)));
        public static void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class =>
            Provider.RegisterType(typeof(TInterface), constructor);
        public static void RegisterSingleton<TInterface>(TInterface service) where TInterface : class =>
            Provider.RegisterSingleton(typeof(TInterface), service);
        public static void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            var lazy = new Lazy<TInterface>(constructor);
            Provider.RegisterType(typeof(TInterface), () => lazy.Value);
        }
        public static void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface =>
            RegisterSingleton<TInterface>(IocConstruct<TType>());
        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface =>
            RegisterSingleton<TInterface>(() => IocConstruct<TType>());

        public static void Trace(string format, params object[] args) => MvxTrace.Trace(MvxTraceLevel.Diagnostic, format, args);
        public static void Trace(MvxTraceLevel level, string format, params object[] args) => MvxTrace.Trace(level, format, args);
        public static void Warning(string format, params object[] args) => MvxTrace.Trace(MvxTraceLevel.Warning, format, args);
        public static void Error(string format, params object[] args) => MvxTrace.Trace(MvxTraceLevel.Error, format, args);
    }
}

namespace Cirrious.CrossCore.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve(Type type);
        object Resolve(Type type);
        T Resolve<T>() where T : class;
        object IoCConstruct(Type type);
        void RegisterType(Type type, Func<object> constructor);
        void RegisterSingleton(Type type, object instance);
    }

    public class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message) : base(message)
        {
        }
    }

    /// <summary>A container of constructors by type; a new one replaces the last (one per setup).</summary>
    public class MvxSimpleIoCContainer : MvxSingleton<IMvxIoCProvider>, IMvxIoCProvider
    {
        readonly Dictionary<Type, Func<object>> resolvers = new Dictionary<Type, Func<object>>();
        readonly object locker = new object();

        /// <summary>
        /// Each call makes a new container, which replaces the current Instance and drops every
        /// registration. The library's Initialize returns the existing container when one is
        /// already set.
        /// </summary>
        public static IMvxIoCProvider Initialize() => new MvxSimpleIoCContainer();

        public bool CanResolve(Type type)
        {
            lock (locker) return resolvers.ContainsKey(type);
        }

        public object Resolve(Type type)
        {
            Func<object> resolver;
            lock (locker)
            {
                if (!resolvers.TryGetValue(type, out resolver))
                    throw new MvxIoCResolveException("Failed to resolve type " + type.FullName);
            }
            return resolver();
        }

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public void RegisterType(Type type, Func<object> constructor)
        {
            lock (locker) resolvers[type] = constructor;
        }

        public void RegisterSingleton(Type type, object instance) => RegisterType(type, () => instance);

        /// <summary>Uses the public constructor with the most parameters that can all be resolved.</summary>
        public object IoCConstruct(Type type)
        {
            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => CanResolve(p.ParameterType)))
                    return constructor.Invoke(parameters.Select(p => Resolve(p.ParameterType)).ToArray());
            }
            throw new MvxIoCResolveException("Failed to construct " + type.FullName + ": no constructor whose parameters resolve");
        }
    }

    public static class MvxTypeExtensions
    {
        public class ServiceTypeAndImplementationTypePair
        {
            public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
            {
                ServiceTypes = serviceTypes;
                ImplementationType = implementationType;
            }

            public List<Type> ServiceTypes { get; }
            public Type ImplementationType { get; }
        }

        public static IEnumerable<Type> CreatableTypes(this Assembly assembly) =>
            assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructors().Any());

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith) =>
            types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types) =>
            types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));

        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                var implementation = pair.ImplementationType;
                var lazy = new Lazy<object>(() => Mvx.IocConstruct(implementation));
                foreach (var serviceType in pair.ServiceTypes)
                    MvxSingleton<IMvxIoCProvider>.Instance.RegisterType(serviceType, () => lazy.Value);
            }
        }
    }
}

namespace Cirrious.CrossCore.Core
{
    /// <summary>The last instance made of a class deriving from this is the one Instance gives.</summary>
    public abstract class MvxSingleton<TInterface> where TInterface : class
    {
        public static TInterface Instance { get; private set; }

        protected MvxSingleton()
        {
            // In this stub a later instance silently replaces the earlier one. The library's
            // MvxSingleton constructor throws when Instance is already set.
            Instance = this as TInterface;
        }
    }

    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action);
    }

    /// <summary>Base of each platform's dispatcher; it becomes MvxSingleton&lt;IMvxMainThreadDispatcher&gt;.Instance.</summary>
    public abstract class MvxMainThreadDispatcher : MvxSingleton<IMvxMainThreadDispatcher>, IMvxMainThreadDispatcher
    {
        public abstract bool RequestMainThreadAction(Action action);

        protected static void ExceptionMaskedAction(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Mvx.Warning("Exception masked {0}", exception);
            }
        }
    }

    public abstract class MvxMainThreadDispatchingObject
    {
        protected IMvxMainThreadDispatcher Dispatcher => MvxSingleton<IMvxMainThreadDispatcher>.Instance;

        /// <summary>
        /// When no dispatcher has been made, this stub drops the action without any error. The
        /// library calls the dispatcher without a null check.
        /// </summary>
        protected void InvokeOnMainThread(Action action) => Dispatcher?.RequestMainThreadAction(action);
    }

    public static class MvxPropertyNameExtensionMethods
    {
        public static string GetPropertyNameFromExpression<T>(this object target, Expression<Func<T>> expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            if (body is MemberExpression member)
                return member.Member.Name;
            throw new ArgumentException("Expression must name a property", nameof(expression));
        }
    }
}

namespace Cirrious.CrossCore.Exceptions
{
    public static class MvxExceptionExtensionMethods
    {
        public static string ToLongString(this Exception exception) => exception?.ToString() ?? string.Empty;
    }
}

namespace Cirrious.CrossCore.Platform
{
    public enum MvxTraceLevel
    {
        Diagnostic,
        Warning,
        Error
    }

    public interface IMvxTrace
    {
        void Trace(MvxTraceLevel level, string tag, Func<string> message);
        void Trace(MvxTraceLevel level, string tag, string message);
        void Trace(MvxTraceLevel level, string tag, string message, params object[] args);
    }

    public static class MvxTrace
    {
        public static IMvxTrace Instance { get; private set; }

        public static void Initialize(IMvxTrace trace) => Instance = trace;

        public static void Trace(string format, params object[] args) => Trace(MvxTraceLevel.Diagnostic, format, args);

        public static void Trace(MvxTraceLevel level, string format, params object[] args)
        {
            if (Instance == null)
                return;
            if (args == null || args.Length == 0)
                Instance.Trace(level, "mvx", format);
            else
                Instance.Trace(level, "mvx", format, args);
        }
    }

    public interface IMvxNamedInstanceRegistry<T>
    {
        void AddOrOverwrite(string name, T instance);
    }

    public interface IMvxNamedInstanceLookup<T>
    {
        T Find(string name);
    }
}

namespace Cirrious.CrossCore.Plugins
{
    public interface IMvxPlugin
    {
        void Load();
    }

    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    public interface IMvxPluginManager
    {
        void EnsurePluginLoaded<TType>() where TType : IMvxPluginLoader;
        bool IsPluginLoaded<TType>() where TType : IMvxPluginLoader;
    }

    /// <summary>Loads each plugin once, by creating its loader and calling EnsureLoaded.</summary>
    public class MvxPluginManager : IMvxPluginManager
    {
        readonly HashSet<Type> loaded = new HashSet<Type>();

        public void EnsurePluginLoaded<TType>() where TType : IMvxPluginLoader
        {
            if (loaded.Add(typeof(TType)))
                ((IMvxPluginLoader)Activator.CreateInstance(typeof(TType))).EnsureLoaded();
        }

        public bool IsPluginLoaded<TType>() where TType : IMvxPluginLoader => loaded.Contains(typeof(TType));
    }
}

namespace Cirrious.CrossCore.UI
{
    public class MvxColor
    {
        public MvxColor(int red, int green, int blue, int alpha = 255)
        {
            R = red;
            G = green;
            B = blue;
            A = alpha;
        }

        public int R { get; }
        public int G { get; }
        public int B { get; }
        public int A { get; }
        public int ARGB => (A << 24) | (R << 16) | (G << 8) | B;

        public override bool Equals(object obj) => obj is MvxColor other && other.ARGB == ARGB;
        public override int GetHashCode() => ARGB;
        public override string ToString() => "#" + ARGB.ToString("X8");
    }

    /// <summary>
    /// This stub defines only these two colours, while the library's MvxColors defines many more.
    /// </summary>
    public static class MvxColors
    {
        public static readonly MvxColor Transparent = new MvxColor(0, 0, 0, 0);
        public static readonly MvxColor DarkGray = new MvxColor(169, 169, 169);
    }
}

namespace Cirrious.CrossCore.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        object IMvxValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            Convert(value is TFrom from ? from : default(TFrom), targetType, parameter, culture);

        object IMvxValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            ConvertBack(value is TTo to ? to : default(TTo), targetType, parameter, culture);

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            throw new NotImplementedException();

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            throw new NotImplementedException();
    }

    public interface IMvxValueConverterRegistry : IMvxNamedInstanceRegistry<IMvxValueConverter>
    {
    }

    public interface IMvxValueConverterLookup : IMvxNamedInstanceLookup<IMvxValueConverter>
    {
    }

    /// <summary>Converters by name; Fill adds every converter class of an assembly under its name without "ValueConverter"/"Converter".</summary>
    public class MvxValueConverterRegistry : IMvxValueConverterRegistry, IMvxValueConverterLookup
    {
        readonly Dictionary<string, IMvxValueConverter> converters = new Dictionary<string, IMvxValueConverter>();

        public void AddOrOverwrite(string name, IMvxValueConverter converter) => converters[name] = converter;

        public IMvxValueConverter Find(string name) => converters.TryGetValue(name, out var converter) ? converter : null;

        public void Fill(IEnumerable<Assembly> assemblies)
        {
            foreach (var type in assemblies.SelectMany(a => a.CreatableTypes()).Where(t => typeof(IMvxValueConverter).IsAssignableFrom(t)))
            {
                var converter = (IMvxValueConverter)Activator.CreateInstance(type);
                AddOrOverwrite(type.Name, converter);
                // Bindings name a converter without its "Mvx" head and its tail, e.g. Visibility.
                var name = type.Name.StartsWith("Mvx", StringComparison.Ordinal) ? type.Name.Substring(3) : type.Name;
                foreach (var suffix in new[] { "ValueConverter", "Converter" })
                {
                    if (name.EndsWith(suffix, StringComparison.Ordinal))
                    {
                        AddOrOverwrite(name.Substring(0, name.Length - suffix.Length), converter);
                        break;
                    }
                }
            }
        }

        public void Fill(IEnumerable<Type> holders)
        {
            foreach (var holder in holders)
            {
                var instance = Activator.CreateInstance(holder);
                foreach (var field in holder.GetFields().Where(f => typeof(IMvxValueConverter).IsAssignableFrom(f.FieldType)))
                    AddOrOverwrite(field.Name, (IMvxValueConverter)field.GetValue(instance));
            }
        }
    }
}
