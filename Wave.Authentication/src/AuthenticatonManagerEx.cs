/*
 * Decodes registry credential-policy bits and runs a COM-exposed flow that authorizes a user
 * against a password vault before reading or storing one named field of an application's recall
 * entry. GetSecretEx and SaveSecret create the remote user object through GetWSUser, load the
 * current or named user, and call AuthorizeUser. AuthorizeUser prompts for a password, a
 * fingerprint or both, up to three times, according to a system policy, and turns failures into
 * ERROR codes. Only after ERROR_SUCCESS do the callers open the recall form, get the entry for the
 * key id and read or set the field. GetSecretEx and SaveSecret catch exceptions, log them and
 * return ERROR_INTERNAL_ERROR.
 */
using System;
using Wave.Authentication.Util;
using wsDataSvrLib;

using System.Runtime.InteropServices;

using Wave.Authentication.Forms;
using Wave.Authentication.Server.forms;
using Wave.Authentication.Common;
using Event=Wave.Authentication.Common.Event;
using MessageBox=Wave.Authentication.Server.forms.MessageBox;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Globalization;
using System.Windows.Forms;
using Wave.Authentication.Interface;
using Wave.Configuration;

namespace Wave.Authentication
{	
	/// <summary>
	/// Exposes verification policy as booleans masked from a DWORD under the policy registry path;
	/// each property get reads the registry again, so a changed value is seen on the next read.
	/// </summary>
	public class Policy
	{
			
		/// <summary>
		/// The low 16 bits (CRED_TOKEN_MASK) select credential kinds and the high 16 bits
		/// (CRED_COND_MASK) hold conditions; CRED_PASS_AND_BIO is 0x80000003, both kinds plus the
		/// top AND bit.
		/// </summary>
		public enum PolicySettings : uint
		{
			CRED_PASS			= 0x1,
			CRED_BIO			= 0x2,
			CRED_AND			= 0x80000000,
			CRED_PASS_OR_BIO	= CRED_PASS | CRED_BIO,
			CRED_PASS_AND_BIO	= CRED_PASS | CRED_BIO | CRED_AND,

			CRED_TOKEN_MASK		= 0xFFFF,
			CRED_COND_MASK		= 0xFFFF0000,
		}

		#region Registry funcs

		private static string PolicyRegPath = @"SOFTWARE\Policies\Wave Systems";
		private static string LogonCredRegName = "LogonCred";
		private static string VerifyCredRegName = "VerifyCred";

		private static int LoginCred
		{
			get
			{
				return (int)RegUtil.ReadRegInfo(Policy.PolicyRegPath, Policy.LogonCredRegName);
			}
		}

		private static int VerifyCred
		{
			get
			{

				return (int)RegUtil.ReadRegInfo(Policy.PolicyRegPath, Policy.VerifyCredRegName);
			}
		}

		public static bool VerifyPassword
		{
			get
			{
				// The int and uint operands are both widened to long before masking; a stored
				// value of 3 makes both VerifyPassword and VerifyBio true.
				return ((VerifyCred & (uint)PolicySettings.CRED_PASS) != 0);
			}
		}

		public static bool VerifyBio
		{
			get
			{
				return ((VerifyCred & (uint)PolicySettings.CRED_BIO) != 0);
			}
		}

		public static bool IsAnd
		{
			get
			{
				// A DWORD with the top bit set, such as 0x80000003, is negative as an int
				// (-2147483645), but sign extension to long keeps bit 31 set, so the mask still
				// gives a nonzero result.
				return ((VerifyCred & (uint)PolicySettings.CRED_AND) != 0);
			}
		}

		#endregion
	}

	/// <summary>
	/// Class for password and biometric authentication management
	/// </summary>
	[Guid("EE50B89E-7845-43bb-9E16-AACE1092424C")]
	public class AuthenticationManager : IAuthenticationManager
	{
		/// <summary>
		/// AuthorizeUser casts COMException.ErrorCode to uint and compares it with these: access
		/// denied ends the retry loop, and not-authenticated after a fingerprint-only try opens a
		/// second password-and-fingerprint prompt.
		/// </summary>
		public static uint SEC_E_ACCESSDENIED = 0x8009030C;
		public static uint ERROR_NOT_AUTHENTICATED = 0x800704DC;

