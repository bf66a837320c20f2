// Stand-in for Java.Lang (Mono.Android): the base of every Java-backed object, and Math.
namespace Java.Lang
{
    using System;

    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public static class Math
    {
        public static float Abs(float a)
        {
            return System.Math.Abs(a);
        }
    }
}
