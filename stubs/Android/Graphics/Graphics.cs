// Stand-in for Android.Graphics and Android.Graphics.Drawables (Mono.Android): Color (an ARGB int,
// converting to int as the map's colour arguments need), Paint and Drawable.
namespace Android.Graphics
{
    public struct Color
    {
        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public static Color Transparent
        {
            get { return new Color(0); }
        }

        public static Color Black
        {
            get { return new Color(unchecked((int)0xFF000000)); }
        }

        public static Color Blue
        {
            get { return new Color(unchecked((int)0xFF0000FF)); }
        }

        public static Color Red
        {
            get { return new Color(unchecked((int)0xFFFF0000)); }
        }

        public static Color DarkGreen
        {
            get { return new Color(unchecked((int)0xFF006400)); }
        }

        public static implicit operator int(Color color)
        {
            return color.argb;
        }
    }

    public class Paint : Java.Lang.Object
    {
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
    }
}
