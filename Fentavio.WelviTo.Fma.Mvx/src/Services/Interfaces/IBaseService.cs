/*
 * Declares async reads of domain entities, either as a list or as one entity.
 */
namespace Fentavio.WelviTo.Fma.Mvx.Services.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IBaseService<TDomain>
    {
        Task<IList<TDomain>> GetEntitiesAsync();
        Task<TDomain> GetEntityAsync();
    }
}
