using System;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Participant.Core.Properties;
using Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Data;
using MvvmCross.Plugins.AlertDialog.Abstractions;
using Server.Fma.Core.Lib;
using UPlatform.Uncommon.Core.Validator;
using UPlatform.Uncommon.Core.ValueObject;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Business
{
  /// <summary>
  /// Static facade over the history list; storage, data access and subscriber publishing come from
  /// BaseListBusiness.
  /// </summary>
  public class History : BaseListBusiness<History, Shared.Core.Domain.History, IHistoryService>
  {
      public History()
      {
      }
      
      /// <summary>
      /// Any exception is swallowed, so a failed socket update leaves storage and subscribers
      /// unchanged.
      /// </summary>
      public static async Task UpdateHistoryFromSocket(Norvevex.Shared.Core.Domain.History[] data)
      {
          try
          {
              var history = await Mvx.Resolve<IHistoryService>().GetHistoryAsync();

              // When the service returns null, local storage is written before the socket data
              // replaces the in-memory list.
              if (history == null)
                  await StoreLocalAsync();

              RefreshStorage(data);

              // Subscribers are notified only after storage holds the new data.
              PublishToSubscribers();
          }
          catch (Exception)
          {
          }
      }
      
      public static async Task<RequestResult<Norvevex.Shared.Core.Domain.History>> GetAsync(Guid participantId)
      {
          return await Services.GetAsync(participantId);
      }
      
      public static async Task DeleteCurrentParticipantLoocalAsync()
      {
          await DataAccess.DeleteLocalListAsync();
      }
  }
}
