using System;
using System.Collections.Generic;
using System.Linq;

namespace Fentavio.WelviTo.Fma.Utils
{
    /// <summary>Stores objects mapped to arbitrary keys</summary>
    /// <typeparam name="TKeyType">The type of dictionary keys</typeparam> 
    /// <typeparam name="TObjectType">The type of stored objects</typeparam>
    public class ObjectStorage<TKeyType, TObjectType> : IDisposable where TObjectType : class
    {
        /// <summary>Gets/sets the object dictionary</summary>
        public Dictionary<TKeyType, TObjectType> Storage
        {
            get => _objectStorage;
            // Replacing the dictionary bypasses the lock; the setter is not synchronized with
            // other operations.
            set => _objectStorage = value;
        }

        /// <summary>Stores/retrieves objects by key</summary>
        public TObjectType this[TKeyType objectKey]
        {
            get => GetObject(objectKey);
            set => StoreObject(objectKey, value);
        }

        /// <summary>Returns the list of all objects stored in this storage instance</summary>
        public IList<TObjectType> GetAllObjects()
        {
            lock (this)
                return _objectStorage.Select(x => x.Value).ToList();
        }

        /// <summary>Stores an object using the specified key</summary>
        public void StoreObject(TKeyType objectKey, TObjectType obj)
        {
            lock (this)
                _objectStorage[objectKey] = obj;
        }

        /// <summary>Retrieves an object by key</summary>
        /// <returns>The stored object or null, if an object with the specified key cannot be found</returns>
        public TObjectType GetObject(TKeyType objectKey)
        {
            TObjectType foundObject = null;
            lock (this)
            {
                // A missing key yields null rather than throwing.
                if (_objectStorage.ContainsKey(objectKey))
                    foundObject = _objectStorage[objectKey];
            }
            return foundObject;
        }

        /// <summary>Removes an object from storage</summary>
        public void RemoveObject(TKeyType objectKey)
        {
            IDisposable objectToDispose = null;
            lock (this)
            {
                if (_objectStorage.ContainsKey(objectKey))
                {
                    // Objects that do not implement IDisposable are removed without any release
                    // step.
                    objectToDispose = _objectStorage[objectKey] as IDisposable;
                    _objectStorage.Remove(objectKey);
                }
            }
            // Dispose runs outside the lock so a slow or re-entrant Dispose cannot hold up other
            // callers of this storage.
            if (objectToDispose != null)
                objectToDispose.Dispose();
        }

        /// <summary>Retrieves one of the keys used</summary>
        private TKeyType RetrieveFirstObjectKey(out bool keyRetrieved)
        {
            lock (this)
            { 
                // When the storage is empty, keyRetrieved is false and the returned key is the
                // type's default, which callers must ignore.
                if (_objectStorage.Count > 0)
                {
                    keyRetrieved = true;
                    return _objectStorage.Keys.First();
                }
            }
            keyRetrieved = false;
            return default(TKeyType);
        }

        #region Implementation of IDisposable

        /// <summary>Internal dictionary used to store the objects.</summary>
        private Dictionary<TKeyType, TObjectType> _objectStorage = new Dictionary<TKeyType, TObjectType>();


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The finalizer path touches nothing, since the stored objects may already have been
            // finalized.
            if (disposing)
            {
                // The lock is re-entrant, so the nested locks in RetrieveFirstObjectKey and
                // RemoveObject succeed on this thread while other threads stay blocked until every
                // object is gone.
                lock (this)
                {
                    bool keyRetrieved;
                    do
                    {
                        // Keys are fetched one at a time because RemoveObject changes the
                        // dictionary, which would break an enumeration over Keys.
                        TKeyType keyToDispose = RetrieveFirstObjectKey(out keyRetrieved);
                        if (keyRetrieved)
                            RemoveObject(keyToDispose);
                    } while (keyRetrieved);
                }
            }
        }

        ~ObjectStorage()
        {
            Dispose(false);
        }

        #endregion
    }

    /// <summary>Stores objects keyed with an auto-generated key</summary>
    /// <typeparam name="TObjectType">Type of objects being stored</typeparam>
    public class ObjectStorage<TObjectType> : ObjectStorage<int, TObjectType> where TObjectType : class
    {
        /// <summary>Stores a new object and generates a unique key for it using the internal KeyGenerator instance</summary>
        /// <returns>The generated unique key associated with the stored object</returns>
        public int StoreObject(TObjectType obj)
        {
            int key = _keyGenerator.NewKey();
            StoreObject(key, obj);
            return key;
        }

        /// <summary>
        /// Each storage has its own generator, so keys are unique only within one storage, not
        /// across instances.
        /// </summary>
        private KeyGenerator _keyGenerator = new KeyGenerator();
    }
}
