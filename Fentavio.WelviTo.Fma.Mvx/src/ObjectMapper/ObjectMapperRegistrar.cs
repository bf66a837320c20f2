using System;

namespace Fentavio.WelviTo.Fma.Mvx.ObjectMapper
{
    public static class ObjectMapperRegistrar
    {
        /// <summary>
        /// Each resolve builds a new mapper with the given constructor.
        /// </summary>
        public static void RegisterBinding<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            Cirrious.CrossCore.Mvx.RegisterType<TInterface>(constructor);
        }
    }
}
