// Stand-in for the rest of Android.Views (Mono.Android) that the apps use: the options menu
// contract, motion events and a gesture detector that detects nothing, and the view enums.
namespace Android.Views
{
    public interface IMenu
    {
        IMenuItem Add(string title);
    }

    public interface IMenuItem
    {
        void SetShowAsAction(ShowAsAction actionEnum);

        IMenuItem SetIcon(int iconRes);
    }

    public enum ShowAsAction
    {
        Always = 2
    }

    public enum LayerType
    {
        Software = 1
    }

    public enum ViewStates
    {
        Visible = 0,
        Gone = 8
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        private readonly float x;

        public MotionEvent(float x)
        {
            this.x = x;
        }

        public float GetX()
        {
            return x;
        }
    }

    public class GestureDetector : Java.Lang.Object
    {
        public GestureDetector(Android.Content.Context context, IOnGestureListener listener)
        {
        }

        public interface IOnGestureListener
        {
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
        }

        /// <summary>
        /// In this stub, OnTouchEvent always returns false and never calls the listener, unlike
        /// Android, whose detector reads the touch events and reports a fling through OnFling.
        /// </summary>
        public bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
            {
                return false;
            }
        }
    }
}
