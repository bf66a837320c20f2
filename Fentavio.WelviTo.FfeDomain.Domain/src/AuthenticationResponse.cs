/*
 * Returns the results of authentication as four string members: a token, an activation code, a
 * registration date and a secret key.
 */
using System;
using System.Runtime.Serialization;


namespace Fentavio.WelviTo.FfeDomain.Domain
{
	[DataContract(IsReference=true)]
	public class AuthenticationResponse
	{
		#region Autoproperty

		[DataMember]
		public String AuthenticationToken
		{
			get;
			set;
		}

		[DataMember]
		public String ActivationCode
		{
			get;
			set;
		}

		/// <summary>
		/// The registration date is a plain string, so no date format is enforced by this type.
		/// </summary>
		[DataMember]
		public String RegistrationDate
		{
			get;
			set;
		}

		[DataMember]
		public String SecretKey
		{
			get;
			set;
		}

		#endregion
	}
}
