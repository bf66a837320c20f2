/*
 * Abstract base that lets subclasses be used wherever an IComparer<T> is expected.
 */
using System.Collections.Generic;

namespace Fentavio.WelviTo.Fma.Mvx.Comparers
{
    public abstract class BaseComparer<T> : IComparer<T>
    {
        public abstract int Compare(T x, T y);
    }
}