		/// <summary>
		/// Operation types used for password verification.
		/// </summary>
		public enum OperationType
		{
			/// <summary>
			/// These values only pick the caption AuthorizeUser builds; any other value gets the
			/// default caption.
			/// </summary>
			ADD_SECRET = 0,
			GET_SECRET = 1,
			REMOVE_SECRET = 2,
			CLEAR_VAULT = 3,
			INITIALIZE_VAULT = 4
		};

		[DispId(1)]
		public Int32 Init()
		{
			return 0;
		}

		[DispId(2)]
		public Int32 UnInit()
		{
			return 0;
		}

		[DispId(3)]
		public Int32 GetSecret(string hostName, string keyId, string keyName
			, string credName, bool saveCred, string dlgCaption, string dlgLabel
			, string dlgBitmapPath, string appPath, IntPtr hWnd, ref string data)
		{
			// Empty domain and user names make GetSecretEx load the current user instead of a
			// named one.
			return GetSecretEx(hostName, string.Empty, string.Empty, keyId, 
				keyName, credName, saveCred, dlgCaption
				, dlgLabel, dlgBitmapPath, appPath, hWnd, ref data);
		}

		[DispId(4)]
		public Int32 DeleteSecret(Int32 passwordId)
		{
			return 0;
		}

		[DispId(5)]
		public Int32 ChangeSecret(int passwordId, string dlgCaption, string dlgLabel, string dlgBmpPath, string appPath)
		{
			return 0;
		}

		/// <summary>
		/// Returns 0 with data filled, ERROR_CANCELLED, ERROR_ACCESS_DENIED for any other failed
		/// authorization, or ERROR_INTERNAL_ERROR for an exception outside the field read.
		/// </summary>
		[DispId(6)]
		public Int32 GetSecretEx(string hostName, string domainName, string userName
			, string keyId, string keyName, string credName, bool saveCred
			, string dlgCaption, string dlgLabel, string dlgBitmapPath, string appPath
			, IntPtr hWnd, ref string data)
		{
			bool bAuthorized = false;

			try
			{

				IWSUser2 spUser = null;
				IWSRecallForm oForm = null;
				IWSRecallFormId oId = null;

				spUser = GetWSUser(hostName);
				// The comparison is exact, so a null userName goes to LoadByName, not LoadCurrent.
				if (userName == String.Empty)
				{
					spUser.LoadCurrent();
				}
				else
				{
					spUser.LoadByName(domainName, userName);
				}

				int status = AuthorizeUser(hostName, domainName, userName, keyId,
					keyName, credName, appPath, OperationType.GET_SECRET, hWnd, spUser);

				// The form is fetched before the status is checked, so an exception here returns
				// ERROR_INTERNAL_ERROR even when authorization was refused or cancelled.
				oForm = spUser.GetRecallForm(appPath);

				// A cancel is returned as is; every other non-success code, such as
				// ERROR_VAULT_ACCESS_DENIED, becomes ERROR_ACCESS_DENIED.
				if (status == (int)ERROR.ERROR_CANCELLED)
				{
					return status;
				}

				bAuthorized = (status == (int)ERROR.ERROR_SUCCESS);
				if (!bAuthorized)
				{
					return (int)ERROR.ERROR_ACCESS_DENIED;
				}

				oForm.Title = UI.GetAppDescription(appPath);
				oId = oForm.GetId(keyId);
				oId.Name = keyName;

				// Any exception from GetField is treated as a missing value: the user is prompted
				// and the answer is set on the entry. saveCred is passed by ref, so Commit runs
				// only if it is still true after the dialog.
				try
				{
					data = oId.GetField(credName);
				}
				catch
				{
					if (!GetCredValue.InputCredValue(keyId, keyName, credName
						, ref saveCred, dlgCaption, dlgLabel, dlgBitmapPath, appPath
						, hWnd, ref data))
					{
						return (int)ERROR.ERROR_CANCELLED;
					}
					oId.SetField(credName, data);
					if (saveCred)
					{
						spUser.Commit();
					}
				}
			}
			catch(Exception exc)
			{
				Event.LogError(exc);
				return (int)ERROR.ERROR_INTERNAL_ERROR;
			}
			return 0;
		}


