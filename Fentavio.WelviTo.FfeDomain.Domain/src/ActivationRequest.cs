/*
 * Carries an activation code and a device identifier as a serializable data contract; IsReference
 * preserves object identity during serialization.
 */
using System;
using System.Runtime.Serialization;



namespace Fentavio.WelviTo.FfeDomain.Domain
{
	[DataContract(IsReference=true)]
	public class ActivationRequest
	{
		#region Autoproperty

		[DataMember]
		public String ActivationCode
		{
			get;
			set;
		}


		[DataMember]
		public String DeviceGuid
		{
			get;
			set;
		}

		#endregion


	}
}
