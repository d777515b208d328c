/*
 * A fixed, centred dialog with no maximize or minimize, holding the public MessageString label and
 * one OK button; since OK is both AcceptButton and CancelButton, Enter and Escape alike close it
 * with DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Wave.Authentication.Server.forms
{
	/// <summary>
	/// The authentication manager's message: the text in MessageString and an OK button.
	/// </summary>
	public class MessageBox : Form
	{
		public Label MessageString = new Label { Name = "MessageString", Left = 10, Top = 10, Width = 360, Height = 60 };

		public MessageBox()
		{
			Text = "Authentication Manager";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			Button ok = new Button { Name = "ok", Text = "OK", Left = 295, Top = 76, Width = 75, DialogResult = DialogResult.OK };
			Controls.Add(MessageString);
			Controls.Add(ok);
			AcceptButton = ok;
			CancelButton = ok;
			ClientSize = new Size(380, 110);
		}
	}
}
