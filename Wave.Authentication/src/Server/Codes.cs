/*
 * Two return-code enums built on ErrorCode from Wave.Authentication.Common, so a member of ERROR
 * and one of ExitCodes that take the same ErrorCode have the same number: ERROR_AUTH_ERROR and
 * CRED_AUTHENTICATION_FAILED both equal ERROR_AUTHORIZATION_FAILED.
 */
using Wave.Authentication.Common;

namespace Wave.Authentication
{
	/// <summary>
	/// What AuthenticationManager returns; ERROR_SUCCESS is 0, as ExitCodes.SUCCESS.
	/// </summary>
	public enum ERROR
	{
		ERROR_SUCCESS = ErrorCode.Success,
		ERROR_CANCELLED = ErrorCode.Canceled,
		ERROR_ACCESS_DENIED = -10104,
		ERROR_INTERNAL_ERROR = ErrorCode.Unknown,
		ERROR_EMPTY_PASSWORD = ErrorCode.ERROR_NULL_PASSWORD,
		ERROR_BIO_NOT_ENROLLED = ErrorCode.ERROR_NULL_BIO,
		ERROR_VAULT_ACCESS_DENIED = ErrorCode.ERROR_NULL_PSWD_ACCESS_DENIED,
		ERROR_AUTH_ERROR = ErrorCode.ERROR_AUTHORIZATION_FAILED
	}
}

namespace Wave.Authentication.Server
{
	/// <summary>
	/// What the credential API (AMCredential) returns.
	/// </summary>
	public enum ExitCodes
	{
		SUCCESS = ErrorCode.Success,
		CRED_GENERAL_FAILURE = ErrorCode.Failed,
		SECRET_ALREADY_IN_STORE = ErrorCode.ERROR_ALREADY_EXISTS,
		CRED_AUTHENTICATION_FAILED = ErrorCode.ERROR_AUTHORIZATION_FAILED,
		/// <summary>
		/// The literals -10101, -10102 and -10103 here and -10104 in ERROR all differ from one
		/// another.
		/// </summary>
		NO_USER_HANDLE = -10101,
		SECRET_NOT_FOUND = ErrorCode.ERROR_CRED_NOT_FOUND,
		USER_NOT_INITIALIZED = ErrorCode.ERROR_AM_USERNOTENROLLED,
		ALREADY_ENROLLED = -10102,
		FINGERPRINT_NOT_ENROLLED = -10103,
		TPM_INVALID_STATE = ErrorCode.ERROR_TPM_STATE_INVALID,
		CRED_VAULTKEY_NOT_OK = ErrorCode.ERROR_VAULT_KEY_INVALID
	}
}
