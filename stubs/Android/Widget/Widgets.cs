// Stand-in for Android.Widget (Mono.Android): text, buttons, radio buttons and group, image, seek
// bar, layouts, list view and adapters. Views keep what is set on them and raise their events when
// changed, as when a user acts: setting Text raises TextChanged, PerformClick on a radio button
// checks it and its group raises CheckedChange, SeekBar.TrackTo drags the thumb and lets go,
// ListView.PerformItemClick picks an item.
namespace Android.Widget
{
    using System;
    using Android.Content;
    using Android.Views;

    public class TextView : View
    {
        private string text = string.Empty;

        public TextView(Context context) : base(context)
        {
        }

        public event EventHandler TextChanged;

        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                // Setting the text it already has raises no TextChanged in this stub, unlike
                // Android, whose TextView notifies its listeners on every set, even of the same
                // text.
                if (text == (value ?? string.Empty))
                {
                    return;
                }

                text = value ?? string.Empty;
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public class CompoundButton : Button
    {
        private bool isChecked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public event EventHandler CheckedChange;

        public bool Checked
        {
            get
            {
                return isChecked;
            }

            set
            {
                if (isChecked == value)
                {
                    return;
                }

                // The group is told before this button raises its own CheckedChange; Android calls
                // the button's own listener first and the group's after it.
                isChecked = value;
                (Parent as RadioGroup)?.OnChildChecked(this);
                CheckedChange?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual void Toggle()
        {
            Checked = !Checked;
        }

        public override bool PerformClick()
        {
            // A disabled button is left as it is here, unlike Android, whose
            // CompoundButton.performClick toggles even a disabled button.
            if (Enabled)
            {
                Toggle();
            }

            return base.PerformClick();
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public override void Toggle()
        {
            Checked = true;
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal void OnChildChecked(CompoundButton child)
        {
            if (!child.Checked)
            {
                return;
            }

            for (var i = 0; i < ChildCount; i++)
            {
                var other = GetChildAt(i) as CompoundButton;
                if (other != null && other != child)
                {
                    other.Checked = false;
                }
            }

            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(child.Id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; private set; }
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public int ImageResourceId { get; private set; }

        public void SetImageResource(int resId)
        {
            ImageResourceId = resId;
        }
    }

    public class SeekBar : View
    {
        public SeekBar(Context context) : base(context)
        {
        }

        public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;

        /// <summary>
        /// Any value is kept as given, unlike Android, which clamps progress to between 0 and Max.
        /// </summary>
        public int Progress { get; set; }

        public int SecondaryProgress { get; set; }

        public void TrackTo(int progress)
        {
            // Only StopTrackingTouch is raised. A real drag also raises StartTrackingTouch and
            // ProgressChanged, and this stub has no ProgressChanged event.
            Progress = progress;
            StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs());
        }

        public class StopTrackingTouchEventArgs : EventArgs
        {
        }
    }

    public class ListView : ViewGroup
    {
        public ListView(Context context) : base(context)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        private BaseAdapter adapter;

        /// <summary>Setting an adapter shows one child view per item.</summary>
        public BaseAdapter Adapter
        {
            get
            {
                return adapter;
            }

            set
            {
                adapter = value;
                // Every item's view is made at once, with no view to reuse. Android makes views
                // only for the rows in sight and passes recycled ones as convertView.
                RemoveAllViews();
                for (var i = 0; adapter != null && i < adapter.Count; i++)
                {
                    AddView(adapter.GetView(i, null, this));
                }
            }
        }

        public bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(view, position, id));
            return ItemClick != null;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(View view, int position, long id)
            {
                View = view;
                Position = position;
                Id = id;
            }

            public View View { get; private set; }

            public int Position { get; private set; }

            public long Id { get; private set; }
        }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }
}
