/*
 * Shows one route information item selected in a shared singleton. MvvmCross passes the id from
 * navigation to Init, which marks the selection. The bound property then reads and writes that
 * shared selection, and the back command resets it.
 */
using System;
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.CrossCore;
using MvvmCross.Plugins.AlertDialog;
using Cirrious.MvvmCross.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels
{
	public class RouteInformationDetailViewModel : BaseViewModel
	{
        private Observable.RouteInformation _routeInformation = new Observable.RouteInformation();

		public RouteInformationDetailViewModel()
		{
		}
		
		public void Init(String routeInformationId)
		{
			// The id is passed on as a string, unparsed, so matching it to an item is left to the
			// singleton.
			SingletonBase<RouteInformation>.Instance.SetSelectedObservable(routeInformationId);
		}
		
		public Observable.RouteInformation RouteInformationObservable
        {
			 get
			{
				return  SingletonBase<RouteInformation>.Instance.SelectedObservable;
			}
             set
             {
			   	// Assigning replaces the shared selection itself, not a copy held by this view
			   	// model.
			   	SingletonBase<RouteInformation>.Instance.SelectedObservable = value;
                RaisePropertyChanged(() => RouteInformationObservable);
			 }
        }
		
		/// <summary>
		/// Resets the shared selection when the back command runs, before the base command closes
		/// the view, so a later detail view starts clean.
		/// </summary>
		public override ICommand GoBackCommand
        {
          get
            {
                var goBack = base.GoBackCommand;
                return new MvxCommand(() =>
                {
                    SingletonBase<RouteInformation>.Instance.ResetSelectedObservable();
                    goBack.Execute(null);
                });
            }
        }
	}
}
