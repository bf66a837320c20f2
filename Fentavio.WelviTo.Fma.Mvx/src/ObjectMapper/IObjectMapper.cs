/*
 * Declares a two-way mapping contract: create a destination from a source, or copy values either
 * way.
 */
namespace Fentavio.WelviTo.Fma.Mvx.ObjectMapper
{
    public interface IObjectMapper<TSource, TDestination>
    {
        TDestination Map(TSource source);
        void UpdateDestination(TSource source, TDestination destination);
        void UpdateSource(TDestination destination, TSource source);
    }
}
