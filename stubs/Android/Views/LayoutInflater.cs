// Stand-in for Android.Views.LayoutInflater (Mono.Android). Inflate reads the app's layout file
// Resources/layout/<Name>.axml beside the assembly of the app's Resource class, <Name> being the
// Resource.Layout constant of that id. Each element becomes a view: a bare name is looked up in
// Android.Widget, Android.Views and Android.Webkit, a dotted name (any case) in the loaded
// assemblies; "@+id/x" takes Resource.Id.x. Text (literal or "@string/x" of values/strings.xml),
// src ("@drawable/x"), visibility, checked and enabled are applied. A missing file, type or id
// throws.
namespace Android.Views
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Android.Content;
    using Android.Content.Res;
    using Android.Widget;

    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly string[] BareNamespaces = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

        public LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }

        public View Inflate(int resource, ViewGroup root)
        {
            var name = Resources.Name("Layout", resource) ?? throw new InvalidOperationException("No Resource.Layout with id " + resource);
            var view = Build(XDocument.Load(Path.Combine(Resources.Folder, "layout", name + ".axml")).Root);
            if (root == null)
            {
                return view;
            }

            root.AddView(view);
            return root;
        }

        private static Type ViewType(string name)
        {
            var names = name.Contains('.') ? new[] { name } : BareNamespaces.Select(ns => ns + name).ToArray();
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(assembly => names.Select(n => assembly.GetType(n, false, true)))
                .FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t));
            return type ?? throw new InvalidOperationException("No view type " + name);
        }

        private static string Text(string value)
        {
            if (!value.StartsWith("@string/"))
            {
                return value;
            }

            var strings = XDocument.Load(Path.Combine(Resources.Folder, "values", "strings.xml")).Root.Elements("string");
            // Only values/strings.xml is read, with no language or other qualifier folders, where
            // Android picks the best-matching values folder.
            return strings.Single(s => (string)s.Attribute("name") == value.Substring("@string/".Length)).Value;
        }

        private static string ResourceName(string value)
        {
            return value.Substring(value.IndexOf('/') + 1);
        }

        private View Build(XElement element)
        {
            // Android's special tags such as include, merge and fragment have no view type here
            // and throw, where Android handles them.
            var view = (View)Activator.CreateInstance(ViewType(element.Name.LocalName), Context);
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var prefix = element.GetPrefixOfNamespace(attribute.Name.Namespace);
                var key = prefix == null ? attribute.Name.LocalName : prefix + ":" + attribute.Name.LocalName;
                // Every attribute is recorded, but only the cases below take effect; Android also
                // applies layout sizes, margins, colours and the rest.
                view.Attributes[key] = attribute.Value;
                switch (key)
                {
                    case "android:id":
                        view.Id = Resources.Id("Id", ResourceName(attribute.Value));
                        break;
                    case "android:text":
                        ((TextView)view).Text = Text(attribute.Value);
                        break;
                    case "android:src":
                        ((ImageView)view).SetImageResource(Resources.Id("Drawable", ResourceName(attribute.Value)));
                        break;
                    case "android:visibility":
                        view.Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), attribute.Value, true);
                        break;
                    case "android:checked":
                        ((CompoundButton)view).Checked = bool.Parse(attribute.Value);
                        break;
                    case "android:enabled":
                        view.Enabled = bool.Parse(attribute.Value);
                        break;
                }
            }

            foreach (var child in element.Elements())
            {
                ((ViewGroup)view).AddView(Build(child));
            }

            return view;
        }
    }
}
