using System;
using System.Linq;

namespace Fentavio.WelviTo.Fma.Mvx.ObjectMapper
{
    /// <summary>
    /// Copies the public properties that both types have under the same name, where the value fits
    /// the target's type (a nullable's value, where there is one, also fits its underlying type);
    /// subclasses map the rest.
    /// </summary>
    public class BaseObjectMapper<TSource, TDestination> : IObjectMapper<TSource, TDestination> where TDestination : class, new()
    {
        public virtual TDestination Map(TSource source)
        {
            var destination = new TDestination();
            Copy(source, destination);
            return destination;
        }

        public virtual void UpdateDestination(TSource source, TDestination destination)
        {
            Copy(source, destination);
        }

        public virtual void UpdateSource(TDestination destination, TSource source)
        {
            Copy(destination, source);
        }

        private static void Copy(object from, object to)
        {
            var targets = to.GetType().GetProperties().Where(p => p.GetSetMethod() != null).ToDictionary(p => p.Name);
            foreach (var property in from.GetType().GetProperties().Where(p => p.GetGetMethod() != null && p.GetIndexParameters().Length == 0))
            {
                if (targets.TryGetValue(property.Name, out var target) && (target.PropertyType.IsAssignableFrom(property.PropertyType)
                    || Nullable.GetUnderlyingType(property.PropertyType) == target.PropertyType && property.GetValue(from) != null))
                {
                    target.SetValue(to, property.GetValue(from));
                }
            }
        }
    }
}