		/// <summary>
		/// Follows the same load-and-authorize order as GetSecretEx, using ADD_SECRET, then
		/// overwrites the field with secretData without prompting; without saveCred the field is
		/// set but Commit is not called.
		/// </summary>
		[DispId(7)]
		public Int32 SaveSecret(string hostName, string domainName, string userName
			, string keyId, string keyName, string credName, bool saveCred
			, string dlgCaption, string dlgLabel, string dlgBitmapPath, string appPath
			, IntPtr hWnd, string secretData)
		{
			try
			{
				IWSUser2 spUser = GetWSUser(hostName);
				if (userName == String.Empty)
				{
					spUser.LoadCurrent();
				}
				else
				{
					spUser.LoadByName(domainName, userName);
				}

				int status = AuthorizeUser(hostName, domainName, userName, keyId,
					keyName, credName, appPath, OperationType.ADD_SECRET, hWnd, spUser);
				if (status == (int)ERROR.ERROR_CANCELLED)
				{
					return status;
				}
				if (status != (int)ERROR.ERROR_SUCCESS)
				{
					return (int)ERROR.ERROR_ACCESS_DENIED;
				}

				IWSRecallForm oForm = spUser.GetRecallForm(appPath);
				oForm.Title = UI.GetAppDescription(appPath);
				IWSRecallFormId oId = oForm.GetId(keyId);
				oId.Name = keyName;
				oId.SetField(credName, secretData);
				if (saveCred)
				{
					spUser.Commit();
				}
			}
			catch(Exception exc)
			{
				Event.LogError(exc);
				return (int)ERROR.ERROR_INTERNAL_ERROR;
			}
			return 0;
		}

		/// <summary>
		/// Builds a type from the CLSID on the server hostName, creates it, and sets its proxy
		/// blanket to packet privacy, delegate impersonation and dynamic cloaking for the interface
		/// id in myIWSUser before the cast.
		/// </summary>
		public IWSUser2 GetWSUser(string hostName)
		{
			Guid myWSUSERManager = new Guid("1472B8C1-C49D-4717-852B-57FE349DCB5F");
			Object pObj = null;
			Guid myaWSUser = new Guid("8C48C522-40B3-4E0A-B1B4-F15DD4687D4C");
			Guid myIWSUser = new Guid("8C48C522-40B3-4E0A-B1B4-F15DD4687D4D");
			
			System.Type typ= System.Type.GetTypeFromCLSID( myWSUSERManager,hostName); 
			
			pObj=System.Activator.CreateInstance(typ); 
			ComHelper.SetObjProxyBlanket(pObj, myIWSUser
				, ComHelper.RpcAuthLevel.PktPrivacy
				, ComHelper.RpcImpLevel.Delegate
				, ComHelper.OleAuthCap.DynamicCloaking);
			
			return (IWSUser2)pObj;
		}

