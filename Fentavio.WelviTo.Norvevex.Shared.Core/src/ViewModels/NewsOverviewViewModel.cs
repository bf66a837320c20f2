using System;
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using System.Collections.Generic;
using Fentavio.WelviTo.Fma.Mvx.Business;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels
{
    public class NewsOverviewViewModel : BaseViewModel
    {
		private readonly MvxSubscriptionToken _token;
		private bool _previousButtonEnabled;
        private bool _nextButtonEnabled;
        private String _newsCountAsString;
		
        public NewsOverviewViewModel()
        {
			IMvxMessenger messenger = Mvx.Resolve<IMvxMessenger>();
			// The subscription is made before GetAllAsync starts, so the reply cannot arrive
			// before anyone is listening.
			_token = messenger.Subscribe<MessageBase<IList<Business.News>>>(message => SuccessAsyncHandler(message.Object));
			
			BaseListBusiness<Business.News, Domain.News, INewsService>.GetAllAsync();
        }
		
		public bool IsLoading
        {
			 get
			{
				return SingletonBase<News>.Instance.IsLoading;
			}
			 set
			 {
				SingletonBase<News>.Instance.IsLoading = value;
				RaisePropertyChanged(() => IsLoading);
			 }
        }
		
		/// <summary>
		/// Handles only the first result. It unsubscribes straight away, so later list messages do
		/// not reset the position. The count comes from the singleton, not from the list passed in.
		/// </summary>
		private void SuccessAsyncHandler(IList<Business.News> news)
		{
			IMvxMessenger messenger = Mvx.Resolve<IMvxMessenger>();
			messenger.Unsubscribe<MessageBase<IList<Business.News>>>(this._token);
			
			int newsCount = SingletonBase<News>.Instance.Observables.Count;
			// The news are sorted latest first, and "previous" steps to older news, toward the last
			// item; it is enabled when there are two or more items. Example: with 3 items the
			// counter shows 1/3 and previous leads to 2/3. Next stays off at the latest news.
			this.PreviousButtonEnabled = newsCount > 1;
			this.NewsCountAsString = String.Format("{0}/{1}", 1, newsCount);
			
			SingletonBase<News>.Instance.SelectFirstNewsObservable();
		}
		
		public Observable.News SelectedNewsObservable
        {
			 get
			{
				return  SingletonBase<News>.Instance.SelectedObservable;
			}
             set
             {
			   	SingletonBase<News>.Instance.SelectedObservable = value;
                RaisePropertyChanged(() => SelectedNewsObservable);
			 }
        }

		public String NewsCountAsString
		{
			get { return _newsCountAsString; }
			set { SetProperty(ref _newsCountAsString, value); }
		}
		
		public bool PreviousButtonEnabled
		{
			get { return _previousButtonEnabled; } 
			set { SetProperty(ref _previousButtonEnabled, value); }
		}
		
		public bool NextButtonEnabled 
		{
			get { return _nextButtonEnabled; } 
			set { SetProperty(ref _nextButtonEnabled, value); }
		}
		
		/// <summary>
		/// Steps to the next older news, one index up. At the last index, the oldest news, previous
		/// is disabled; the news do not wrap around.
		/// </summary>
		public ICommand PreviousNewsCommand
        {
            get
            {
                return new MvxCommand(() =>
                                          {
											  if(PreviousButtonEnabled)
											  {
												  int numberOfNews = SingletonBase<News>.Instance.Observables.Count;
												  int newPositionIndex = SingletonBase<News>.Instance.SelectPreviousNews();

                                                  // Example: with 4 items, going previous from 3/4
                                                  // selects index 3. The counter shows 4/4 and the
                                                  // previous button turns off.
                                                  if (newPositionIndex == numberOfNews - 1
                                                  )
                                                  {
													  PreviousButtonEnabled = false;
												  }
                                                  else
                                                  {
													  PreviousButtonEnabled = true;
												  }
												  // After moving backward there is always a following
												  // item, so next is enabled.
												  NextButtonEnabled = true;
												  this.NewsCountAsString = String.Format("{0}/{1}", newPositionIndex+1, numberOfNews);
                                              } 
                                          });
            }
        }
		
		/// <summary>
		/// Steps back to newer news, one index down. NextButtonEnabled starts false at the latest
		/// news and is set true by PreviousNewsCommand, once there is newer news to return to.
		/// </summary>
		public ICommand NextNewsCommand
        {
            get
            {
                return new MvxCommand(() =>
                                          { 
											  if(NextButtonEnabled)
											  {
												  int numberOfNews = SingletonBase<News>.Instance.Observables.Count;
												  int newPositionIndex = SingletonBase<News>.Instance.SelectNextNews();
                                                  
                                                  // Index 0 is the latest news, so next is disabled
                                                  // there.
                                                  if (newPositionIndex == 0
                                                  )
                                                  {
													  NextButtonEnabled = false;
												  }
                                                  else
                                                  {
													  NextButtonEnabled = true;
												  }
												  this.PreviousButtonEnabled = true;
                                                  // The index is zero-based and the counter is
                                                  // one-based. For example, index 2 of 5 shows as 3/5.
                                                  this.NewsCountAsString = String.Format("{0}/{1}", newPositionIndex+1, numberOfNews);
                                              } 
                                          });
            }
        }
    }
}
