/*
 * Serializable error payload carrying a message, stack trace, HTTP status and numeric error code;
 * the enum view is derived from that integer and is not serialized.
 */
using System;
using System.Runtime.Serialization;
using Fentavio.WelviTo.FfeDomain.Domain.Enums;
using System.Net;


namespace Fentavio.WelviTo.FfeDomain.Domain
{
	[DataContract(IsReference=true)]
	public class ExceptionResult
	{
		#region Autoproperty

		[IgnoreDataMember]
		public EExceptionResultType ExceptionResultType
		{
			get
			{
				var enumValue = EExceptionResultType.Unknown;

				try
				{
					// Parses the integer's decimal text, so 1102 maps to
					// AuthorizationIdentifierInvalid; undefined numbers come back as-is, and an
					// exception leaves Unknown.
					enumValue = (EExceptionResultType)Enum.Parse(typeof(EExceptionResultType), ExceptionResultTypeValue.ToString(), true);
				}
				catch
				{
					// Ignore
				}

				return enumValue;
			}

			set
			{
				ExceptionResultTypeValue = (int)value;
			}
		}



		/// <summary>
		/// Only this integer is serialized; setting ExceptionResultType writes it.
		/// </summary>
		[DataMember]
		public int ExceptionResultTypeValue
		{
			get;
			set;
		}



		[DataMember]
		public String Message
		{
			get;
			set;
		}

		[DataMember]
		public String StackTrace
		{
			get;
			set;
		}



		[DataMember]
		public HttpStatusCode HttpStatusCode
		{
			get;
			set;
		}

		#endregion
	}
}
