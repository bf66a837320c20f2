/*
 * Serializable data contract holding a single authentication token string, with object references
 * preserved by IsReference.
 */
using System;
using System.Runtime.Serialization;



namespace Fentavio.WelviTo.FfeDomain.Domain
{
	[DataContract(IsReference=true)]
	public class AuthenticationData
	{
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
