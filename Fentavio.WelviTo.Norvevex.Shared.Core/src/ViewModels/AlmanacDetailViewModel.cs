/*
 * Shows one almanac chosen from a list that lives in a shared singleton, so the selection outlives
 * this view model. MvvmCross calls Init with the navigation parameter, which marks the selected
 * item before the view binds to AlmanacObservable.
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
	public class AlmanacDetailViewModel : BaseViewModel
	{
		public AlmanacDetailViewModel()
		{
		}
		
		public void Init(String almanacId)
		{
			// The id arrives as a string and is handed to the singleton unchanged.
			SingletonBase<Almanac>.Instance.SetSelectedObservable(almanacId);
		}
		
		public Observable.Almanac AlmanacObservable
        {
			 get
			{
				return  SingletonBase<Almanac>.Instance.SelectedObservable;
			}
             set
             {
			   	// Writing replaces the shared selection, which any view model reading the
			   	// singleton also sees.
			   	SingletonBase<Almanac>.Instance.SelectedObservable = value;
                RaisePropertyChanged(() => AlmanacObservable);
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
                    SingletonBase<Almanac>.Instance.ResetSelectedObservable();
                    goBack.Execute(null);
                });
            }
        }
	}
}
