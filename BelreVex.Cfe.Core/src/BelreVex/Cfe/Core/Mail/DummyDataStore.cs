/*
 * Implements the Google APIs IDataStore without storing anything: store, delete and clear finish
 * at once, and every read returns the type's default value, so no data is kept between calls.
 */
using System.Threading.Tasks;
using Google.Apis.Util.Store;

namespace BelreVex.Cfe.Core.Mail
{
    public class DummyDataStore : IDataStore
    {
        public DummyDataStore() { }

        public Task StoreAsync<T>(string key, T value)
        {
            return Task.Delay(0);
        }

        public Task DeleteAsync<T>(string key)
        {
            return Task.Delay(0);
        }

        public Task<T> GetAsync<T>(string key)
        {
            return Task.FromResult(default(T));
        }

        public Task ClearAsync()
        {
            return Task.Delay(0);
        }
    }
}
