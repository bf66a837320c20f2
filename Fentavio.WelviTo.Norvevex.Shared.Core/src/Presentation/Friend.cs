/*
 * Keeps friend observables in step with messenger traffic. Initialize subscribes to whole-list
 * messages, which are passed to the base SuccessAsyncHandler under a shared lock and followed by a
 * wait on Cde. It also subscribes to single-friend messages, whose domain data is mapped onto the
 * observable with the same id. Messages sent before Initialize runs are not seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Norvevex.Shared.Core.Utils;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Fentavio.WelviTo.Fma.Mvx.Services;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Presentation
{
	/// <summary>
	///     Friend presentation/proxy class
	/// </summary>
	public sealed class Friend : BasePresentation<Friend, Business.Friend, Domain.Friend, Observable.Friend>
	{
		private MvxSubscriptionToken _friendToken;

		public void Initialize()
		{
			IMvxMessenger messenger = Mvx.Resolve<IMvxMessenger>();

			Token = messenger.Subscribe<MessageBase<IList<Business.Friend>>>(message =>
			{
				// The lock is static, so list messages for every Friend instance are handled one
				// at a time, and each waits on Cde before the next can enter.
				lock (LockObject)
				{
					SuccessAsyncHandler(message.Object);
					Cde.Wait();
				}
			});

			_friendToken = messenger.Subscribe<MessageBase<Business.Friend>>(message => FriendUpdatedAsyncCallback(message.Object));

		}

		/// <summary>
		///     Callback for the updated friends
		/// </summary>
		/// <param name="friend">
		///     Type:<see cref="Business.Friend" />
		///     The updated friend 
		/// </param>
		private void FriendUpdatedAsyncCallback(Business.Friend friend)
		{
			if (friend != null)
			{
				// A friend whose id has no matching observable is ignored, and no new observable
				// is added.
				if (Observables.Select(x => x.Id).Contains(friend.DomainEntity.Id))
				{
					Mvx.Resolve<IObjectMapper<Domain.Friend, Observable.Friend>>().UpdateDestination(friend.DomainEntity,
						Observables.First(x => x.Id == friend.DomainEntity.Id));
				}
			}
		}

		public void SetSelectedObservable(string observableId)
		{
			if (Observables.Any())
			{
				// A non-numeric id makes Convert.ToInt32 throw, and an id with no match makes
				// First throw.
				SelectedObservable = Observables.First(x => x.Id == Convert.ToInt32(observableId));
			}
		}

		private static readonly object LockObject = new object();

		public void WaitForCde()
		{
			Cde.Wait();
		}
	}
}
