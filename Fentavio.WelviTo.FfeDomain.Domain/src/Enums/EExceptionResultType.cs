/*
 * Error codes grouped by range: 11xx authorization, 2001 missing data, 30xx device authentication,
 * 5001 backup failure, and Unknown as 0.
 */
namespace Fentavio.WelviTo.FfeDomain.Domain.Enums
{
	public enum EExceptionResultType
	{
		/// <summary>
		/// Zero is also the default for the enum and for an unset ExceptionResultTypeValue, so a
		/// fresh ExceptionResult reports Unknown.
		/// </summary>
		Unknown = 0,
		AuthorizationAuthorizationTypeInvalid = 1101,		
		AuthorizationIdentifierInvalid = 1102,
		AuthorizationContextNull = 1103,
		AuthorizationDateValidationInvalid = 1104,
		AuthorizationHeaderInvalid = 1105,
		AuthorizationAuthorizationSourceTypeInvalid = 1106,
		AuthorizationDataInvalid = 1107,
		AuthorizationHashValidationInvalid = 1108,
		AuthorizationUserAccountInvalid = 1109,
		AuthorizationDeviceInvalid = 1110,

		DataNotFound = 2001,

		AuthenticationDeviceTokenNull = 3001,
		AuthenticationDeviceActivationInvalid = 3002,
		AuthenticationDeviceValidationInvalid = 3003,
		AuthenticationDeviceTokenInvalid = 3004,
		AuthenticationDeviceTokenExpired = 3005,

		BackupFailed = 5001,
	}
}
