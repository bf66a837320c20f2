/*
 * Extends the identity base with a lifecycle status and nullable deletion and publication
 * timestamps; none of these carry DataMember attributes.
 */
using System;
using Fentavio.WelviTo.FfeDomain.Domain.Enums;


namespace Fentavio.WelviTo.FfeDomain.Domain
{
	public class CrudDomainObject<TId> : DomainObject<TId>
	{
		#region Autoproperty

		public EStatus Status
		{
			get;
			set;
		}


		/// <summary>
		/// Nullable, so the value stays null until a date is assigned.
		/// </summary>
		public DateTime? DeletedDate
		{
			get;
			set;
		}

		public DateTime? PublishedDate
		{
			get;
			set;
		}

		#endregion
	}
}
