/*
 * Turns numeric fingerprint-sensor event and status codes into localized text, either writing it
 * into a WinForms StatusBarPanel or returning it as a string. Every display path ends in
 * ShowMessage, which only assigns the panel's Text. Each lookup method first sets the calling
 * thread's UI culture to a new CultureInfo built from the current culture's name. It then builds a
 * fresh ResourceManager over the "Wave.Authentication.Server.Resource1" resources in the executing
 * assembly, so nothing is cached or shared between calls. The thread's UI culture stays changed
 * after the method returns.
 */
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Globalization;


namespace Wave.Authentication.Forms
{
	/// <summary>
	/// Every method is static and the class has no fields, so an instance carries no state and
	/// callers can use the methods without creating one.
	/// </summary>
	public class CommonEventHandler
	{
		public CommonEventHandler()
		{
		}

		/// <summary>
		/// This overload skips resource lookup entirely and shows the caller's text as given.
		/// </summary>
		public static void GeneralFingerEventHandler(string msg, StatusBarPanel panel)
		{
			ShowMessage(msg, panel);
		}
		/// <summary>
		/// Maps a SensorEvent code to a resource string, shows it in the panel, and hands the same
		/// code back as a SensorEvent. For example, a state equal to EVENT_OPENED shows the
		/// "resstrSensorOpened" text and returns SensorEvent.EVENT_OPENED.
		/// </summary>
		public static SensorEvent GeneralFingerEventHandler(int state, StatusBarPanel panel)
		{
			//path for resource
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(CultureInfo.CurrentCulture.Name);
			Assembly containerAssembly = Assembly.GetExecutingAssembly();
			// GetString resolves keys against the thread's CurrentUICulture, so the culture
			// assignment above must run before any lookup in the switch. A key with no entry makes
			// GetString return null rather than throw.
			ResourceManager rm = new ResourceManager("Wave.Authentication.Server.Resource1", containerAssembly);
			
			switch(state)
			{
				case (int)SensorEvent.EVENT_PLACE_FINGER:
					ShowMessage(rm.GetString("resstrPutFinger"), panel);
					break;
				case (int)SensorEvent.EVENT_REMOVE_FINGER:
					ShowMessage(rm.GetString("resstrRemoveFinger"), panel);
					break;
				case (int)SensorEvent.EVENT_TEMPLATE_READY:
					ShowMessage(rm.GetString("resstrFingerTemplateReady"), panel);
					break;
				case (int)SensorEvent.EVENT_CLOSED:
					ShowMessage(rm.GetString("resstrSensorClosed"), panel);
					break;
				case (int)SensorEvent.EVENT_OPENED:
					ShowMessage(rm.GetString("resstrSensorOpened"), panel);
					break;
				case (int)SensorEvent.EVENT_DATA_READY:
					ShowMessage(rm.GetString("resstrDataReady"), panel);
					break;
				case (int)SensorEvent.EVENT_ERROR:
					ShowMessage(rm.GetString("resstrFailedRtvFingerTemplate"), panel);
					break;
				case (int)SensorEvent.EVENT_OPENING:
					ShowMessage(rm.GetString("resstrOpeningSensor"), panel);
					break;
				case (int)SensorEvent.EVENT_NONE:
					// EVENT_NONE clears the panel by writing an empty string, with no resource
					// lookup.
					ShowMessage("", panel);	
					break;

				default:
					// Codes without a case show the enum's own ToString text instead of a
					// localized message. The int-to-enum cast does not throw, even for values the
					// enum does not define.
					ShowMessage(((SensorEvent)state).ToString(), panel);
					break;
			}//switch
			// The return value is the input cast to SensorEvent whichever branch ran, including
			// the default, so callers get the code back unchanged.
			return (SensorEvent)state;
		}//GeneralFingerEventHandler


