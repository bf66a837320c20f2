/*
 * Single-token data contract marked Obsolete, so the compiler warns wherever it is still
 * referenced.
 */
using System;
using System.Runtime.Serialization;



namespace Fentavio.WelviTo.FfeDomain.Domain
{
	[DataContract(IsReference=true)]
	[Obsolete]
	public class AuthenticationRequest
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
