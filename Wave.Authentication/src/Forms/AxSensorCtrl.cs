/*
 * Declares status codes and event kinds for a fingerprint sensor. Although both enums are marked
 * Flags, their members take consecutive values, not single bits: SS_SENSOR_OPENING follows 15 and
 * is 16, and SS_FAILED_TO_GET_IMAGE_SIZE is 28.
 */
using System;
using System.Windows.Forms;

namespace Wave.Authentication.Forms
{
	[Flags]
	internal enum ATSensorStatus
	{
		AT_API_NEW_DISPLAY_IMAGE = 0,
		AT_API_FINGER_DETECTED = 1,
		AT_API_FINGER_REMOVED = 2,
		AT_API_DATABASE_CHANGE = 3,
		AT_API_PLACE_FINGER = 4,
		AT_API_ACQUIRE_DATA_RDY = 5,
		AT_API_ENROLL_DATA_RDY = 6,
		AT_API_VALIDATE_DATA_RDY = 7,
		AT_API_VERIFY_DATA_RDY = 8,
		AT_API_IDENTIFY_DATA_RDY = 9,
		AT_API_NO_CORE = 10,
		AT_API_LIFT_AND_REPLACE = 11,
		AT_API_TIMEOUT = 12,
		AT_API_LOST_SENSOR_FOCUS = 13,
		AT_API_FAKE_FINGER_DETECTED = 14,
		AT_API_RESERVED_1 = 15,

		SS_SENSOR_OPENING,
		SS_SENSOR_OPENED,
		SS_SENSOR_CLOSING,
		SS_SENSOR_CLOSED,
		SS_SENSOR_START_CAPTURE,
		SS_SENSOR_ENDING_CAPTURE,
		SS_SENSOR_ENDED_CAPTURE,
		SS_FAILED_TO_OPEN_SENSOR,
		SS_FAILED_TO_CLOSE_SENSOR,
		SS_FAILED_TO_ENDING_CAPTURE,
		SS_FAILED_TO_START_CAPTURE,
		SS_FAILED_TO_ACQUIRE_IMAGE,
		SS_FAILED_TO_GET_IMAGE_SIZE
	};

	[Flags]
	public enum SensorEvent
	{
		EVENT_NONE = 0,
		EVENT_OPENING,
		EVENT_OPENED,
		EVENT_CLOSED,
		EVENT_PLACE_FINGER,
		EVENT_CENTER_FINGER,
		EVENT_REMOVE_FINGER,
		EVENT_AQCUIRING,

		/* Sucess */
		EVENT_DATA_READY,
		/// <summary>
		/// EVENT_TEMPLATE_READY is 9, the last non-negative kind; warning and error take -2 and -1,
		/// keeping them apart from the progress and success codes.
		/// </summary>
		EVENT_TEMPLATE_READY,

		/* Warning */
		EVENT_WARNING=-2,
		/* Error */
		EVENT_ERROR=-1
	};
}