		/// <summary>
		/// Loops up to MAX_ATTEMPTS prompts chosen by the vault authentication policy and verifies
		/// each input against spUser. It returns ERROR_SUCCESS, ERROR_CANCELLED or a failure code,
		/// showing a final message box for every result except success and cancel.
		/// </summary>
		[DispId(8)]
		public Int32 AuthorizeUser(string hostName, string domainName, string userName
			, string keyId, string keyName, string credName, string appPath
			, OperationType operType, IntPtr hWnd, IWSUser2 spUser)
		{
			// _errCode carries the reason for the latest failure; after a retry message it is
			// reset, so the code that is returned comes from the last attempt.
			Int32 _errCode = (int)ERROR.ERROR_SUCCESS;
			bool bAuthorized = false;
			int MAX_ATTEMPTS = 3;
			int attempt = 0;

			string _passwordString = string.Empty;
			byte[] _AuthData = null;
			
			PolicyAuthType authType;
			bool bEnterAsset = false;
			bool bInputOk = false;

			try
			{
				// The UI culture is set from the current culture's name, so the resource strings
				// below follow the formatting culture.
				System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name); 	
							
				Assembly Asm = Assembly.GetExecutingAssembly();
				ResourceManager Res = new ResourceManager("Wave.Authentication.Server.Resource1", Asm);

				Cursor.Current = Cursors.WaitCursor;

				// The throw reaches the outer catch with ERROR_ACCESS_DENIED already set, so the
				// final failure message box is still shown.
				if (spUser == null)
				{
					_errCode = (int)ERROR.ERROR_ACCESS_DENIED;
					throw new Exception("Invalid User Handle");
				}

				// Any failure here, including a missing entry or a non-integer policy that makes
				// the as-cast null, falls back to PwdOnly.
				try
				{
					Wave.Configuration.PolicyManager policyMgr = new PolicyManager();
					PolicyCollection policyColl = policyMgr.GetPolicyCollection("Embassy Security Center", PolicyManager.Scope.System);
					IntegerPolicy policy = policyColl["Password Vault Authentication Type"] as IntegerPolicy;
					authType = (PolicyAuthType)policy.Value;
				}
				catch
				{
					authType = PolicyAuthType.PwdOnly;
				}

				// The caption is the operation's format string filled with the application
				// description, plus a space and a policy suffix; PwdOrBio and any unknown policy
				// value share the or-suffix.
				string strCaption = string.Empty;
				if (operType == OperationType.ADD_SECRET)
				{
					strCaption = string.Format(Res.GetString("resstrCaptionAdding"), UI.GetAppDescription(appPath));
				}
				else if (operType == OperationType.GET_SECRET)
				{
					strCaption = string.Format(Res.GetString("resstrCaptionGetting"),  UI.GetAppDescription(appPath));
				}
				else if (operType == OperationType.REMOVE_SECRET)
				{
					strCaption = string.Format(Res.GetString("resstrCaptionRemoving"),  UI.GetAppDescription(appPath));
				}				
				else if (operType == OperationType.CLEAR_VAULT)
				{
					strCaption = string.Format(Res.GetString("resstrCaptionClearing"),  UI.GetAppDescription(appPath));
				}
				else if (operType == OperationType.INITIALIZE_VAULT)
				{
					strCaption = string.Format(Res.GetString("resstrCaptionInitializing"), UI.GetAppDescription(appPath));
				}
				else
				{
					strCaption = string.Format(Res.GetString("resstrCaptionDefault"), UI.GetAppDescription(appPath));
				}
				
				if (authType == PolicyAuthType.PwdOnly)
				{
					strCaption += ' ' + Res.GetString("resstrToRetrievePswd");
				}
				else if (authType == PolicyAuthType.PwdAndBio)
				{
					strCaption += ' ' + Res.GetString("resstrToRetrievePswdAndBio");
				}
				else
				{
					strCaption += ' ' + Res.GetString("resstrToRetrievePswdOrBio");
				}

				// Each pass resets the input flags. Success breaks out, and an access-denied COM
				// error sets attempt to MAX_ATTEMPTS so the loop ends after that pass. Example:
				// failures on attempts 0 and 1 each show a retry message, while attempt 2 skips it
				// and goes to the final message.
				for (attempt = 0; attempt < MAX_ATTEMPTS; attempt++)
				{
					bInputOk = false;
					bEnterAsset = false;
					
					try
					{
						switch(authType)
						{
							// This branch differs from the PwdOrBio prompt only in passing true
							// instead of false to the dialog.
							case PolicyAuthType.PwdAndBio:
								
								bInputOk = GetPassAndBio.GetPasswordAndBio(keyId, keyName, credName
									, appPath, true, strCaption,
									hWnd, ref _passwordString, ref _AuthData);
								
								Cursor.Current = Cursors.WaitCursor;
								
								if (!bInputOk)
								{
									_errCode = (int)ERROR.ERROR_CANCELLED;
									throw new Exception("Authorization operation canceled");
								}
								
								// Null input throws with a specific code; an empty-string password
								// passes these checks and is sent to the vault.
								if (_passwordString == null)
								{
									_errCode = (int)ERROR.ERROR_EMPTY_PASSWORD;
									throw new Exception("Password cannot be zero length");
								}
								
								if (_AuthData == null)
								{
									_errCode = (int)ERROR.ERROR_BIO_NOT_ENROLLED;
									throw new Exception("BIO cannot be empty");
								}
								
								try
								{
									spUser.AuthorizeByPassAndBio(_passwordString, "AT", _AuthData);
									bAuthorized = true;
								}
								catch(System.Runtime.InteropServices.COMException exc)
								{
									string sMessage = exc.Message;
									uint iCode = (uint)exc.ErrorCode;

									bAuthorized = false;
									// Only access denied stops the loop; other COM errors leave
									// _errCode as it was and count as an ordinary failed attempt.
									if (iCode == AuthenticationManager.SEC_E_ACCESSDENIED)
									{
										_errCode = (int)ERROR.ERROR_VAULT_ACCESS_DENIED;
										attempt = MAX_ATTEMPTS;
									}
								}
								catch(Exception exc)
								{
									bAuthorized = false;
									_errCode = (int)ERROR.ERROR_AUTH_ERROR;
									// Non-COM errors are rethrown with just the message, so the
									// per-attempt catch logs them and the attempt is used up.
									throw new Exception(exc.Message);
								}							
								break;

							// Fingerprint alone calls AuthorizeByBio, both inputs call
							// AuthorizeByPassAndBio, and password alone calls AuthorizeByPass.
							case PolicyAuthType.PwdOrBio:

								bInputOk = GetPassAndBio.GetPasswordAndBio(keyId, keyName, credName
									, appPath, false, strCaption,
									hWnd, ref _passwordString, ref _AuthData);
								
								Cursor.Current = Cursors.WaitCursor;

								if (!bInputOk)
								{
									_errCode = (int)ERROR.ERROR_CANCELLED;
									throw new Exception("Authorization operation canceled");
								}

								if (_passwordString == null && _AuthData == null)
								{
									_errCode = (int)ERROR.ERROR_EMPTY_PASSWORD;
									throw new Exception("Password cannot be zero length");
								}

								try
								{
									if (_AuthData != null)
									{
										// A null or empty password with fingerprint data counts as
										// fingerprint-only, and only this path sets bEnterAsset.
										if (_passwordString == null || 
											_passwordString == string.Empty || 
											_passwordString == "")
										{
											bEnterAsset = true;
											spUser.AuthorizeByBio("AT", _AuthData);
										}

										else
										{
											spUser.AuthorizeByPassAndBio(_passwordString, "AT", _AuthData);
										}

									}

									// The password is non-null here, because the case where both
									// inputs are null threw above.
									if (_AuthData == null)
									{
										spUser.AuthorizeByPass(_passwordString);										
									}

									bAuthorized = true;
								}
								catch(System.Runtime.InteropServices.COMException exc)
								{
									string sMessage = exc.Message;
									uint iCode = (uint)exc.ErrorCode;

									if (iCode == AuthenticationManager.SEC_E_ACCESSDENIED)
									{
										bAuthorized = false;
										_errCode = (int)ERROR.ERROR_VAULT_ACCESS_DENIED;
										attempt = MAX_ATTEMPTS;
									}
									// If password not set in vault but fingerprint captured and matches
									else if (bEnterAsset && AuthenticationManager.ERROR_NOT_AUTHENTICATED == iCode)
									{
										// The caption is replaced and both inputs are required;
										// authorization uses whatever password and fingerprint
										// this dialog returns. A refused COM result other than
										// access denied leaves bAuthorized false and sets no code.
										strCaption = Res.GetString("resstrToUpdatePassword");

										bInputOk = GetPassAndBio.GetPasswordAndBio(keyId, keyName, credName
											, appPath, true, strCaption,
											hWnd, ref _passwordString, ref _AuthData);

										Cursor.Current = Cursors.WaitCursor;

										if (!bInputOk)
										{
											_errCode = (int)ERROR.ERROR_CANCELLED;
											bAuthorized = false;
											throw new Exception("Authorization operation canceled");
										}

										try
										{
											spUser.AuthorizeByPassAndBio(_passwordString, "AT", _AuthData);
											bAuthorized = true;
										}
										catch (System.Runtime.InteropServices.COMException ex)
										{
											string sMsg = ex.Message;
											uint iError = (uint)ex.ErrorCode;
											if (iError == AuthenticationManager.SEC_E_ACCESSDENIED)
											{
												_errCode = (int)ERROR.ERROR_VAULT_ACCESS_DENIED;
												attempt = MAX_ATTEMPTS;
												bAuthorized = false;
											}
										}
										catch(Exception ex)
										{
											_errCode = (int)ERROR.ERROR_AUTH_ERROR;
											bAuthorized = false;
											throw new Exception(ex.Message);
										}
									}
								}
								catch(Exception exc)
								{
									// Every exception in this branch is rethrown to the
									// per-attempt catch; its code becomes ERROR_AUTH_ERROR unless
									// it is ERROR_VAULT_ACCESS_DENIED, and this includes a cancel
									// in the second prompt.
									bAuthorized = false;

									if (!bAuthorized)
									{
										if ((int)ERROR.ERROR_VAULT_ACCESS_DENIED != _errCode)
										{
											_errCode = (int)ERROR.ERROR_AUTH_ERROR;
										}
										throw new Exception(exc.Message);
									}
								}							
								break;
							// PwdOnly and any unknown policy value land here, and authType is set
							// to PwdOnly.
							default:
								authType = PolicyAuthType.PwdOnly;
							
								bInputOk = GetPassword.GetUserPassword(keyId, keyName, credName
									, appPath, strCaption,
									hWnd, ref _passwordString);
							
								Cursor.Current = Cursors.WaitCursor;

								if (!bInputOk)
								{
									_errCode = (int)ERROR.ERROR_CANCELLED;
									throw new Exception("Authorization operation canceled");
								}
								
								if (_passwordString == null)
								{
									_errCode = (int)ERROR.ERROR_EMPTY_PASSWORD;
									throw new Exception("Password cannot be zero length");
								}
								
								try
								{
									spUser.AuthorizeByPass(_passwordString);
									bAuthorized = true;
								}
								catch(System.Runtime.InteropServices.COMException exc)
								{
									bAuthorized = false;

									string sMessage = exc.Message;
									uint iCode = (uint)exc.ErrorCode;
									if (iCode == AuthenticationManager.SEC_E_ACCESSDENIED)
									{
										_errCode = (int)ERROR.ERROR_VAULT_ACCESS_DENIED;
										attempt = MAX_ATTEMPTS;
									}
								}
								catch(Exception exc)
								{
									bAuthorized = false;
									_errCode = (int)ERROR.ERROR_AUTH_ERROR;
									throw new Exception(exc.Message);
								}							
								break;
						}
					}
					catch(Exception exc)
					{
						// Logs the failure and leaves the decision to retry or exit to the checks
						// below; the code set before the throw is kept.
						bAuthorized = false;
						Event.LogError(exc);
					}
					if (bAuthorized)
					{
						break;
					}
					// A retry message is shown only when another attempt remains; a cancel instead
					// leaves the loop through the outer catch.
					if (!bAuthorized && attempt < MAX_ATTEMPTS - 1)
					{
						if ((int)ERROR.ERROR_CANCELLED == _errCode)
						{
							throw new Exception("Authorization operation canceled");
						}

						MessageBox form = new MessageBox();
						// An empty-password code gets its own retry text, and every other code
						// gets a shared text.
						if ((int)ERROR.ERROR_EMPTY_PASSWORD == _errCode)
						{
							form.MessageString.Text = Res.GetString("resstrErrorNullPassword");
						}
						else
						{
							form.MessageString.Text = Res.GetString("resstrFailVerifyInput");
						}
						form.ShowDialog();
						form.Dispose();
						
						bAuthorized = false;
						// The next attempt starts from ERROR_AUTH_ERROR, so only its own failure
						// changes the code.
						_errCode = (int)ERROR.ERROR_AUTH_ERROR;
					}
				}
			}
			catch(Exception exc)
			{
				Event.LogError(exc);
				// A failure with no code of its own is not an authorization.
				if ((int)ERROR.ERROR_SUCCESS == _errCode)
				{
					_errCode = (int)ERROR.ERROR_AUTH_ERROR;
				}
			}							
			// The cursor is restored on every path, since both catches fall through to here.
			Cursor.Current = Cursors.Default;

