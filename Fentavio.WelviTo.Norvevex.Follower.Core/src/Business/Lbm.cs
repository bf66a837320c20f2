/*
 * Sends a message for a participant. SendLbm packs its arguments into an LbmRequest stamped with
 * the current UTC time. It hands the request to the ILbmService resolved from the Mvx container
 * and returns that service's result.
 */
using System;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Follower.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Cirrious.CrossCore;
using ILbmService = Fentavio.WelviTo.Norvevex.Follower.Core.Services.Interfaces.ILbmService;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.Business
{
    public class Lbm
    {
        public static async Task<bool> SendLbm(int participantId, string from, int kmFromStart, string message, ENorvevexDay day)
        {
            // The timestamp is set here at send time, never by the caller.
            var lbm = new LbmRequest
            {
                Date = DateTime.UtcNow,
                From = from,
                KmFromStart = kmFromStart,
                Message = message,
                ParticipantId = participantId,
                NorvevexDay =  day
            };

            return await Mvx.Resolve<ILbmService>().SendLbm(lbm).ConfigureAwait(false);
        }
    }
}
