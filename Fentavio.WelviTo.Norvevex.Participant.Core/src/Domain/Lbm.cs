/*
 * Holds the data for one message: its text, sender, date, distance in kilometres from the start,
 * event day, and whether a notification has been scheduled.
 */
using System;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Data;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Domain
{
    public class Lbm : ObjectBase
    {
        public Lbm()
        {
        }

        public string Message { get; set; }
        public string From { get; set; }
        public DateTime Date { get; set; }
        public int KmFromStart { get; set; }
        public ENorvevexDay NorvevexDay { get; set; }
        public bool HasNotificationScheduled { get; set; }
    }
}