			if (bAuthorized)
			{
				return (int)ERROR.ERROR_SUCCESS;
			}

			// Vault access denied gets its own final text and any other failure gets the generic
			// one; _errCode is returned either way.
			if ((int)ERROR.ERROR_CANCELLED != _errCode)
			{
				HWndShell _parent = new HWndShell(hWnd);
				
				// The culture and resource manager are set up again because the ones above were
				// declared inside the try block.
				Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name); 					
				Assembly Asm = Assembly.GetExecutingAssembly();
				ResourceManager Res = new ResourceManager("Wave.Authentication.Server.Resource1", Asm);

				MessageBox form = new MessageBox();		

				if ((int)ERROR.ERROR_VAULT_ACCESS_DENIED == _errCode)
				{
					form.MessageString.Text = Res.GetString("resstrNullPswdAccessDenied");
				}
				else
				{
					form.MessageString.Text = Res.GetString("resstrFailVerifyFinal");
				}
				form.ShowDialog();
				form.Dispose();
			}
			
			return _errCode;
		}

		/// <summary>
		/// Word-wraps text at 70 characters, splitting on space, tab and line feed and dropping
		/// blank pieces; each kept word adds its length plus one for its trailing space, so the
		/// result ends with a space. Example: a 40-char word gives 41, then a 35-char word makes 76
		/// &gt; 70, so a newline is inserted and the count becomes 35, then 36.
		/// </summary>
		private string CreateCaption(string temp)
		{
			string[] strWords = temp.Split(new char[] {' ', '\x9', '\xa'});
			string strCaption = string.Empty;
			int CallLength = 0;

			foreach (string strTemp in strWords)
			{
				if (strTemp.Trim() == "")
					continue;
				CallLength += strTemp.Length;
				if (CallLength > 70 )
				{
					strCaption +='\n';
					CallLength = strTemp.Length;
				}
				strCaption += strTemp + ' ' ; 
				CallLength++;
			}
			
			return strCaption;		
		}

		/// <summary>
		/// Returns ERROR_ACCESS_DENIED for a null user or a failed change, ERROR_CANCELLED when the
		/// dialog is dismissed, and ERROR_AUTH_ERROR when the old password is rejected; exceptions
		/// are turned into codes without logging or a message box.
		/// </summary>
		[DispId(9)]
		public Int32 ChangeVaultPassword(IntPtr hWnd, IWSUser2 spUser)
		{
			if (spUser == null)
			{
				return (int)ERROR.ERROR_ACCESS_DENIED;
			}

			bool bOperation = false;
			string oldPass = string.Empty;
			string newPass = string.Empty;

			bOperation = ChangePassword.ChangeUserPassword(hWnd, ref oldPass, ref newPass);

			if (!bOperation)
			{
				return (int)ERROR.ERROR_CANCELLED;
			}

			try
			{
				spUser.AuthorizeByPass(oldPass);
			}
			catch (Exception)
			{
				return (int)ERROR.ERROR_AUTH_ERROR;
			}

			try
			{
				// The new password is passed first and the old one second, after AuthorizeByPass
				// has accepted the old one.
				spUser.ChangeVaultPassword(newPass, oldPass);
				return (int)ERROR.ERROR_SUCCESS;
			}
			catch (Exception)
			{
				return (int)ERROR.ERROR_ACCESS_DENIED;
			}
		}
	}
}
