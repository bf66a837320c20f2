// Stand-in for MvvmCross 3's property change base (Cirrious.MvvmCross.ViewModels). As there, a change
// is raised on the main thread, through the registered main-thread dispatcher (at once where none is).
namespace Cirrious.MvvmCross.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using Cirrious.CrossCore;
    using Cirrious.CrossCore.Core;

    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            // A body that is not a member access throws InvalidCastException here, while MvvmCross
            // throws ArgumentException.
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged == null)
            {
                return;
            }

            Action raise = () => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            IMvxMainThreadDispatcher dispatcher;
            if (Mvx.TryResolve(out dispatcher))
            {
                dispatcher.RequestMainThreadAction(raise);
            }
            else
            {
                raise();
            }
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}
