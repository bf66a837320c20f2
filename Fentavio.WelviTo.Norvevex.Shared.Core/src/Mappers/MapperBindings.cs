/*
 * Registers, for each source and destination type pair, a factory that builds the mapper the
 * registrar hands out for that interface. Most pairs use the plain generic base mapper. Four
 * domain-to-observable pairs get their own mappers, which convert units or map nested objects, and
 * three observable-to-observable pairs get mappers that copy one observable onto another.
 * FriendMapper, ParticipantLocationMapper and RouteInformationMapper look up their nested mappers
 * by these same interface types, so those lookups and these bindings have to stay in step.
 */
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Mappers
{
    public static class MapperBindings
    {
        /// <summary>
        /// Each binding passes a lambda rather than an instance, so a mapper is built only when the
        /// factory is invoked.
        /// </summary>
        public static void RegisterBindings()
        {
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Domain.About, Observable.About>>(() => new BaseObjectMapper<Domain.About, Observable.About>());
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Domain.Alert, Observable.Alert>>(() => new BaseObjectMapper<Domain.Alert, Observable.Alert>());
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Domain.Almanac, Observable.Almanac>>(() => new BaseObjectMapper<Domain.Almanac, Observable.Almanac>());
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Fma.Mvx.Cms.CmsFile, Observable.CmsFile>>(() => new CmsFileMapper());
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Domain.NorvevexDay, Observable.NorvevexDay>>(() => new BaseObjectMapper<Domain.NorvevexDay, Observable.NorvevexDay>());
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Domain.Friend, Observable.Friend>>(() => new FriendMapper());
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Domain.News, Observable.News>>(() => new BaseObjectMapper<Domain.News, Observable.News>());
            // The only pair where both types are domain types: a participant is mapped straight
            // into a friend with the base mapper.
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Domain.Participant, Domain.Friend>>(() => new BaseObjectMapper<Domain.Participant, Domain.Friend>());
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Domain.ParticipantLocation, Observable.ParticipantLocation>>(() => new ParticipantLocationMapper());
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Domain.Route, Observable.Route>>(() => new BaseObjectMapper<Domain.Route, Observable.Route>());
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Domain.RouteInformation, Observable.RouteInformation>>(() => new RouteInformationMapper());
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Domain.Segment, Observable.Segment>>(() => new BaseObjectMapper<Domain.Segment, Observable.Segment>());
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Domain.Weather, Observable.Weather>>(() => new BaseObjectMapper<Domain.Weather, Observable.Weather>());

            // Same-type observable bindings, used to copy the fields of one observable onto
            // another existing instance.
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Observable.News, Observable.News>>(() => new ObservableNewsMapper());
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Observable.Weather, Observable.Weather>>(() => new ObservableWeatherMapper());
			ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Observable.RouteInformation, Observable.RouteInformation>>(() => new ObservableRouteInformationMapper());
        }
    }
}
