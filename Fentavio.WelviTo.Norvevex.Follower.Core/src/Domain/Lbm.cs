/*
 * Message record with sender, time and distance from start; MapperBindings maps it to
 * Observable.Lbm.
 */
using System;
using Fentavio.WelviTo.Fma.Mvx.Data;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.Domain
{
    public class Lbm : ObjectBase
    {
        public string Message { get; set; }
        public string From { get; set; }
        public DateTime Date { get; set; }
        public int KmFromStart { get; set; }

    }
}
