// Stand-in for Android.Resource (Mono.Android): the framework's own resource ids.
namespace Android
{
    public sealed class Resource
    {
        public static class Drawable
        {
            public const int SymActionEmail = 0x01080000;
        }
    }
}
