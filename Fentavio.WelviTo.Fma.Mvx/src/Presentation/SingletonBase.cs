using System;
using Cirrious.MvvmCross.ViewModels;

namespace Fentavio.WelviTo.Fma.Mvx.Presentation
{
    /// <summary>
    /// One shared instance per type, built on first use, also through a non-public constructor.
    /// </summary>
    public abstract class SingletonBase<T> : MvxNotifyPropertyChanged where T : class
    {
        private static readonly Lazy<T> _instance = new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true));

        public static T Instance
        {
            get { return _instance.Value; }
        }
    }
}
