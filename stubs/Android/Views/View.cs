// Stand-in for Android.Views.View and ViewGroup (Mono.Android): a view keeps what is set on it and
// the attributes of its layout element (Attributes, keyed "prefix:name", e.g. "local:MvxBind");
// PerformClick is the host's tap, which a disabled view ignores; FindViewById searches the view
// and its children and throws when the id is not there.
namespace Android.Views
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.Content;
    using Android.Content.Res;
    using Android.Graphics;

    public class View : Java.Lang.Object
    {
        private IOnClickListener onClickListener;
        private IOnTouchListener onTouchListener;

        public View(Context context)
        {
            Context = context;
        }

        public event EventHandler Click;

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public Context Context { get; private set; }

        public IDictionary<string, string> Attributes { get; } = new Dictionary<string, string>();

        public ViewGroup Parent { get; internal set; }

        public int Id { get; set; }

        public float Alpha { get; set; } = 1;

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        public bool Selected { get; set; }

        public float X { get; private set; }

        public void SetX(float x)
        {
            X = x;
        }

        public void SetOnClickListener(IOnClickListener l)
        {
            onClickListener = l;
        }

        public void SetOnTouchListener(IOnTouchListener l)
        {
            onTouchListener = l;
        }

        public void SetLayerType(LayerType layerType, Paint paint)
        {
        }

        public void SetBackgroundColor(Color color)
        {
        }

        public virtual bool PerformClick()
        {
            if (!Enabled)
            {
                return false;
            }

            // Both Click handlers and the listener run here; in Xamarin, Click is itself set
            // through SetOnClickListener, so the later replaces the other, and PerformClick runs
            // it even on a disabled view.
            Click?.Invoke(this, EventArgs.Empty);
            onClickListener?.OnClick(this);
            return Click != null || onClickListener != null;
        }

        public bool DispatchTouchEvent(MotionEvent e)
        {
            // Android skips the listener on a disabled view and falls back to OnTouchEvent when it
            // returns false; here only the listener decides.
            return onTouchListener != null && onTouchListener.OnTouch(this, e);
        }

        public T FindViewById<T>(int id) where T : View
        {
            var view = Find(id);
            if (view == null)
            {
                throw new InvalidOperationException("No view with id " + (Resources.Name("Id", id) ?? id.ToString()) + " here");
            }

            return (T)view;
        }

        internal virtual View Find(int id)
        {
            return Id == id ? this : null;
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount
        {
            get { return children.Count; }
        }

        public View GetChildAt(int index)
        {
            return children[index];
        }

        public void RemoveAllViews()
        {
            children.Clear();
        }

        public void AddView(View child)
        {
            children.Add(child);
            child.Parent = this;
        }

        internal override View Find(int id)
        {
            return base.Find(id) ?? children.Select(child => child.Find(id)).FirstOrDefault(view => view != null);
        }
    }
}
