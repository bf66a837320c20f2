/*
 * One event day: its start and end, an optional walking start and end, and which day it is.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Data;
using System;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class NorvevexDay : ObjectBase
    {
        #region ctor

        public NorvevexDay()
        {

        }

        #endregion

        #region properties

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        /// <summary>
        /// The walking times are nullable and may be absent. StartTime and EndTime are not nullable
        /// and read DateTime.MinValue if never set.
        /// </summary>
        public DateTime? WalkingStartTime { get; set; }

        public DateTime? WalkingEndTime { get; set; }

        public ENorvevexDay NorvevexDayType { get; set; }

        #endregion
    }
}
