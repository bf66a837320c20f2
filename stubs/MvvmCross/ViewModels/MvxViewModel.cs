// Stand-in for MvvmCross 3's view models, commands and navigation (Cirrious.MvvmCross.ViewModels).
// ShowViewModel and Close go to the IMvxViewPresenter that the host registers; the
// IMvxViewModelLoader that the setup registers builds a requested view model, calls its Init
// methods with the request's values by parameter name, then Start (no saved state is restored).
namespace Cirrious.MvvmCross.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using Cirrious.CrossCore;
    using Cirrious.MvvmCross.Views;

    /// <summary>
    /// Only Start is here; MvvmCross's IMvxViewModel also declares Init, ReloadState and SaveState,
    /// which take bundles.
    /// </summary>
    public interface IMvxViewModel
    {
        void Start();
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType, IDictionary<string, string> parameterValues)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterValues;
        }

        public Type ViewModelType { get; private set; }

        public IDictionary<string, string> ParameterValues { get; private set; }
    }

    public abstract class MvxPresentationHint
    {
    }

    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
        {
            ViewModelToClose = viewModelToClose;
        }

        public IMvxViewModel ViewModelToClose { get; private set; }
    }

    public interface IMvxBundle
    {
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
    }

    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            var viewModel = (IMvxViewModel)Activator.CreateInstance(request.ViewModelType);
            foreach (var init in request.ViewModelType.GetMethods().Where(m => m.Name == "Init"))
            {
                // A parameter the request does not name gets null.
                var arguments = init.GetParameters().Select(p =>
                    request.ParameterValues.TryGetValue(p.Name, out var value) && value != null
                        ? Convert.ChangeType(value, p.ParameterType, CultureInfo.InvariantCulture)
                        : null).ToArray();
                init.Invoke(viewModel, arguments);
            }

            viewModel.Start();
            return viewModel;
        }
    }

    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null) where TViewModel : IMvxViewModel
        {
            var values = parameterValuesObject == null
                ? new Dictionary<string, string>()
                : parameterValuesObject.GetType().GetProperties().ToDictionary(
                    p => p.Name, p => Convert.ToString(p.GetValue(parameterValuesObject), CultureInfo.InvariantCulture));
            // The request goes straight to the presenter on the caller's thread; MvvmCross hands
            // it to its view dispatcher, which shows it on the main thread.
            Mvx.Resolve<IMvxViewPresenter>().Show(new MvxViewModelRequest(typeof(TViewModel), values));
            return true;
        }
    }

    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        public virtual void Start()
        {
        }

        protected bool Close(IMvxViewModel viewModel)
        {
            Mvx.Resolve<IMvxViewPresenter>().ChangePresentation(new MvxClosePresentationHint(viewModel));
            return true;
        }
    }

    public class MvxCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public MvxCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Always true, and CanExecuteChanged is never raised: unlike MvvmCross's MvxCommand, this
        /// stub takes no canExecute function and has no RaiseCanExecuteChanged.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter == null ? default(T) : (T)parameter);
        }
    }

    public class MvxCommand : MvxCommand<object>
    {
        public MvxCommand(Action execute) : base(parameter => execute())
        {
        }
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public class MvxAppStart<TViewModel> : MvxNavigatingObject, IMvxAppStart where TViewModel : IMvxViewModel
    {
        public void Start(object hint = null)
        {
            ShowViewModel<TViewModel>();
        }
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        protected IEnumerable<Type> CreatableTypes()
        {
            return Cirrious.CrossCore.IoC.MvxTypeExtensions.CreatableTypes(GetType().Assembly);
        }

        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
        {
            Mvx.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
        }
    }
}

namespace Cirrious.MvvmCross.Views
{
    using Cirrious.MvvmCross.ViewModels;

    public interface IMvxViewPresenter
    {
        void Show(MvxViewModelRequest request);

        void ChangePresentation(MvxPresentationHint hint);
    }
}
