using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid.Utils
{
    /// <summary>
    /// Side-menu adapter. The item id is simply the list position.
    /// </summary>
    public class NorvevexDrawerAdapter : BaseAdapter<MenuItem>
    {
        readonly List<MenuItem> menu_items;
        readonly Activity context;
        public NorvevexDrawerAdapter(Activity context, List<MenuItem> items)
        {
            this.context = context;
            menu_items = items;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override MenuItem this[int position]
        {
            get { return menu_items[position]; }
        }

        public override int Count
        {
            get { return menu_items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MenuItem item = menu_items [position];
            View view = convertView; // re-use an existing view, if one is available
            // A row is inflated only when none is recycled; text and image are filled in for
            // both, as a recycled row holds another position's item.
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.route_drawer_layout, null);
            }
            view.FindViewById<TextView>(Resource.Id.route_drawer_text).Text = item.Heading;
            view.FindViewById<ImageView>(Resource.Id.route_drawer_image).SetImageResource(item.ImageResourceId);
            return view;
        }

    }

    public class MenuItem
    {
        public string Heading { get; set; }
        public int ImageResourceId { get; set; }
        public Android.Graphics.Drawables.Drawable ImageDrawable { get; set; }
    }
}
