/*
 * Data contract carrying a wiki user name and password as plain strings, both serialized as data
 * members.
 */
using System;
using System.Runtime.Serialization;

namespace Fentavio.WelviTo.FfeDomain.Domain
{
	[DataContract(IsReference = true)]
	public class WikiInformation
	{
		#region Autoproperty

		[DataMember]
		public String WikiUserName
		{
			get;
			set;
		}

		[DataMember]
		public String WikiPassword
		{
			get;
			set;
		}
		#endregion
	}
}