		/// <summary>
		/// A null panel throws NullReferenceException here, since Text is assigned without a check.
		/// </summary>
		public static void ShowMessage(string msg, StatusBarPanel panel)
		{
			 panel.Text = msg;
		}//ShowMessage


		/// <summary>
		/// Gives the same ATSensorStatus-to-text mapping as SensorEventHandler, but returns the
		/// string instead of displaying it. This suits callers that need to compose or log the
		/// message.
		/// </summary>
		public static string GetStringStatus(int status)
		{
			// Every branch of the switch below, default included, assigns sStatus, so this empty
			// initial value is always replaced.
			string sStatus = string.Empty;

			//path for resource
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(CultureInfo.CurrentCulture.Name);
			Assembly containerAssembly = Assembly.GetExecutingAssembly();
			ResourceManager rm = new ResourceManager("Wave.Authentication.Server.Resource1", containerAssembly);

			// Casting never fails, so a value outside the enum simply falls through to the default
			// branch and yields the unknown-status text.
			switch ((ATSensorStatus)status)
			{
				case ATSensorStatus.AT_API_NEW_DISPLAY_IMAGE:
					sStatus = rm.GetString("resstrNewDisplayImage");
					break;
				case ATSensorStatus.AT_API_FINGER_DETECTED:
					sStatus = rm.GetString("resstrFingerDetected");
					break;
				case ATSensorStatus.AT_API_FINGER_REMOVED:
					sStatus = rm.GetString("resstrFingerRemoved");
					break;
				case ATSensorStatus.AT_API_DATABASE_CHANGE:
					sStatus = rm.GetString("resstrDBChange");
					break;
				case ATSensorStatus.AT_API_PLACE_FINGER:
					sStatus = rm.GetString("resstrePlaceFinger");
					break;
				case ATSensorStatus.AT_API_ACQUIRE_DATA_RDY:
					sStatus = rm.GetString("resstrAcqDataReady");
					break;
				case ATSensorStatus.AT_API_ENROLL_DATA_RDY:
					sStatus = rm.GetString("resstrEnrollDataReady");
					break;
				case ATSensorStatus.AT_API_VALIDATE_DATA_RDY:
					sStatus = rm.GetString("resstrValidatelDataReady");
					break;
				case ATSensorStatus.AT_API_VERIFY_DATA_RDY:
					sStatus = rm.GetString("resstrVerifyDataReady");
					break;
				case ATSensorStatus.AT_API_IDENTIFY_DATA_RDY:
					sStatus = rm.GetString("resstrIdentifyDataReady");
					break;
				case ATSensorStatus.AT_API_NO_CORE:
					sStatus = rm.GetString("resstrNoCore");
					break;
				case ATSensorStatus.AT_API_LIFT_AND_REPLACE:
					sStatus = rm.GetString("resstrLiftAndReplace");
					break;
				case ATSensorStatus.AT_API_TIMEOUT:
					sStatus = rm.GetString("resstrTimeout");
					break;
				case ATSensorStatus.AT_API_LOST_SENSOR_FOCUS:
					sStatus = rm.GetString("resstrLostSensorFocus");
					break;
				case ATSensorStatus.AT_API_FAKE_FINGER_DETECTED:
					sStatus = rm.GetString("resstrFakeFinger");
					break;
				// AT_API_RESERVED_1 deliberately shares the "resstrUnknownStatus" text with the
				// default branch, so it reads the same as an unrecognized code.
				case ATSensorStatus.AT_API_RESERVED_1:
					sStatus = rm.GetString("resstrUnknownStatus");
					break;

				// Cases from here on cover the SS_ sensor lifecycle states: opening, closing and
				// capture progress, then the failure states for each.
				case ATSensorStatus.SS_SENSOR_OPENING:
					sStatus = rm.GetString("resstrSensorOpening");
					break;
				case ATSensorStatus.SS_SENSOR_OPENED:
					sStatus = rm.GetString("resstrSensorOpened");
					break;
				case ATSensorStatus.SS_SENSOR_CLOSING:
					sStatus = rm.GetString("resstrSensorClosing");
					break;
				case ATSensorStatus.SS_SENSOR_CLOSED:
					sStatus = rm.GetString("resstrSensorClosed");
					break;
				case ATSensorStatus.SS_SENSOR_START_CAPTURE:
					sStatus = rm.GetString("resstrSensorStartCapture");
					break;
				case ATSensorStatus.SS_SENSOR_ENDING_CAPTURE:
					sStatus = rm.GetString("resstrSensorEndingCapture");
					break;
				case ATSensorStatus.SS_SENSOR_ENDED_CAPTURE:
					sStatus = rm.GetString("resstrSensorEndedCapture");
					break;
				case ATSensorStatus.SS_FAILED_TO_OPEN_SENSOR:
					sStatus = rm.GetString("resstrSensorFailedOpen");
					break;
				case ATSensorStatus.SS_FAILED_TO_CLOSE_SENSOR:
					sStatus = rm.GetString("resstrSensorFailedClose");
					break;
				case ATSensorStatus.SS_FAILED_TO_ENDING_CAPTURE:
					sStatus = rm.GetString("resstrSensorFailedEndingCapture");
					break;
				case ATSensorStatus.SS_FAILED_TO_START_CAPTURE:
					sStatus = rm.GetString("resstrSensorFailedStartCapture");
					break;
				case ATSensorStatus.SS_FAILED_TO_ACQUIRE_IMAGE:
					sStatus = rm.GetString("resstrSensorFailedAcquireImage");
					break;
				case ATSensorStatus.SS_FAILED_TO_GET_IMAGE_SIZE:
					sStatus = rm.GetString("resstrSensorFailedGetImageSize");
					break;
				default:
					sStatus = rm.GetString("resstrUnknownStatus");
					break;
			}//switch 

			return sStatus;
		}//GetStringStatus
		/// <summary>
		/// Shows the localized text for an ATSensorStatus code in the panel. It uses the same keys
		/// in the same order as GetStringStatus, so a key added or renamed in one switch needs the
		/// same change in the other to keep the two consistent. Nothing is returned.
		/// </summary>
		public static void SensorEventHandler(int status, StatusBarPanel panel)
		{
			//create manager of resource project
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(CultureInfo.CurrentCulture.Name);
			Assembly containerAssembly = Assembly.GetExecutingAssembly();
			ResourceManager rm = new ResourceManager("Wave.Authentication.Server.Resource1", containerAssembly);	

			switch ((ATSensorStatus)status)
			{
				case ATSensorStatus.AT_API_NEW_DISPLAY_IMAGE:
					ShowMessage(rm.GetString("resstrNewDisplayImage"), panel);
					break;
				case ATSensorStatus.AT_API_FINGER_DETECTED:
					ShowMessage(rm.GetString("resstrFingerDetected"), panel);
					break;
				case ATSensorStatus.AT_API_FINGER_REMOVED:
					ShowMessage(rm.GetString("resstrFingerRemoved"), panel);
					break;
				case ATSensorStatus.AT_API_DATABASE_CHANGE:
					ShowMessage(rm.GetString("resstrDBChange"), panel);
					break;
				case ATSensorStatus.AT_API_PLACE_FINGER:
					ShowMessage(rm.GetString("resstrePlaceFinger"), panel);
					break;
				case ATSensorStatus.AT_API_ACQUIRE_DATA_RDY:
					ShowMessage(rm.GetString("resstrAcqDataReady"), panel);
					break;
				case ATSensorStatus.AT_API_ENROLL_DATA_RDY:
					ShowMessage(rm.GetString("resstrEnrollDataReady"), panel);
					break;
				case ATSensorStatus.AT_API_VALIDATE_DATA_RDY:
					ShowMessage(rm.GetString("resstrValidatelDataReady"), panel);
					break;
				case ATSensorStatus.AT_API_VERIFY_DATA_RDY:
					ShowMessage(rm.GetString("resstrVerifyDataReady"), panel);
					break;
				case ATSensorStatus.AT_API_IDENTIFY_DATA_RDY:
					ShowMessage(rm.GetString("resstrIdentifyDataReady"), panel);
					break;
				case ATSensorStatus.AT_API_NO_CORE:
					ShowMessage(rm.GetString("resstrNoCore"), panel);
					break;
				case ATSensorStatus.AT_API_LIFT_AND_REPLACE:
					ShowMessage(rm.GetString("resstrLiftAndReplace"), panel);
					break;
				case ATSensorStatus.AT_API_TIMEOUT:
					ShowMessage(rm.GetString("resstrTimeout"), panel);
					break;
				case ATSensorStatus.AT_API_LOST_SENSOR_FOCUS:
					ShowMessage(rm.GetString("resstrLostSensorFocus"), panel);
					break;
				case ATSensorStatus.AT_API_FAKE_FINGER_DETECTED:
					ShowMessage(rm.GetString("resstrFakeFinger"), panel);
					break;
				// Like the default branch, the reserved status shows the unknown-status text.
				case ATSensorStatus.AT_API_RESERVED_1:
					ShowMessage(rm.GetString("resstrUnknownStatus"), panel);
					break;
				case ATSensorStatus.SS_SENSOR_OPENING:
					ShowMessage(rm.GetString("resstrSensorOpening"), panel);
					break;
				case ATSensorStatus.SS_SENSOR_OPENED:
					ShowMessage(rm.GetString("resstrSensorOpened"), panel);
					break;
				case ATSensorStatus.SS_SENSOR_CLOSING:
					ShowMessage(rm.GetString("resstrSensorClosing"), panel);
					break;
				case ATSensorStatus.SS_SENSOR_CLOSED:
					ShowMessage(rm.GetString("resstrSensorClosed"), panel);
					break;
				case ATSensorStatus.SS_SENSOR_START_CAPTURE:
					ShowMessage(rm.GetString("resstrSensorStartCapture"), panel);
					break;
				case ATSensorStatus.SS_SENSOR_ENDING_CAPTURE:
					ShowMessage(rm.GetString("resstrSensorEndingCapture"), panel);
					break;
				case ATSensorStatus.SS_SENSOR_ENDED_CAPTURE:
					ShowMessage(rm.GetString("resstrSensorEndedCapture"), panel);
					break;
				case ATSensorStatus.SS_FAILED_TO_OPEN_SENSOR:
					ShowMessage(rm.GetString("resstrSensorFailedOpen"), panel);
					break;
				case ATSensorStatus.SS_FAILED_TO_CLOSE_SENSOR:
					ShowMessage(rm.GetString("resstrSensorFailedClose"), panel);
					break;
				case ATSensorStatus.SS_FAILED_TO_ENDING_CAPTURE:
					ShowMessage(rm.GetString("resstrSensorFailedEndingCapture"), panel);
					break;
				case ATSensorStatus.SS_FAILED_TO_START_CAPTURE:
					ShowMessage(rm.GetString("resstrSensorFailedStartCapture"), panel);
					break;
				case ATSensorStatus.SS_FAILED_TO_ACQUIRE_IMAGE:
					ShowMessage(rm.GetString("resstrSensorFailedAcquireImage"), panel);
					break;
				case ATSensorStatus.SS_FAILED_TO_GET_IMAGE_SIZE:
					ShowMessage(rm.GetString("resstrSensorFailedGetImageSize"), panel);
					break;
				// Any status without its own case, including values outside the enum, shows the
				// unknown-status text.
				default:
					ShowMessage(rm.GetString("resstrUnknownStatus"), panel);
					break;
			}//switch 
		}
	}


}//namespace
