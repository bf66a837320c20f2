/*
 * Registers factories with ObjectMapperRegistrar for two domain-to-observable pairs. Messages use
 * the plain BaseObjectMapper, and participants use ParticipantMapper with its value conversions.
 */
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.Mappers
{
    public static class MapperBindings
    {
        public static void RegisterBindings()
        {
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Domain.Lbm, Observable.Lbm>>(()=>new BaseObjectMapper<Domain.Lbm, Observable.Lbm>());
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Norvevex.Shared.Core.Domain.Participant, Norvevex.Shared.Core.Observable.Participant>>(() => new ParticipantMapper());
        }
    }
}
