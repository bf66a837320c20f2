// Stand-in for MvvmCross 3's data binding (Cirrious.MvvmCross.Binding.*): the binding context of a
// view (its DataContext), the fluent one-way binding set, BindingInflate, which inflates a layout
// and applies each "local:MvxBind" of it to the DataContext, and the bindable list and image
// views. A binding reads "Target SourcePath[, Converter=Name][, ConverterParameter=Value]", keeps
// the view in step with the source path (each object on the path is watched for changes), writes
// user changes of text, checked state and progress back, and runs commands on Click and ItemClick.
namespace Cirrious.MvvmCross.Binding.BindingContext
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Reflection;

    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target) where TTarget : class, IMvxBindingContextOwner
        {
            return new MvxFluentBindingDescriptionSet<TTarget, TSource>(target);
        }
    }

    public class MvxFluentBindingDescriptionSet<TOwner, TSource> where TOwner : class, IMvxBindingContextOwner
    {
        private readonly TOwner _owner;
        private readonly System.Collections.Generic.List<Action<object>> _bindings = new System.Collections.Generic.List<Action<object>>();

        public MvxFluentBindingDescriptionSet(TOwner owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TChild, TSource> Bind<TChild>(TChild target)
        {
            var description = new MvxFluentBindingDescription<TChild, TSource>(target);
            _bindings.Add(description.Apply);
            return description;
        }

        public void Apply()
        {
            foreach (var binding in _bindings)
            {
                // Each binding reads the DataContext once, when Apply is called. MvvmCross's
                // fluent bindings follow a later change of DataContext, but a DataContext set
                // after Apply does not reach them in this stub.
                binding(_owner.BindingContext.DataContext);
            }
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource>
    {
        private readonly TTarget _target;
        private PropertyInfo _targetProperty;
        private PropertyInfo _sourceProperty;

        public MvxFluentBindingDescription(TTarget target)
        {
            _target = target;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
        {
            _targetProperty = (PropertyInfo)Member(targetProperty.Body);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            _sourceProperty = (PropertyInfo)Member(sourceProperty.Body);
            return this;
        }

        /// <summary>
        /// The binding runs one way only, source to target, with no converter. MvvmCross fluent
        /// bindings can also be two-way and can take a converter.
        /// </summary>
        internal void Apply(object source)
        {
            _targetProperty.SetValue(_target, _sourceProperty.GetValue(source));
            if (source is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged += (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == _sourceProperty.Name)
                    {
                        _targetProperty.SetValue(_target, _sourceProperty.GetValue(source));
                    }
                };
            }
        }

        private static MemberInfo Member(Expression body)
        {
            return ((MemberExpression)(body is UnaryExpression unary ? unary.Operand : body)).Member;
        }
    }
}

namespace Cirrious.MvvmCross.Binding.Droid.BindingContext
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using Android.App;
    using Android.Content;
    using Android.Views;
    using Android.Widget;
    using Cirrious.CrossCore;
    using Cirrious.CrossCore.Converters;
    using Cirrious.CrossCore.Core;
    using Cirrious.MvvmCross.Binding.BindingContext;
    using Cirrious.MvvmCross.Binding.Droid.Views;

    public class MvxAndroidBindingContext : IMvxBindingContext
    {
        private readonly List<MvxViewBinding> _bindings = new List<MvxViewBinding>();
        private object _dataContext;

        /// <summary>
        /// This stub ignores the layout inflater holder, and BindingInflate builds its own inflater
        /// from the owner. In MvvmCross the binding context inflates through the holder.
        /// </summary>
        public MvxAndroidBindingContext(Context context, object layoutInflaterHolder)
        {
            Context = context;
        }

        public Context Context { get; private set; }

        public object DataContext
        {
            get
            {
                return _dataContext;
            }

            set
            {
                _dataContext = value;
                foreach (var binding in _bindings.ToList())
                {
                    binding.Apply(value);
                }
            }
        }

        internal void Add(MvxViewBinding binding)
        {
            _bindings.Add(binding);
            binding.Apply(_dataContext);
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            var context = (owner as Context) ?? (owner as Android.Support.V4.App.Fragment)?.Activity ?? Application.Context;
            var view = new LayoutInflater(context).Inflate(resourceId, viewGroup);
            MvxBindingEngine.Bind(view, (MvxAndroidBindingContext)owner.BindingContext);
            return view;
        }
    }

    /// <summary>Parses and applies the bindings of inflated views; holds the value converters by name.</summary>
    public static class MvxBindingEngine
    {
        public static readonly Dictionary<string, IMvxValueConverter> Converters = new Dictionary<string, IMvxValueConverter>();

        internal static void Bind(View view, MvxAndroidBindingContext context)
        {
            if (view.Attributes.TryGetValue("local:MvxBind", out var bindings))
            {
                foreach (var description in bindings.Split(';').Select(d => d.Trim()).Where(d => d.Length > 0))
                {
                    context.Add(new MvxViewBinding(view, description));
                }
            }

            if (view is MvxListView)
            {
                return;
            }

            var group = view as ViewGroup;
            for (var i = 0; group != null && i < group.ChildCount; i++)
            {
                Bind(group.GetChildAt(i), context);
            }
        }

        internal static void OnUiThread(Action action)
        {
            Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(action);
        }
    }

    internal class MvxViewBinding
    {
        private readonly View _view;
        private readonly string _target;
        private readonly string[] _path;
        private readonly IMvxValueConverter _converter;
        private readonly string _parameter;
        private readonly List<KeyValuePair<INotifyPropertyChanged, string>> _watched = new List<KeyValuePair<INotifyPropertyChanged, string>>();
        private object _source;
        private bool _updating;

        public MvxViewBinding(View view, string description)
        {
            _view = view;
            var parts = description.Split(',').Select(p => p.Trim()).ToList();
            var words = parts[0].Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            _target = words[0];
            _path = words.Length < 2 || words[1].Trim() == "." ? new string[0] : words[1].Trim().Split('.');
            foreach (var option in parts.Skip(1).Select(p => p.Split(new[] { '=' }, 2)))
            {
                if (option[0].Trim() == "Converter")
                {
                    // A converter name that was never registered throws KeyNotFoundException here,
                    // while the layout is being inflated. MvvmCross instead logs that it could not
                    // find the named converter and binds without one.
                    _converter = MvxBindingEngine.Converters[option[1].Trim()];
                }
                else if (option[0].Trim() == "ConverterParameter")
                {
                    _parameter = option[1].Trim().Trim('\'');
                }
            }

            HookViewEvents();
        }

        public void Apply(object source)
        {
            _source = source;
            Watch();
            UpdateView();
        }

        private void Watch()
        {
            foreach (var watched in _watched)
            {
                watched.Key.PropertyChanged -= OnSourceChanged;
            }

            _watched.Clear();
            var current = _source;
            foreach (var name in _path)
            {
                if (current is INotifyPropertyChanged notifying)
                {
                    notifying.PropertyChanged += OnSourceChanged;
                    _watched.Add(new KeyValuePair<INotifyPropertyChanged, string>(notifying, name));
                }

                current = current?.GetType().GetProperty(name)?.GetValue(current);
            }
        }

        private void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_watched.Any(w => w.Key == sender && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == w.Value)))
            {
                Watch();
                MvxBindingEngine.OnUiThread(UpdateView);
            }
        }

        private object Owner()
        {
            var current = _source;
            foreach (var name in _path.Take(_path.Length - 1))
            {
                current = current?.GetType().GetProperty(name)?.GetValue(current);
            }

            return current;
        }

        private object Value()
        {
            if (_path.Length == 0)
            {
                return _source;
            }

            var owner = Owner();
            return owner?.GetType().GetProperty(_path[_path.Length - 1])?.GetValue(owner);
        }

        private void UpdateView()
        {
            if (_target == "Click" || _target == "ItemClick")
            {
                return;
            }

            _updating = true;
            try
            {
                var value = Value();
                if (_converter != null)
                {
                    value = _converter.Convert(value, typeof(object), _parameter, CultureInfo.CurrentUICulture);
                }

                switch (_target)
                {
                    case "Visible":
                    case "Hidden":
                        _view.Visibility = (value is bool shown && shown) == (_target == "Visible") ? ViewStates.Visible : ViewStates.Gone;
                        break;
                    case "DrawableId":
                        ((ImageView)_view).SetImageResource(value == null ? 0 : Convert.ToInt32(value));
                        break;
                    case "Text":
                        ((TextView)_view).Text = value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
                        break;
                    default:
                        var property = _view.GetType().GetProperty(_target);
                        property.SetValue(_view, value == null || property.PropertyType.IsInstanceOfType(value)
                            ? value
                            : Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
                        break;
                }
            }
            catch (Exception ex)
            {
                // As MvvmCross does, a source that fails to give its value leaves the view as it is.
                Mvx.Resolve<Cirrious.CrossCore.Platform.IMvxTrace>().Trace(Cirrious.CrossCore.Platform.MvxTraceLevel.Warning, "Binding", _target + " " + string.Join(".", _path) + ": " + (ex.InnerException ?? ex).Message);
            }
            finally
            {
                _updating = false;
            }
        }

        private void HookViewEvents()
        {
            switch (_target)
            {
                case "Click":
                    // The command runs without a CanExecute check, and the view's enabled state
                    // does not follow CanExecuteChanged. This differs from MvvmCross's click
                    // binding, which checks CanExecute first.
                    _view.Click += (s, e) => (Value() as ICommand)?.Execute(null);
                    break;
                case "ItemClick":
                    ((ListView)_view).ItemClick += (s, e) => (Value() as ICommand)?.Execute(((MvxListView)_view).ItemsSource?.Cast<object>().ElementAt(e.Position));
                    break;
                case "Text":
                    if (_view is EditText text)
                    {
                        text.TextChanged += (s, e) => WriteBack(text.Text);
                    }

                    break;
                case "Checked":
                    ((CompoundButton)_view).CheckedChange += (s, e) => WriteBack(((CompoundButton)_view).Checked);
                    break;
                case "Progress":
                    ((SeekBar)_view).StopTrackingTouch += (s, e) => WriteBack(((SeekBar)_view).Progress);
                    break;
            }
        }

        private void WriteBack(object value)
        {
            var owner = Owner();
            var property = owner?.GetType().GetProperty(_path[_path.Length - 1]);
            if (_updating || property == null || !property.CanWrite)
            {
                return;
            }

            if (_converter != null)
            {
                value = _converter.ConvertBack(value, property.PropertyType, _parameter, CultureInfo.CurrentUICulture);
            }

            property.SetValue(owner, value == null || property.PropertyType.IsInstanceOfType(value)
                ? value
                : Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
        }
    }
}

