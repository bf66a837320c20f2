/*
 * Lists all almanacs and opens the detail for a tapped one. The constructor starts an asynchronous
 * load of every almanac without waiting for it. The list and loading flag read and write a shared
 * singleton, so the data and its state persist across instances of this view model.
 */
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.MvvmCross.ViewModels;
using Melrivan.Uncommon.Collections;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels
{
	public class AlmanacOverviewViewModel : BaseViewModel
	{
		public AlmanacOverviewViewModel()
		{
			BaseListBusiness<Business.Almanac, Domain.Almanac, IAlmanacService>.GetAllAsync();
		}
		
		public ISortedObservableCollection<Observable.Almanac> AlmanacObservables
		{
			get
			{
				return SingletonBase<Almanac>.Instance.Observables;
			}
             set
             {
			   	SingletonBase<Almanac>.Instance.Observables = value;
                RaisePropertyChanged(() => AlmanacObservables);
			 }
        }
		
		public bool IsLoading
        {
			 get
			{
				return SingletonBase<Almanac>.Instance.IsLoading;
			}
			 set
			 {
				SingletonBase<Almanac>.Instance.IsLoading = value;
				RaisePropertyChanged(() => IsLoading);
			 }
        }
		
		public ICommand AlmanacDetailCommand
        {
            get
            {
                return new MvxCommand<Observable.Almanac>(almanac =>
                                                            {
																// An item with Id 0 opens nothing. Otherwise the id
																// goes as the almanacId navigation parameter, which
																// AlmanacDetailViewModel.Init receives as a string.
																if(almanac.Id != 0)
																{
																	ShowViewModel<AlmanacDetailViewModel>(new { almanacId = almanac.Id });
																}
                                                            });
            }
        }
	}
}
