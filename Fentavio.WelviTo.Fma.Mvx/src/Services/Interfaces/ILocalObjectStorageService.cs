/*
 * Declares async storage of typed objects, storing a list or one, and reading all back or one.
 */
namespace Fentavio.WelviTo.Fma.Mvx.Services.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface ILocalObjectStorageService<T>
    {
        Task StoreObjectsAsync(IList<T> objectsToStore);

        Task StoreObjectAsync(T objectsToStore);

        Task<IList<T>> GetAllObjectsAsync();

        Task<T> GetObjectAsync();
    }
}
