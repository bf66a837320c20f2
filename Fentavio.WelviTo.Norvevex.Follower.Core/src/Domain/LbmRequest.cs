/*
 * Payload that Business.Lbm.SendLbm fills for ILbmService. Unlike Domain.Lbm, it also names the
 * target participant and the event day.
 */
using System;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.Domain
{
    public class LbmRequest
    {
        public int ParticipantId { get; set; }
        public string Message { get; set; }
        public string From { get; set; }
        public DateTime Date { get; set; }
        public int KmFromStart { get; set; }
        public ENorvevexDay NorvevexDay { get; set; }
    }
}
