/*
 * Data contract carrying one authentication token string for validation, with reference tracking
 * enabled during serialization.
 */
using System;
using System.Runtime.Serialization;



namespace Fentavio.WelviTo.FfeDomain.Domain
{
	[DataContract(IsReference=true)]
	public class ValidationRequest
	{
		#region Fields
		#endregion

		#region Autoproperty

		[DataMember]
		public String AuthenticationToken
		{
			get;
			set;
		}

		#endregion
	}
}
