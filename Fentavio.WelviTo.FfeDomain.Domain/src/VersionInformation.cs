/*
 * Reports a version number, whether an update is required, the server's time and a string-keyed
 * endpoint map, all as data members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Fentavio.WelviTo.FfeDomain.Domain
{
	[DataContract(IsReference = true)]
	public class VersionInformation
	{
		#region Fields
		#endregion

		#region Autoproperty

		[DataMember]
		public String VersionNumber
		{
			get;
			set;
		}



		[DataMember]
		public bool UpdateRequired
		{
			get;
			set;
		}



		[DataMember]
		public DateTime ServerTime
		{
			get;
			set;
		}

		/// <summary>
		/// Stays null unless assigned, because the class never creates the dictionary.
		/// </summary>
		[DataMember]
		public Dictionary<string, string> Endpoints
		{
			get;
			set;
		}

		#endregion
	}
}
