using System;
using System.Collections.Generic;
using System.Threading;

namespace Fentavio.WelviTo.Fma.Utils
{
	//
	// This generic class implements a not limited thread safe Queue of objects
	// Not exceed your memory and resources :)
	public class ObjectQueue<TObjectType> : IDisposable where TObjectType : class
	{
		public ObjectQueue()
		{
		}

		// The thread safe objects queue
		private Queue<TObjectType> _objectQueue = new Queue<TObjectType>();
		private ManualResetEvent _objectQueueEvent = new ManualResetEvent(false);

		public ManualResetEvent ObjectQueueEvent
		{
			get { return _objectQueueEvent; }
		}

		// Exposes the thread safe objects queue itself (NOT thread safe)
		public Queue<TObjectType> Storage
		{
			get { return _objectQueue; }
			set { _objectQueue = value; }
		}

		// Adds an object to the thread safe queue
		// An Enqueue succesful call means the object is in the queue
		public void Enqueue(TObjectType obj)
		{
			lock (this)
			{
				// Add the object to the objects queue thread safe
				_objectQueue.Enqueue(obj);
				// Signal that there are objects
				_objectQueueEvent.Set();
			}
		}

		// Removes and returns an object of the thread safe queue
		// If there are no objexts in the queue the operation returns immediatly with NULL as a result
		public TObjectType Dequeue()
		{
			TObjectType obj = null;
			lock (this)
			{
				// If there are objects available get one
				if (_objectQueue.Count > 0)
				{
					// Retrieve the object
					obj = _objectQueue.Dequeue();
				}

				// Mark the event when the queue is empty
				if (_objectQueue.Count == 0)
				{
					// Reset runs under the same lock as Enqueue's Set, so a new item's signal can
					// never be lost behind this Reset.
					_objectQueueEvent.Reset();
				}
			}

			return obj;
		}

		// The thread waits until the queue has an object to return
		// Returns the first available object in the thread safe queue
		public TObjectType WaitAndDequeue()
		{
			// The event may still be set when another consumer already took the item, so a null
			// result means wait again. An enqueued null also comes back as null and is skipped
			// here.
			do
			{
				// Wait for the object
				// Now use the useful infinite wait
				_objectQueueEvent.WaitOne(Timeout.Infinite);
				// Get it and return
				TObjectType obj = Dequeue();
				if (obj != null)
				{
					return obj;
				}
			} while (true);
			// every iteration is a new event or a retry
		}

		#region IDisposable interface implementation
		// Implement the IDisposable interface
		public void Dispose()
		{
			// Delegate the real work to the overloaded method
			Dispose(true);

			// I have taken care of the cleanup so the GC should not do the finalization (don't promote the object to an older generation)
			GC.SuppressFinalize(this);
		}
		// This one is private, virtual is unnecessary as it is not in the interface and shouldn't be overrided
		private void Dispose(bool disposing)
		{
			// Queued items are disposed only from Dispose(), since during finalization they may
			// already be finalized.
			if (disposing)
			{
				// Lock all the objects
				lock (this)
				{
					// The queue contains objects and we should handle it as disposable
					TObjectType obj;
					// Dequeue takes the same lock again, which Monitor allows on the owning
					// thread. The loop stops at the first null, even if items follow it.
					do
					{
						// Get an object
						obj = Dequeue();
						if (obj != null)
						{
							// Test if the object is disposable
							IDisposable objectAsDisposable = obj as IDisposable;
							if (objectAsDisposable != null)
							{
								// Close it and free its releated resources
								objectAsDisposable.Dispose();
							}
						}
					} while (obj != null);
				} // lock(this)

				// The queue's own wait handle goes with it.
				_objectQueueEvent.Dispose();
			} // if ( disposing )
		} //private void Dispose(bool disposing)

		// Implement the objects finalizer for the last chance to dispose the objects in the queue if they are disposable (derived from IDisposable)
		~ObjectQueue()
		{
			// Come in to dispose all the objects in the queue
			Dispose(false);
		}
		#endregion // IDisposable interface implementation
	}
}
