#region

using Fentavio.WelviTo.Norvevex.Participant.Core.Domain;
using Fentavio.WelviTo.Norvevex.Participant.Core.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;

#endregion

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Mappers
{
    /// <summary>
    ///     The <see cref="ObjectMapperRegistrar" /> to register bindings for the Participant project.
    /// </summary>
    public static class MapperBindings
    {
        /// <summary>
        ///     This method registers all the bindings which belongs to the Participant module in the MVvmCross initializer for
        ///     the App project
        /// </summary>
        public static void RegisterBindings()
        {
            // Each binding registers a factory, so a new mapper instance comes from the lambda
            // rather than being built here; the interface type given is the key that Mvx.Resolve
            // looks up.
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Shared.Core.Domain.History, Observable.History>>(
                () => new BaseObjectMapper<Shared.Core.Domain.History, Observable.History>());

            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Domain.Lbm, Observable.Lbm>>(
                () => new BaseObjectMapper<Domain.Lbm, Observable.Lbm>());

            // ParticipantMapper converts distances and adds session data, so it must be bound here
            // instead of the plain BaseObjectMapper used for History and Lbm.
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Shared.Core.Domain.Participant, Shared.Core.Observable.Participant>>(
                () => new ParticipantMapper());

            // Same type on both sides, so this binding copies one observable History record onto
            // another.
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<Observable.History, Observable.History>>(
                () => new ObservableHistoryMapper());
        }
    }
}
