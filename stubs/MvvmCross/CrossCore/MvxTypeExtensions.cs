// Stand-in for MvvmCross 3's convention registration (Cirrious.CrossCore.IoC):
// assembly.CreatableTypes().EndingWith("Service").AsInterfaces().RegisterAsLazySingleton().
namespace Cirrious.CrossCore.IoC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public class ServiceTypeAndImplementationTypePair
    {
        public List<Type> ServiceTypes { get; set; }

        public Type ImplementationType { get; set; }
    }

    public static class MvxTypeExtensions
    {
        /// <summary>
        /// Only types with a public parameterless constructor pass, as the stub builds them with
        /// Activator.CreateInstance; MvvmCross also takes other public constructors, filling their
        /// parameters from the container.
        /// </summary>
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
        {
            return assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
                && t.GetConstructor(Type.EmptyTypes) != null);
        }

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string suffix)
        {
            return types.Where(t => t.Name.EndsWith(suffix));
        }

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
        {
            return types.Select(t => new ServiceTypeAndImplementationTypePair { ServiceTypes = t.GetInterfaces().ToList(), ImplementationType = t });
        }

        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                // One instance serves every interface of the type, built on the first resolve.
                var instance = new Lazy<object>(() => Activator.CreateInstance(pair.ImplementationType));
                foreach (var serviceType in pair.ServiceTypes)
                {
                    Mvx.Register(serviceType, () => instance.Value);
                }
            }
        }
    }
}
