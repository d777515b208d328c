using Wave.Authentication.Common;

namespace Wave.Authentication.Admin
{
	public class Utilities
	{
		/// <summary>
		/// What the admin classes return to the admin console. AM_S_OK is 0, as the credential
		/// API's success.
		/// </summary>
		public class AMInterfaceErrors
		{
			public const int AM_S_OK = (int)ErrorCode.Success;
			public const int AM_W_NO_CHANGE = 1;
			public const int AM_E_INTERNAL_ERROR = (int)ErrorCode.Unknown;
			public const int AM_E_LOAD_MODULE = (int)ErrorCode.ERROR_AM_NOTINSTALLED;
		}
	}
}
