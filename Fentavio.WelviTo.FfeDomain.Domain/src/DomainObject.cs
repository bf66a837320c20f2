/*
 * Abstract identity base whose Id starts at default(TId) and which counts as transient while the
 * Id is null or default.
 */
using System;



namespace Fentavio.WelviTo.FfeDomain.Domain
{
	public abstract class DomainObject<TId>
	{
		#region Fields

		private TId _id = default(TId);

		#endregion

		#region Autoproperty

		public TId Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		#endregion


		#region Public Methods

		public virtual bool IsTransient()
		{
			// The null check covers reference and nullable ids; for an int id, 0 equals default
			// and so is transient.
			return this.Id == null || this.Id.Equals(default(TId));
		}

		#endregion
	}
}
