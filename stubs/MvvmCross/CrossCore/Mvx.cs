// Stand-in for MvvmCross 3's IoC container (Cirrious.CrossCore.Mvx): singletons, given or built
// lazily on the first Resolve, or types built anew at each Resolve; a later registration replaces an
// earlier one; resolving a type that nobody registered throws MvxException.
namespace Cirrious.CrossCore
{
    using System;
    using System.Collections.Generic;
    using Cirrious.CrossCore.Exceptions;

    public static class Mvx
    {
        internal static readonly Dictionary<Type, Func<object>> Factories = new Dictionary<Type, Func<object>>();

        public static T Resolve<T>() where T : class
        {
            T resolved;
            if (!TryResolve(out resolved))
            {
                throw new MvxException("Failed to resolve type {0}", typeof(T).FullName);
            }

            return resolved;
        }

        public static bool TryResolve<T>(out T resolved) where T : class
        {
            Func<object> factory;
            lock (Factories)
            {
                Factories.TryGetValue(typeof(T), out factory);
            }

            resolved = factory == null ? null : (T)factory();
            return factory != null;
        }

        public static void RegisterSingleton<T>(T instance) where T : class
        {
            Register(typeof(T), () => instance);
        }

        public static void RegisterSingleton<T>(Func<T> constructor) where T : class
        {
            var lazy = new Lazy<T>(constructor);
            Register(typeof(T), () => lazy.Value);
        }

        public static void RegisterType<T>(Func<T> constructor) where T : class
        {
            Register(typeof(T), () => constructor());
        }

        internal static void Register(Type type, Func<object> factory)
        {
            lock (Factories)
            {
                Factories[type] = factory;
            }
        }
    }
}
