using System;
using System.ComponentModel;
using System.Windows.Forms;
using AxSensorControl;

namespace Wave.Authentication.Forms
{
	/// <summary>
	/// Asks for the vault password and a fingerprint from the sensor control, whose status shows
	/// in the status bar; the match template of its data-ready event is the biometric data. With
	/// both set, OK needs the two; else either.
	/// </summary>
	public class GetPassAndBio : VaultDialog
	{
		private TextBox password;
		private AxCATSensor sensor;
		private StatusBarPanel panel = new StatusBarPanel { AutoSize = StatusBarPanelAutoSize.Spring };
		private bool both;
		private byte[] template;

		private GetPassAndBio(string caption, bool both) : base(caption)
		{
			this.both = both;
			password = AddField("password", "Password:", true);
			sensor = new AxCATSensor { Width = 360, Height = 120 };
			((ISupportInitialize)sensor).BeginInit();
			Add(sensor, 126);
			((ISupportInitialize)sensor).EndInit();
			sensor.OnStatusChange += (sender, e) => CommonEventHandler.SensorEventHandler(e.status, panel);
			sensor.OnDataReady += (sender, e) => template = e.matchTemplate as byte[];
			StatusBar bar = new StatusBar { ShowPanels = true };
			bar.Panels.Add(panel);
			Controls.Add(bar);
			AddButtons();
			Load += (sender, e) =>
			{
				sensor.Open();
				sensor.StartCapture();
			};
			FormClosed += (sender, e) =>
			{
				sensor.EndCapture();
				sensor.Close();
			};
		}

		protected override bool Accept()
		{
			bool hasPassword = password.Text.Length > 0;
			bool hasBio = template != null;
			return both ? hasPassword && hasBio : hasPassword || hasBio;
		}

		public static bool GetPasswordAndBio(string keyId, string keyName, string credName, string appPath
			, bool both, string caption, IntPtr hWnd, ref string password, ref byte[] authData)
		{
			using (GetPassAndBio dialog = new GetPassAndBio(caption, both))
			{
				if (!dialog.Ask(hWnd))
				{
					return false;
				}
				password = dialog.password.Text;
				authData = dialog.template;
				return true;
			}
		}
	}
}
