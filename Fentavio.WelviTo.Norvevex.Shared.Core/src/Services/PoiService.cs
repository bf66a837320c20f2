/*
 * Implements IPoiService for Poi entries. Both members throw NotImplementedException as soon as
 * they are called, before any task is returned.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services
{
    public class PoiService : IPoiService
    {
        public Task<IList<Poi>> GetEntitiesAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<Poi> GetEntityAsync()
        {
            throw new System.NotImplementedException();
        }
    }
}