namespace Cirrious.MvvmCross.Binding.Droid.Views
{
    using System.Collections;
    using System.Collections.Specialized;
    using Android.App;
    using Android.Content;
    using Android.Content.Res;
    using Android.Widget;
    using Cirrious.MvvmCross.Binding.Droid.BindingContext;

    public class MvxImageView : ImageView
    {
        public MvxImageView(Context context) : base(context)
        {
        }

        /// <summary>
        /// In this stub the property only holds the URL. MvvmCross's image view downloads the image
        /// from it and shows it.
        /// </summary>
        public string ImageUrl { get; set; }
    }

    /// <summary>
    /// Shows one row per item of ItemsSource: the item layout named by "local:MvxItemTemplate"
    /// bound to the item, or the item's text.
    /// </summary>
    public class MvxListView : ListView
    {
        private IEnumerable _itemsSource;

        public MvxListView(Context context) : base(context)
        {
        }

        public IEnumerable ItemsSource
        {
            get
            {
                return _itemsSource;
            }

            set
            {
                if (_itemsSource is INotifyCollectionChanged old)
                {
                    old.CollectionChanged -= OnCollectionChanged;
                }

                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged changing)
                {
                    changing.CollectionChanged += OnCollectionChanged;
                }

                Refill();
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MvxBindingEngine.OnUiThread(Refill);
        }

        /// <summary>
        /// Every collection change rebuilds all rows, and each row is a new view with its own
        /// binding context. MvvmCross's list view goes through an adapter instead.
        /// </summary>
        private void Refill()
        {
            RemoveAllViews();
            foreach (var item in _itemsSource ?? new object[0])
            {
                if (Attributes.TryGetValue("local:MvxItemTemplate", out var template))
                {
                    var context = new MvxAndroidBindingContext(Context, null) { DataContext = item };
                    var row = new Android.Views.LayoutInflater(Context).Inflate(Resources.Id("Layout", template.Substring(template.IndexOf('/') + 1)), null);
                    MvxBindingEngine.Bind(row, context);
                    AddView(row);
                }
                else
                {
                    AddView(new TextView(Context) { Text = item?.ToString() });
                }
            }
        }
    }
}

namespace Cirrious.MvvmCross.Binding.Droid
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Cirrious.MvvmCross.Binding.Droid.Target
{
    internal static class NamespacePlaceholder
    {
    }
}
