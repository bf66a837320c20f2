// Stand-in for MvvmCross 3's Cirrious.CrossCore.Exceptions.MvxException.
namespace Cirrious.CrossCore.Exceptions
{
    using System;

    public class MvxException : Exception
    {
        public MvxException(string message) : base(message)
        {
        }

        public MvxException(string format, params object[] args) : base(string.Format(format, args))
        {
        }
    }
}
