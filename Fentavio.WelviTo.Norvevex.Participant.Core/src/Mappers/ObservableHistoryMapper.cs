/*
 * Copies the walk-history fields from one observable History to another, serving the
 * observable-to-observable binding. UpdateSource hands its arguments to Update, which writes each
 * listed property from its first argument onto its second.
 */
#region Usings

using Fentavio.WelviTo.Norvevex.Participant.Core.Observable;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;

#endregion

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Mappers
{
    public class ObservableHistoryMapper : BaseObjectMapper<History, History>
    {
        public override void UpdateSource(History destination, History source)
        {
            Update(destination, source);
        }

        private static void Update(History destination, History source)
        {
            // Nothing is copied when either instance is null, so the other history stays
            // untouched.
            if (source != null && destination != null)
            {
                source.AverageSpeed = destination.AverageSpeed;
                source.NorvevexDay = destination.NorvevexDay;
                source.FinishTime = destination.FinishTime;
                source.RouteType = destination.RouteType;
                source.StarTime = destination.StarTime;
                source.TimeWalked = destination.TimeWalked;
                source.Id = destination.Id;
                source.Business = destination.Business;
            }
        }
    }
}
