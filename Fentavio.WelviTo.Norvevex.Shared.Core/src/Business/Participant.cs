/*
 * Abstract base with only a protected constructor, so it can be created only through a derived
 * class; it adds no members of its own.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Configuration;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Configuration;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Fentavio.WelviTo.Fma.Utils;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    public abstract class Participant
    {
        protected Participant()
        {

        }
    }
}
