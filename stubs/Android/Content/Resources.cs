// Stand-in for Android.Content.Res.Resources (Mono.Android): the display metrics of a 1080 px wide
// screen at density 3, and the app's resources, found by reflection over the app's Resource class
// (Application.ResourceType, as Xamarin writes it: nested Layout, Id, Drawable... of int consts)
// and in the folder "<assembly name>.Resources" beside that class's assembly (the app's Resources).
namespace Android.Content.Res
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Android.App;
    using Android.Util;

    public class Resources
    {
        private readonly DisplayMetrics displayMetrics = new DisplayMetrics { WidthPixels = 1080, Density = 3 };

        public DisplayMetrics DisplayMetrics
        {
            get { return displayMetrics; }
        }

        internal static string Folder
        {
            get { return Path.Combine(Path.GetDirectoryName(AppResources().Assembly.Location), AppResources().Assembly.GetName().Name + ".Resources"); }
        }

        public string GetResourceEntryName(int resid)
        {
            return Name(null, resid) ?? throw new ArgumentException("No resource with id " + resid);
        }

        public static string Name(string kind, int id)
        {
            var field = AppResources().GetNestedTypes()
                .Where(type => kind == null || type.Name == kind)
                .SelectMany(type => type.GetFields(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id);
            return field == null ? null : field.Name;
        }

        public static int Id(string kind, string name)
        {
            var type = AppResources().GetNestedTypes().FirstOrDefault(t => t.Name == kind);
            var field = type == null ? null : type.GetField(name, BindingFlags.Public | BindingFlags.Static);
            if (field == null)
            {
                throw new InvalidOperationException("No Resource." + kind + "." + name + " in " + AppResources().FullName);
            }

            return (int)field.GetValue(null);
        }

        private static Type AppResources()
        {
            return Application.ResourceType ?? throw new InvalidOperationException("Application.ResourceType is not set");
        }
    }
}
