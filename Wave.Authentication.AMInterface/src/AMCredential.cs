/*
 * AMCredential is a COM automation class that stores, reads and deletes named secrets in a
 * per-user vault of recall forms, checks platform and enrollment state, and enrolls users. The
 * constructor creates one user handle through COM (spUser), and nearly every vault operation goes
 * through that shared handle. The store methods first try the vault directly; if that throws, they
 * ask AuthenticationManager.AuthorizeUser for authorization and then repeat the operation.
 * Credential prompts run in GetCredProc, which reads its inputs from instance fields and writes
 * data and retcode back to fields, so GetCredential or GetCredentialEx must fill those fields
 * first. Most methods return ExitCodes values: exceptions are logged, and a failure that has no
 * specific code becomes CRED_GENERAL_FAILURE.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TrustedPlatformManager;
using System.Reflection;
using Wave.Authentication.Server;
using Wave.Authentication.Common;
using System.Security.Cryptography;
using wsDataSvrLib;
using System.Security.Principal;
using Microsoft.Win32;
using Wave.Authentication.Util;
using System.Security.AccessControl;

namespace Wave.Authentication.AMInterface
{
	/// <summary>
	/// Summary description for AMCredential.
	/// </summary>
	[Guid("BDB16592-F7D4-41f7-8765-793557DA5EAC")]
	public class AMCredential : IAMCredential
	{
		bool activated			= false;
		/// <summary>
		/// enabled and owned hold the platform state last read by IsTPMStateValid.
		/// </summary>
		bool enabled			= false;
		bool owned				= false;
		/// <summary>
		/// userName and domainName choose which account UpdateUser loads. LoadByName is used only
		/// when both are non-empty. GetCredentialEx and EnrollUser set these fields, and
		/// IsUserEnrolled(null, null) clears them.
		/// </summary>
		string userName			= null;

		/// <summary>
		/// The platform manager pointer.
		/// </summary>
		IPlatformManager pmanager	= null;
		/// <summary>
		/// Buffer shared between the entry points and GetCredProc. It is set before the call,
		/// passed by ref to GetSecretEx and read back afterwards. EnrollUser and IsUserEnrolled
		/// also write the lowercased user name here.
		/// </summary>
		string data					= String.Empty;
		/// <summary>
		/// Written by GetCredProc, which may run on the worker thread that GetCredentialEx starts.
		/// It is read only after that work has finished.
		/// </summary>
		int retcode					= (int) ErrorCode.Unknown;
		/// <summary>
		/// These fields carry GetCredProc's inputs, because GetCredProc must match ThreadStart and
		/// so cannot take parameters.
		/// </summary>
		string hostName;
		string domainName;
		string keyId;
		string keyName;
		string credName;
		bool saveCred;
		string dlgCaption;
		string dlgLabel;
		string dlgBitmapPath;
		/// <summary>
		/// Owner window for prompts. The store, enroll and password methods pass this field to
		/// AuthenticationManager rather than their own hWnd argument, so it holds whatever the last
		/// GetCredential or GetCredentialEx call stored, or IntPtr.Zero before any such call.
		/// </summary>
		IntPtr hWnd;
		/// <summary>
		/// Shared user handle. GetFormId returns it as an out value, and UpdateUser reloads it in
		/// place.
		/// </summary>
		IWSUser2 spUser;


		/// <summary>
		/// At this point userName is still null from its initializer, so the LoadCurrent branch is
		/// the one taken. Any failure clears spUser and is rethrown as a plain Exception, so
		/// construction of the object fails.
		/// </summary>
		public AMCredential()
		{
			try
			{
				// The host name goes to Type.GetTypeFromCLSID, which selects the machine the COM
				// object is activated on.
				spUser = GetWSUser("localhost");
				if(userName == string.Empty || userName == null)
				{
					spUser.LoadCurrent();
				}
				else if(domainName != string.Empty && domainName != null)
				{
					spUser.LoadByName(domainName, userName);
				}
				else
				{
					spUser.LoadCurrent();
				}
			
			}
			catch (Exception ex)
			{
				spUser = null;
				throw new Exception("Failed to create user handle");
			}
		}

		/// <summary>
		/// Runs GetCredProc synchronously on the caller's thread. domainName and userName are not
		/// assigned here, so GetSecretEx receives whatever values those fields already hold.
		/// </summary>
		[System.Runtime.InteropServices.DispId(1)]
		public int GetCredential(String hostName,
			String keyId,
			String keyName, 
			String credName,
			bool saveCred,
			String dlgCaption,
			String dlgLabel,
			String dlgBitmapPath,
            IntPtr hWnd, 
			out String data
			)
		{
			data = String.Empty;
			try
			{
				// A zero handle is replaced by the application's window so that prompts have an
				// owner.
				if (hWnd == System.IntPtr.Zero) 
					{
						hWnd = Wave.Authentication.Util.UI.GetAppWinHandle();
					}
				this.hostName		= hostName;
				this.keyId			= keyId;
				this.keyName		= keyName;
				this.credName		= credName;
				this.saveCred		= saveCred;
				this.dlgCaption		= dlgCaption;
				this.dlgLabel		= dlgLabel;
				this.dlgBitmapPath	= dlgBitmapPath;
				this.hWnd			= hWnd;
				this.data			= data;

				// GetCredProc catches its own exceptions, so its failures arrive through retcode,
				// not through this method's catch.
				GetCredProc();
				
				// Copies the value GetSecretEx wrote into the field back to the out parameter.
				data = this.data;
				// retcode starts at Unknown; GetCredProc sets it to GetSecretEx's result, or to
				// CRED_GENERAL_FAILURE when it catches an exception.
				return retcode;
			}
			catch (Exception ex)
			{

				Event.LogError(ex);
				return (int) ExitCodes.CRED_GENERAL_FAILURE;
			}
		}

		/// <summary>
		/// Works like GetCredential but also sets the account fields. It runs GetCredProc on a
		/// separate STA thread while this thread keeps pumping window messages.
		/// </summary>
		[System.Runtime.InteropServices.DispId(2)]
		public int GetCredentialEx(
			String hostName, 
			String domainName,
			String userName,
			String keyId,
			String keyName, 
			String credName,
			bool saveCred,
			String dlgCaption,
			String dlgLabel,
			String dlgBitmapPath,
			IntPtr hWnd, 
			out String data
			)
		{
			data = String.Empty;

			try
			{
				if (hWnd == System.IntPtr.Zero) 
					{
						hWnd = Wave.Authentication.Util.UI.GetAppWinHandle();
					}
				this.hostName		= hostName;
				this.domainName = domainName;
				this.userName = userName;
				this.keyId			= keyId;
				this.keyName		= keyName;
				this.credName		= credName;
				this.saveCred		= saveCred;
				this.dlgCaption		= dlgCaption;
				this.dlgLabel		= dlgLabel;
				this.dlgBitmapPath	= dlgBitmapPath;
				this.hWnd			= hWnd;
				this.data			= data;

				System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(GetCredProc));
				// The apartment state must be set before Start, because it cannot be changed once
				// the thread is running.
				t.SetApartmentState(System.Threading.ApartmentState.STA);
				t.Start();

				// The owner window stays disabled while the worker runs. The finally below
				// re-enables it even if waiting throws.
				UI.EnableWindow(hWnd, 0);

				try
				{
					while (!t.Join(20) ) Application.DoEvents();

					// Reached only after Join(20) has returned true, that is, after the worker has
					// finished. The loop above waits in 20 ms slices and calls DoEvents between
					// them, so this thread's messages keep being processed.
					data = this.data;

					return retcode;	
				}
				finally
				{
					UI.EnableWindow(hWnd, 1);
				}
			}	
			catch (Exception ex)
			{
				Event.LogError(ex);
				return (int) ExitCodes.CRED_GENERAL_FAILURE;
			}
		}

		/// <summary>
		/// Returns true when GetFormId finds credName under keyId in this executable's form or in
		/// any other form. GetFormId returns null on its own errors, and any other exception gives
		/// false. No authorization prompt is shown.
		/// </summary>
		[System.Runtime.InteropServices.DispId(3)]
		public bool IsCredentialInStore(string keyId, string credName)
		{
			bool found							= false;
			IWSRecallFormId hVault;
			
			try 
			{
				Cursor.Current = Cursors.WaitCursor;
				IWSUser2 user						= null;
				IWSRecallForm spRecallForm			= null;

				hVault = GetFormId(keyId, credName, out user, out spRecallForm);
				if(hVault != null)
				{		
					found = true;
				}
				
			}
			catch (Exception ex)
			{				
				Event.LogError(ex);
				found = false;
			}
			Cursor.Current = Cursors.Default;
			return found;
		}

		/// <summary>
		/// Stores data as field credName of entry keyId in the form named after the running
		/// executable. It checks the platform state and the vault key, then tries a direct write;
		/// if that path throws for any reason other than a duplicate, it requests ADD_SECRET
		/// authorization and repeats the write. retVal also marks errors: the outer catch keeps a
		/// specific code already placed in it and turns SUCCESS into CRED_GENERAL_FAILURE.
		/// </summary>
		[System.Runtime.InteropServices.DispId(4)]
		public int AddCredentialToStore(string data, string keyId, string keyName, string credName, IntPtr hWnd)
		{
			string appName					= System.Windows.Forms.Application.ExecutablePath;
			string hostName					= "localhost";
			int retVal						= (int) ExitCodes.SUCCESS;
			IWSRecallForm spRecallForm		= null;
			IWSRecallFormId Id				= null;

			try 
			{
				Cursor.Current			= Cursors.WaitCursor;
				// A failure code from either check stays in retVal and is what the outer catch
				// returns.
				retVal					= IsTPMStateValid();
				
				if(retVal != (int) ExitCodes.SUCCESS) throw new Exception("TPM State is invalid");
				
				retVal					= IsVaultKeyValid();
				if(retVal != (int) ExitCodes.SUCCESS) throw new Exception("Vault key is invalid");
				


				IAuthenticationManager authMgr	= GetAuthMgr(hostName);

				if(spUser != null)
				{
					try
					{
						string uri			= Util.UI.GetAppFileName(appName);
						
						spRecallForm		= spUser.GetRecallForm(uri);
						// The direct path titles the form with the file name, while the authorized
						// retry below uses the application description.
						spRecallForm.Title	= uri;
						
						Id					= spRecallForm.GetId(keyId);
						// An existing value is never overwritten. retVal is set before the throw
						// so the inner catch can tell this case apart from other failures.
						if(Id.IsFieldStored(credName))
						{
							retVal			= (int) ExitCodes.SECRET_ALREADY_IN_STORE;
							throw new Exception("Secret already in store");
						}
						
						//Check for Authentication token expiry
						if(spUser.IsAuthTimeExpired())
                        {
							// An expired authentication time is thrown as an ordinary exception,
							// which sends control into the inner catch and so to the authorization
							// prompt.
							throw new Exception("Authentication time has already expired.");
                        }


						Id.Name				= keyName;
						Id.SetField(credName, data);

						spUser.Commit();
					}
					catch (Exception ex)
					{
						// The duplicate case is rethrown straight to the outer catch without a
						// prompt, and retVal still holds SECRET_ALREADY_IN_STORE there.
						if(retVal == (int) ExitCodes.SECRET_ALREADY_IN_STORE)
						{
							retVal			= (int) ExitCodes.SECRET_ALREADY_IN_STORE;
							throw new Exception("Secret already in store");
						}

						// Domain and user are passed empty. On success the form is fetched again
						// and the write is repeated.
						int AuthRet			= authMgr.AuthorizeUser(
											hostName, 
											"", 
											"", 
											keyId, 
											keyName, 
											credName, 
											appName, 
											AuthenticationManager.OperationType.ADD_SECRET,
											this.hWnd, 
											spUser
											);
						Cursor.Current		= Cursors.WaitCursor;
						if(AuthRet == (int) ExitCodes.SUCCESS)
						{
							spRecallForm		= spUser.GetRecallForm(Wave.Authentication.Util.UI.GetAppFileName(appName));
							spRecallForm.Title	= Wave.Authentication.Util.UI.GetAppDescription(appName);

							Id					= spRecallForm.GetId(keyId);
							Id.Name				= keyName;
							Id.SetField(credName, data);

							spUser.Commit();
						}
						else 
						{
							// A refused authorization is reported as CRED_AUTHENTICATION_FAILED
							// whatever AuthRet holds, whereas the get and delete paths return
							// AuthRet itself.
							retVal				= (int) ExitCodes.CRED_AUTHENTICATION_FAILED;
							throw new Exception("User authorization failed. Error: " + retVal.ToString());
						}
					}

					// Reached when either the direct write or the authorized retry has committed.
					retVal					= (int) ExitCodes.SUCCESS;
				}
				else
				{
					retVal					= (int) ExitCodes.NO_USER_HANDLE;
					throw new Exception("Failed to create user handle");
				}
			}
			catch (Exception ex)
			{
				Event.LogError(ex);
				if(retVal == (int) ExitCodes.SUCCESS)
				{
					retVal = (int) ExitCodes.CRED_GENERAL_FAILURE;
				}
			}
			Cursor.Current = Cursors.Default;
			return retVal;
		}

		/// <summary>
		/// Reads credName of keyId through GetFormId. A missing secret returns SECRET_NOT_FOUND
		/// with no prompt. An expired authentication time or any other exception leads to
		/// GET_SECRET authorization, followed by a second lookup. keyName comes from the stored
		/// entry's Name.
		/// </summary>
		[System.Runtime.InteropServices.DispId(5)]
		public int GetCredentialFromStore(string keyId, string credName, IntPtr hWnd, out string keyName, out string data)
		{
			data							= String.Empty;
			keyName							= String.Empty;
			int retVal						= (int) ExitCodes.SUCCESS;
			string appName					= System.Windows.Forms.Application.ExecutablePath;
			IWSUser2 user					= null;
			IWSRecallFormId Id			= null;

			try 
			{
				Cursor.Current				= Cursors.WaitCursor;
				retVal						= IsTPMStateValid();
				
				if(retVal != (int) ExitCodes.SUCCESS) throw new Exception("TPM State is invalid");
				
				retVal						= IsVaultKeyValid();
				if(retVal != (int) ExitCodes.SUCCESS) throw new Exception("Vault key is invalid");
				
				IAuthenticationManager authMgr	= GetAuthMgr(this.hostName);

				try
				{
					IWSRecallForm spRecallForm	= null;
					// GetFormId sets user to the shared spUser even when the lookup fails, so the
					// null check in the catch tests the shared handle.
					Id							= GetFormId(keyId, credName, out user, out spRecallForm);

					if(Id == null)
					{
						retVal					= (int) ExitCodes.SECRET_NOT_FOUND;
						throw new Exception("Secret not found in store");
					}

					//Check for Authentication token expiry
					if(user.IsAuthTimeExpired())
                    {
                        throw new Exception("Authentication time has already expired.");
                    }


					data						= Id.GetField(credName);
					keyName						= Id.Name;
				}
				catch (Exception ex)
				{
					// Goes straight to the outer catch, which keeps SECRET_NOT_FOUND.
					if(retVal == (int) ExitCodes.SECRET_NOT_FOUND)
					{
						throw new Exception("Secret not found in store");
					}

					if(user == null)
					{
						retVal					= (int) ExitCodes.NO_USER_HANDLE;
						throw new Exception("Failed to create user handle");
					}
					int AuthRet					= authMgr.AuthorizeUser(
											this.hostName,
											"",
											"",
											keyId,
											keyName,
											credName,
											appName,
											AuthenticationManager.OperationType.GET_SECRET,
											this.hWnd, 
											user
											);
					Cursor.Current				= Cursors.WaitCursor;
					if(AuthRet == (int) ExitCodes.SUCCESS)
					{
						IWSRecallForm spRecallForm	= null;
						Id							= GetFormId(keyId, credName, out user, out spRecallForm);

						data						= Id.GetField(credName);
						keyName						= Id.Name;
					}
					else 
					{
						// Here the authorization code itself is returned, not a fixed failure
						// code.
						retVal						= AuthRet;
						throw new Exception("User authorization failed. Error: " + retVal.ToString());
					}
				}

				retVal							= (int) ExitCodes.SUCCESS;
			}
			catch (Exception ex)
			{
				Event.LogError(ex);
				if(retVal == (int) ExitCodes.SUCCESS)
				{
					retVal = (int) ExitCodes.CRED_GENERAL_FAILURE;
				}
			}
			Cursor.Current = Cursors.Default;
			return retVal;
		}

		/// <summary>
		/// Removes entry keyId from the form in which GetFormId found credName, and deletes that
		/// form when no entries remain. It clears the data and keyName fields as a side effect. The
		/// local spUser hides the field, and GetFormId fills it with the field's handle. Unlike the
		/// add and get methods, it does not check the platform state or the vault key first.
		/// </summary>
		[System.Runtime.InteropServices.DispId(6)]
		public int DeleteCredentialFromStore(string keyId, string credName)
		{
			data							= String.Empty;
			keyName							= String.Empty;
			int retVal						= (int) ExitCodes.SUCCESS;
			IWSUser2 spUser					= null;
			IWSRecallForm spRecallForm		= null;
			IWSRecallFormId Id				= null;

			try 
			{
				Id							=  GetFormId(keyId, credName, out spUser, out spRecallForm);

				if(Id == null)
				{
					retVal					= (int) ExitCodes.SECRET_NOT_FOUND;
					throw new Exception("Secret not found in store");
				}
				IAuthenticationManager authMgr	= GetAuthMgr(hostName);
				try
				{
					//Check for Authentication token expiry
					if(spUser.IsAuthTimeExpired())
					{
						throw new Exception("Authentication time has already expired.");
					}

					// The deletion is by keyId alone; credName served only to locate the form.
					spRecallForm.DelId(keyId);

					string UID				= String.Empty;
					uint dwCount			= 0;
					IEnumString pEnum		= null;

					// One item is requested from the enumerator: dwCount is 0 only when the form
					// has no entries left, and only then is the form itself removed.
					pEnum					= spRecallForm.EnumIds();
					pEnum.RemoteNext(1, out UID, out dwCount);
					if (dwCount == 0) 
					{	// the form is empty
						string uri			= spRecallForm.Uri;
						spUser.DelRecallForm(uri);
					}				

					spUser.Commit();
				}
				catch (Exception ex)
				{
					if(spUser == null)
					{
						retVal					= (int) ExitCodes.NO_USER_HANDLE;
						throw new Exception("Failed to get user handle");
					}
					// Uses REMOVE_SECRET and the keyName field, which was cleared to String.Empty
					// at the start of this method.
					int AuthRet					= authMgr.AuthorizeUser(
										hostName, 
										"", 
										"", 
										keyId,
										keyName,
										credName,
										System.Windows.Forms.Application.ExecutablePath,
										AuthenticationManager.OperationType.REMOVE_SECRET,
										this.hWnd, 
										spUser
										);
					Cursor.Current				= Cursors.WaitCursor;
					if(AuthRet == (int) ExitCodes.SUCCESS)
					{
						// Repeats the delete-and-prune steps of the direct path after
						// authorization.
						spRecallForm.DelId(keyId);

						string UID					= String.Empty;
						uint dwCount				= 0;
						IEnumString pEnum			= null;

						pEnum						= spRecallForm.EnumIds();
						pEnum.RemoteNext(1, out UID, out dwCount);
						if (dwCount == 0) 
						{	// the form is empty
							string uri				= spRecallForm.Uri;
							spUser.DelRecallForm(uri);
						}				

						spUser.Commit();
					}
					else 
					{
						retVal						= AuthRet;
						throw new Exception("User authorization failed. Error: " + retVal.ToString());
					}
				}

				retVal							= (int) ExitCodes.SUCCESS;
			}
			catch (Exception ex)
			{
				Event.LogError(ex);
				if(retVal == (int) ExitCodes.SUCCESS)
				{
					retVal = (int) ExitCodes.CRED_GENERAL_FAILURE;
				}
			}
			Cursor.Current = Cursors.Default;
			return retVal;

		}

		/// <summary>
		/// Always returns true; no page is shown here.
		/// </summary>
		[System.Runtime.InteropServices.DispId(7)]
		public bool ShowProperty()
		{
			return true;
		}

		/// <summary>
		/// Writes an initialization entry, keyed by the lowercased user name, into the form of the
		/// fixed application name "User Enrollment Utility", after INITIALIZE_VAULT authorization.
		/// It overwrites the keyId, keyName, credName, data, userName and domainName fields, which
		/// UpdateUser and GetCredProc read later. AuthorizeUser receives this.hWnd, not the hWnd
		/// argument.
		/// </summary>
		[System.Runtime.InteropServices.DispId(8)]
		public int EnrollUser(string userNameIn, string domainNameIn, IntPtr hWnd)
		{
			keyId						= String.Empty;
			keyName						= "Initialization Data";
			credName					= "User Initialization Key";
			string appName				= "User Enrollment Utility";
			int retVal					= (int) ExitCodes.SUCCESS;

			Cursor.Current				= Cursors.WaitCursor;

			try
			{
				retVal					= IsTPMStateValid();
				if(retVal != (int) ExitCodes.SUCCESS) throw new Exception("TPM State is invalid");

				if (userNameIn == null && domainNameIn == null)
				{
					userName				= String.Empty;
					domainName				= String.Empty;

					System.AppDomain.CurrentDomain.SetPrincipalPolicy(System.Security.Principal.PrincipalPolicy.WindowsPrincipal);
					System.Security.Principal.WindowsIdentity wi = System.Security.Principal.WindowsIdentity.GetCurrent();
					System.Security.Principal.WindowsPrincipal wp = new System.Security.Principal.WindowsPrincipal(wi);
					userNameIn			= wp.Identity.Name;
				}
				if(userNameIn != null && domainNameIn == null)
				{
					// Example: "DOM\ user1 " splits into {"DOM", " user1 "}, which is trimmed to
					// domainName "DOM" and userName "user1". A bare "user1" becomes {"", "user1"}
					// and leaves domainName as it was. If only domainNameIn is given, neither
					// branch runs and both fields keep their earlier values.
					String[] names		= userNameIn.Split('\\');
					// A name with no domain part is the user name alone.
					if(names.Length == 1)
					{
						names			= new String[] {"", names[0]};
					}
					for(int i = 0; i < names.Length; i++)
					{
						names[i]		= names[i].Trim();
					}
					if(names[0] != "")
					{
						domainName		= names[0];
					}
					if(names[1] != "")
					{
						userName		= names[1];
					}					
				}
				else if (userNameIn != null && domainNameIn != null)
				{
					userName			= userNameIn;
					domainName			= domainNameIn;
				}

				// If userName is still null here, ToLower throws and the outer catch reports
				// CRED_GENERAL_FAILURE.
				keyId					= userName.ToLower();
				data					= userName.ToLower(); // Change the initialization key to the username.

				// GetFormIdWithAppName returns null when the handle is missing or any COM call
				// throws; that case is reported as NO_USER_HANDLE.
				IWSRecallFormId spId	= GetFormIdWithAppName(keyId, appName);
				if(spId == null)
				{
					retVal				= (int) ExitCodes.NO_USER_HANDLE;
					throw new Exception("Failed to get Identity handle");
				}
				// An existing initialization key means the user is already enrolled, and the key
				// is not overwritten.
				if(spId.IsFieldStored(credName))
				{
					retVal				= (int) ExitCodes.ALREADY_ENROLLED;
					throw new Exception("User is already enrolled");
				}
				IWSRecallForm spRecallForm	= null;
				IWSRecallFormId Id			= null;
				string hostName				= "localhost";

				IAuthenticationManager authMgr	= GetAuthMgr(hostName);

				if(spUser != null)
				{
					// Unlike the store methods, this passes the resolved domain and user names.
					int AuthRet					= authMgr.AuthorizeUser(
						hostName,
						domainName,
						userName,
						keyId,
						keyName,
						credName,
						appName, 
						AuthenticationManager.OperationType.INITIALIZE_VAULT,
						this.hWnd, 
						spUser
					);
					Cursor.Current				= Cursors.WaitCursor;
					if(AuthRet == (int) ExitCodes.SUCCESS)
					{

						spRecallForm			= spUser.GetRecallForm(Wave.Authentication.Util.UI.GetAppFileName(appName));
						spRecallForm.Title		= Wave.Authentication.Util.UI.GetAppDescription(appName);

						Id						= spRecallForm.GetId(keyId);
						Id.Name					= keyName;
						Id.SetField(credName, data);

						spUser.Commit();

						retVal					= (int) ExitCodes.SUCCESS; // Enrollment successful.
					}
					else 
					{
						retVal					= AuthRet;
						throw new Exception("User authorization failed. Error: " + retVal.ToString());
					}
				}
				else
				{
					retVal						= (int) ExitCodes.NO_USER_HANDLE;
					throw new Exception("Failed to get user handle");
				}

			}
			catch (Exception ex)
			{
				Event.LogError(ex);
				if(retVal == (int) ExitCodes.SUCCESS)
				{
					retVal = (int) ExitCodes.CRED_GENERAL_FAILURE;
				}
			}
			Cursor.Current = Cursors.Default;
			return retVal;
		}

		/// <summary>
		/// Checks template indices 1 through 10 with type "AT" and stops at the first enrolled one.
		/// It returns SUCCESS if one is found and NO_USER_HANDLE without a handle. An exception, or
		/// no match, gives FINGERPRINT_NOT_ENROLLED.
		/// </summary>
		[System.Runtime.InteropServices.DispId(9)]
		public int IsFingerEnrolled()
		{
			bool enrolled						= false;

			try 
			{
				Cursor.Current					= Cursors.WaitCursor;

				if(spUser != null)
				{
					for(uint i = 0; i<10; i++)
					{
						enrolled					= spUser.IsBioTemplateEnrolled("AT", 1 + i);
						if(enrolled == true)
						{
							break;
						}
					}
				}
				else
				{
					return (int) ExitCodes.NO_USER_HANDLE;
				}

			}
			catch (Exception ex)
			{
				Event.LogError(ex);
				enrolled = false;
			}
			Cursor.Current = Cursors.Default;
			if (enrolled == true)
			{
				return (int) ExitCodes.SUCCESS;
			}
			return (int) ExitCodes.FINGERPRINT_NOT_ENROLLED;
		}
		
		/// <summary>
		/// Resolves the account as EnrollUser does, but into locals, then looks for the
		/// initialization key under the lowercased name and, failing that, under the name as given.
		/// It returns SUCCESS if either is stored and USER_NOT_INITIALIZED if neither is. When both
		/// inputs are given, domainNameIn is ignored.
		/// </summary>
		[System.Runtime.InteropServices.DispId(10)]
		public int IsUserEnrolled(string userNameIn, string domainNameIn)
		{

			keyId						= String.Empty;
			keyName						= "Initialization Data";
			credName					= "User Initialization Key";
			string appName				= "User Enrollment Utility";
			int retVal					= (int) ExitCodes.SUCCESS;
			string _userName			= String.Empty;
			string _domainName			= String.Empty;

			try 
			{
				retVal					= IsTPMStateValid();
				if(retVal != (int) ExitCodes.SUCCESS) throw new Exception("TPM State is invalid");

				Cursor.Current			= Cursors.WaitCursor;
				if (userNameIn == null && domainNameIn == null)
				{
					// These lines clear the shared fields, not the locals, so after
					// IsUserEnrolled(null, null) UpdateUser reloads the current user.
					userName				= String.Empty;
					domainName				= String.Empty;

					System.AppDomain.CurrentDomain.SetPrincipalPolicy(System.Security.Principal.PrincipalPolicy.WindowsPrincipal);
					System.Security.Principal.WindowsIdentity wi = System.Security.Principal.WindowsIdentity.GetCurrent();
					System.Security.Principal.WindowsPrincipal wp = new System.Security.Principal.WindowsPrincipal(wi);
					userNameIn			= wp.Identity.Name;
				}

				if(userNameIn != null && domainNameIn == null)
				{
					String[] names		= userNameIn.Split('\\');
					// A name with no domain part is the user name alone.
					if(names.Length == 1)
					{
						names			= new String[] {"", names[0]};
					}
					for(int i = 0; i < names.Length; i++)
					{
						names[i]		= names[i].Trim();
					}
					if(names[0] != "")
					{
						_domainName	= names[0];
					}
					if(names[1] != "")
					{
						_userName	= names[1];
					}					
				}
				else if (userNameIn != null && domainNameIn != null)
				{
					_userName	= userNameIn;
				}

				// Example: an identity of "DOM\User1" is looked up first as "user1" and then as
				// "User1".
				keyId				= _userName.ToLower();
				data				=	_userName.ToLower();

				IWSRecallFormId spId = GetFormIdWithAppName(keyId, appName);
				if(spId == null)
				{
					retVal			= (int) ExitCodes.NO_USER_HANDLE;
					throw new Exception("Failed to get identity handle");
				}
				if(spId.IsFieldStored(credName)== false)
				{
					//Doing this because the APIs assume we are passing a username in the ID and the user enrolled in the DC.
					//When we enroll a user with DC in their different domains then ID = domain\user, and the enrolled user is still user.
					keyId			= _userName;
					data			=	_userName;

					IWSRecallFormId spId1 = GetFormIdWithAppName(keyId, appName);

					if(spId1.IsFieldStored(credName)== false)
					{						
						retVal			= (int) ExitCodes.USER_NOT_INITIALIZED;
						throw new Exception("User is not initialized");
					}

					retVal			= (int) ExitCodes.SUCCESS;
				}
				else
				{
					retVal			= (int) ExitCodes.SUCCESS;
				}
			}
			catch (Exception ex)
			{
				Event.LogError(ex);
				if(retVal == (int) ExitCodes.SUCCESS)
				{
					retVal = (int) ExitCodes.CRED_GENERAL_FAILURE;
				}
			}
			Cursor.Current = Cursors.Default;
			return retVal;
		}

		/// <summary>
		/// Constructs a new in-process AuthenticationManager on every call; hostName has no effect
		/// on the result.
		/// </summary>
		public IAuthenticationManager GetAuthMgr(string hostName)
		{
			IAuthenticationManager authMgr	= new AuthenticationManager();

			return authMgr;
		}

		/// <summary>
		/// Calls GetSecretEx with the instance fields and the executable's path, storing the code
		/// in retcode and the credential in data by ref. Because every exception sets
		/// CRED_GENERAL_FAILURE, retcode always holds this run's outcome once the method returns.
		/// </summary>
		public void GetCredProc()
		{
			try 
			{
				IAuthenticationManager authMgr	= GetAuthMgr(this.hostName);
				string credential				= String.Empty;

				string appName					= Application.ExecutablePath;

				int retVal						= authMgr.GetSecretEx(
														this.hostName, 
														this.domainName,
														this.userName,
														this.keyId, 
														this.keyName, 
														this.credName,
														this.saveCred,
														this.dlgCaption, 
														this.dlgLabel, 
														this.dlgBitmapPath,
														appName, 
														this.hWnd,
														ref this.data
				);
				retcode						= retVal;

				Application.DoEvents();
			}
			catch (Exception ex)
			{
				Event.LogError(ex);
				retcode						= (int) ExitCodes.CRED_GENERAL_FAILURE;
			}
		}

		
		/// <summary>
		/// Gets an instance of the user handle
		/// </summary>
		/// <param name="hostName">The name of the host</param>
		/// <returns></returns>
		public IWSUser2 GetWSUser(string hostName)
		{
			// CLSID of the user class, and the interface ID whose proxy receives the security
			// settings below.
			Guid wsUserClsid				= new Guid("1472B8C1-C49D-4717-852B-57FE349DCB5F");
			object tmpwsUser				= null;
			Guid wsUserIID					= new Guid("8C48C522-40B3-4E0A-B1B4-F15DD4687D4D");

			Type wsUserType				= Type.GetTypeFromCLSID(wsUserClsid, hostName);
		
			tmpwsUser					= Activator.CreateInstance(wsUserType);

			// Packet privacy encrypts each call, and impersonation with dynamic cloaking lets the
			// server act with the calling thread's current token.
			Wave.Authentication.Util.ComHelper.SetObjProxyBlanket(
				tmpwsUser, 
				wsUserIID, 
				ComHelper.RpcAuthLevel.RPC_C_AUTHN_LEVEL_PKT_PRIVACY, 
				ComHelper.RpcImpLevel.RPC_C_IMP_LEVEL_IMPERSONATE, 
				ComHelper.OleAuthCap.EOAC_DYNAMIC_CLOAKING); 

			return (IWSUser2) tmpwsUser;
		}

		/// <summary>
		/// Looks for credName under keyId, first in the form named after this executable and then
		/// in every form of the user in enumeration order, and returns the first Id that has the
		/// field stored. spUser2 is always set to the shared handle. spRecallForm ends as the last
		/// form examined, which on success is the one holding the Id. It returns null for a missing
		/// handle, no match or any thrown call; the last two are logged.
		/// </summary>
		private IWSRecallFormId GetFormId(string keyId, string credName, out IWSUser2 spUser2, out IWSRecallForm spRecallForm)
		{
			IWSRecallFormId spRecallFormId	= null;
			bool found						= false;

			spRecallForm					= null;
			spUser2							= spUser;
			if(spUser != null)
			{
				try 
				{
					string appName				= Application.ExecutablePath;
					spRecallForm				= spUser.GetRecallForm(Wave.Authentication.Util.UI.GetAppFileName(appName));
					spRecallFormId				= spRecallForm.GetId(keyId);
					found						= spRecallFormId.IsFieldStored(credName);

					if(found == true)
					{
						return spRecallFormId;
					}

					spRecallFormId				= null;			
			
					string value				= String.Empty;
					uint cReturn				= 0;
					IEnumString pEnum			= null;
					pEnum						= spUser.EnumRecallForms();
					// RemoteNext fetches one form URI at a time, and a cReturn of 0 ends the
					// enumeration.
					for(;;)
					{
						pEnum.RemoteNext(1, out value, out cReturn);

						if (cReturn == 0) 
						{
							spRecallFormId			= null;

							break;
						}

						spRecallForm				= spUser.GetRecallForm(value);
						spRecallFormId				= spRecallForm.GetId(keyId);
						found					= spRecallFormId.IsFieldStored(credName);
										
						if(found == true)
						{
							break;
						}
						spRecallFormId				= null;
					}
					if(spRecallFormId == null)
					{
						throw new Exception("The secret was not found");
					}
				}
				catch (Exception ex)
				{
					Event.LogError(ex);
					return null;
				}
			}
			else
			{
				return null;
			}
			return spRecallFormId;
		}

		/// <summary>
		/// Returns Id keyId in the form for appPath's file name without checking any field, and
		/// gives it the same proxy security as GetWSUser. Unlike GetFormId, it searches no other
		/// forms and returns null without logging.
		/// </summary>
		private IWSRecallFormId GetFormIdWithAppName(string keyId, string appPath)
		{
			IWSRecallFormId spRecallFormId	= null;

			IWSRecallForm spRecallForm;

			if(spUser != null)
			{
				try 
				{
					spRecallForm			= spUser.GetRecallForm(Wave.Authentication.Util.UI.GetAppFileName(appPath));
					spRecallFormId			= spRecallForm.GetId(keyId);
					Guid IIDWsRecallFormId	= new Guid("6A0C74C5-9BE6-4243-A4B0-354C53824DD4");

					Wave.Authentication.Util.ComHelper.SetObjProxyBlanket(
							spRecallFormId, 
							IIDWsRecallFormId, 
							ComHelper.RpcAuthLevel.RPC_C_AUTHN_LEVEL_PKT_PRIVACY, 
							ComHelper.RpcImpLevel.RPC_C_IMP_LEVEL_IMPERSONATE, 
							ComHelper.OleAuthCap.EOAC_DYNAMIC_CLOAKING); 
				}
				catch (Exception ex)
				{
					return null;
				}
			}
			else
			{
				return null;
			}
			return spRecallFormId;
		}

		/// <summary>
		/// Change Vault Password for user. Calls the loginname server to initiate a trusted path
		/// user change process. 
		/// </summary>
		/// <returns></returns>
		[System.Runtime.InteropServices.DispId(11)]
		public int ChangeVaultPassword()
		{
			// Requires a valid platform state, a valid vault key and an enrolled user, then hands
			// the change to AuthenticationManager with this.hWnd and the shared handle.
			// IsVaultKeyValid already calls IsUserEnrolled, and the call here returns early only
			// on USER_NOT_INITIALIZED.
			string hostName				= "localhost";

			IAuthenticationManager authMgr	= GetAuthMgr(hostName);

			int retVal					= (int) ExitCodes.SUCCESS;

			try
			{
				Cursor.Current = Cursors.WaitCursor;
				retVal					= IsTPMStateValid();
				if(retVal != (int) ExitCodes.SUCCESS) throw new Exception("TPM State is invalid");

				retVal					= IsVaultKeyValid();
				if(retVal != (int) ExitCodes.SUCCESS) throw new Exception("Vault key is invalid");

				int enrolled			= IsUserEnrolled(null, null);

				if(enrolled == (int) ExitCodes.USER_NOT_INITIALIZED)
				{
					return enrolled;
				}

				if(spUser != null)
				{
						retVal				= authMgr.ChangeVaultPassword(
								hWnd, 
								spUser
							);
				}
				else
				{
					retVal					= (int) ExitCodes.NO_USER_HANDLE;
				}
			
			}
			catch (Exception ex)
			{
				if(spUser == null)
				{
					retVal					= (int) ExitCodes.NO_USER_HANDLE;
				}
				Event.LogError(ex);
				if(retVal == (int) ExitCodes.SUCCESS)
				{
					retVal = (int) ExitCodes.CRED_GENERAL_FAILURE;
				}				
			}
			Cursor.Current = Cursors.Default;
			return retVal;
		}
		
		/// <summary>
		/// Gets the trusted platform module's owned and enabled state.
		/// </summary>
		/// <returns></returns>
		[System.Runtime.InteropServices.DispId(12)]
		public int IsTPMStateValid()
		{
			// Creates a new platform manager on each call and requires both Enabled and Owned; if
			// either is false the result is TPM_INVALID_STATE. A failure while creating or reading
			// it gives CRED_GENERAL_FAILURE.
			int retVal					= (int) ExitCodes.SUCCESS;

			try 
			{
				Cursor.Current			= Cursors.WaitCursor;
				pmanager				= new CPlatformManagerClass();

				enabled					= pmanager.Enabled;
				owned					= pmanager.Owned;
				
				// The platform is not enabled or owned
				if (!enabled || !owned)
				{
					retVal				= (int) ExitCodes.TPM_INVALID_STATE;
				}

			}
			catch (Exception ex)
			{
				retVal					= (int) ExitCodes.CRED_GENERAL_FAILURE;
				Event.LogError(ex);
			}
			Cursor.Current				= Cursors.Default;
			return retVal;
		}

		[System.Runtime.InteropServices.DispId(16)]
		public int IsVaultKeyValid()
		{
			// Only USER_NOT_INITIALIZED or CRED_GENERAL_FAILURE from IsUserEnrolled stops the
			// check; other codes fall through to the key test. That call also clears the userName
			// and domainName fields.
			int retVal					= (int) ExitCodes.SUCCESS;

			// Test to make sure that the user exists in AD
			IAuthenticationManager authMgr	= GetAuthMgr(this.hostName);

			retVal						= IsUserEnrolled(null, null);

			if(retVal == (int) ExitCodes.USER_NOT_INITIALIZED || retVal == (int) ExitCodes.CRED_GENERAL_FAILURE)
			{
				return retVal;
			}

			if(spUser != null)
			{
				try 
				{					
					retVal					= (int) spUser.IsVaultKeyValid();
					// The handle's own code is collapsed: anything other than SUCCESS becomes
					// CRED_VAULTKEY_NOT_OK.
					if(retVal != (int) ExitCodes.SUCCESS)
					{
						retVal				= (int) ExitCodes.CRED_VAULTKEY_NOT_OK;
					}
				}
				catch(Exception ex)
				{
					Event.LogError(ex);
					if(spUser == null)
					{
						retVal					= (int) ExitCodes.NO_USER_HANDLE;
					}
					else 
					{
						retVal					= (int) ExitCodes.CRED_VAULTKEY_NOT_OK;
					}

				}
			}
			else
			{
				retVal					= (int) ExitCodes.NO_USER_HANDLE;
			}

			return retVal;
		}

		/// <summary>
		/// Re-enroll user. Re-generates the data blobs for the user.
		/// </summary>
		/// <param name="hWnd"></param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DispId(13)]
		public int ReEnrollUser(IntPtr hWnd)
		{
			// After CLEAR_VAULT authorization, it deletes every Id in every recall form and each
			// form itself, commits, removes the user, commits again, and then enrolls the current
			// Windows user through EnrollUser(null, null, hWnd). AuthorizeUser receives the
			// hostName field, which only GetCredential and GetCredentialEx set.
			IWSRecallForm spRecallForm	= null;
			int retVal					= (int) ExitCodes.SUCCESS;

			Cursor.Current				= Cursors.WaitCursor;
			if(spUser != null)
			{
				try 
				{
					IAuthenticationManager authMgr = GetAuthMgr(this.hostName);
					int AuthRet					= authMgr.AuthorizeUser(
						hostName, 
						"", 
						"", 
						null, 
						null, 
						null,
						System.Windows.Forms.Application.ExecutablePath,
						AuthenticationManager.OperationType.CLEAR_VAULT,
						this.hWnd, 
						spUser
					);
					Cursor.Current				= Cursors.WaitCursor;
					if(AuthRet != (int) ExitCodes.SUCCESS)
					{
						retVal					= AuthRet;
						throw new Exception("User authorization failed. Error: " + retVal.ToString());
					}
					string value   			= String.Empty;
					uint cReturn				= 0;
					IEnumString pEnum			= null;
				
					IEnumString pEnum2			= null;
					string value2				= String.Empty;
					uint cReturn2				= 0;

					pEnum						= spUser.EnumRecallForms();

					for(;;)
					{					
						pEnum.RemoteNext(1, out value, out cReturn);

						if (cReturn == 0) 
						{
							break;
						}

						spRecallForm				= spUser.GetRecallForm(value);
						// Each form's Ids are deleted before the form itself is removed.
						pEnum2						= spRecallForm.EnumIds();
						for(;;)
						{
							pEnum2.RemoteNext(1, out value2, out cReturn2);
							if(cReturn2 == 0)
							{
								break;
							}
							spRecallForm.DelId(value2);
						}

						spUser.DelRecallForm(spRecallForm.Uri);

					}

					// The emptied vault is committed before RemoveUser, and a second Commit saves
					// the removal.
					spUser.Commit();

					//Remove the user from the loginname
					spUser.RemoveUser();

					spUser.Commit();

					// EnrollUser's code becomes this method's result.
					retVal   = this.EnrollUser(null, null, hWnd);

				}
				catch (Exception ex)
				{
					Event.LogError(ex);
					if(retVal == (int) ExitCodes.SUCCESS)
					{
						retVal = (int) ExitCodes.CRED_GENERAL_FAILURE;
					}
				}
			}
			else
			{
				retVal					= (int) ExitCodes.NO_USER_HANDLE;
			}
			Cursor.Current = Cursors.Default;

			return retVal;
		}

		/// <summary>
		/// Locks all recallform session protected by the 
		/// filesystem to lockout access to the services while a user 
		/// is offline. The user need to login against the server to unlock access.
		/// MUST hold the secure credentials.
		/// </summary>
		/// <returns></returns>
		[System.Runtime.InteropServices.DispId(14)]
		public int LockVault()
		{
			// Calls the handle's LockVault directly; no authorization or platform check is made
			// here.
			int retVal					= (int) ExitCodes.SUCCESS;

			if(spUser != null)
			{
				try
				{
					spUser.LockVault();
				}
				catch(Exception ex)
				{
					Event.LogError(ex);
					if(retVal == (int) ExitCodes.SUCCESS)
					{
						retVal = (int) ExitCodes.CRED_GENERAL_FAILURE;
					}
				}
			}
			else
			{
				retVal					= (int) ExitCodes.NO_USER_HANDLE;
			}
			return retVal;
		}

		/// <summary>
		/// Forces the user object to reconstruct itself
		/// call when the offline authservice session info
		/// must be refreshed.
		/// </summary>
		[System.Runtime.InteropServices.DispId(15)]
		public void UpdateUser()
		{
			// Reloads the existing handle by the constructor's rule: LoadByName only when both
			// userName and domainName are non-empty, otherwise LoadCurrent. Which account is
			// loaded depends on which of GetCredentialEx, EnrollUser or IsUserEnrolled last set
			// those fields. Failures are logged and not reported.
			try 
			{

				if(spUser != null)
				{
					// Get the name of the current user.
					if(userName == string.Empty || userName == null)
					{
						spUser.LoadCurrent();
					}
					else if(domainName != string.Empty && domainName != null)
					{
						spUser.LoadByName(domainName, userName);
					}
					else
					{
						spUser.LoadCurrent();
					}
				}
			}
			catch(Exception ex)
			{
				Event.LogError(ex);
			}
		}
	}
}
