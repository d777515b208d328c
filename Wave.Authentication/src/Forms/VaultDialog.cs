using System;
using System.Drawing;
using System.Windows.Forms;

namespace Wave.Authentication.Forms
{
	/// <summary>
	/// Base of the vault dialogs, laid out in code: the caption on top, rows of labelled fields,
	/// then OK and Cancel. OK closes the dialog only when Accept allows it.
	/// </summary>
	public class VaultDialog : Form
	{
		private int top = 10;
		protected Label error;

		protected VaultDialog(string caption)
		{
			Text = caption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			AddLabel(caption);
		}

		protected Label AddLabel(string text)
		{
			return Add(new Label { Text = text, Width = 360, Height = 40 }, 44);
		}

		protected TextBox AddField(string name, string label, bool secret)
		{
			Controls.Add(new Label { Text = label, Left = 10, Top = top + 3, Width = 130 });
			TextBox field = new TextBox { Name = name, Left = 145, Top = top, Width = 225, UseSystemPasswordChar = secret };
			Controls.Add(field);
			top += 30;
			return field;
		}

		protected T Add<T>(T control, int height) where T : Control
		{
			control.Left = 10;
			control.Top = top;
			Controls.Add(control);
			top += height;
			return control;
		}

		protected void AddButtons()
		{
			error = Add(new Label { Name = "error", Width = 360, ForeColor = Color.Red }, 24);
			Button ok = new Button { Name = "ok", Text = "OK", Left = 214, Top = top, Width = 75 };
			Button cancel = new Button { Name = "cancel", Text = "Cancel", Left = 295, Top = top, Width = 75, DialogResult = DialogResult.Cancel };
			ok.Click += (sender, e) =>
			{
				if (Accept())
				{
					DialogResult = DialogResult.OK;
				}
			};
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size(380, top + 60);
		}

		protected virtual bool Accept()
		{
			return true;
		}

		/// <summary>
		/// Shows the dialog over the window of this application that has the handle, if any; true on
		/// OK.
		/// </summary>
		protected bool Ask(IntPtr hWnd)
		{
			Control owner = Control.FromHandle(hWnd);
			return (owner == null ? ShowDialog() : ShowDialog(owner)) == DialogResult.OK;
		}
	}

	/// <summary>
	/// Asks for the vault password.
	/// </summary>
	public class GetPassword : VaultDialog
	{
		private TextBox password;

		private GetPassword(string caption) : base(caption)
		{
			password = AddField("password", "Password:", true);
			AddButtons();
		}

		public static bool GetUserPassword(string keyId, string keyName, string credName, string appPath
			, string caption, IntPtr hWnd, ref string password)
		{
			using (GetPassword dialog = new GetPassword(caption))
			{
				if (!dialog.Ask(hWnd))
				{
					return false;
				}
				password = dialog.password.Text;
				return true;
			}
		}
	}

	/// <summary>
	/// Asks for a credential that the vault does not hold yet, and whether to save it there.
	/// </summary>
	public class GetCredValue : VaultDialog
	{
		private TextBox value;
		private CheckBox save;

		private GetCredValue(string caption, string label, string credName, string bitmapPath, bool saveCred) : base(caption)
		{
			if (System.IO.File.Exists(bitmapPath))
			{
				Add(new PictureBox { Image = Image.FromFile(bitmapPath), SizeMode = PictureBoxSizeMode.Zoom, Width = 360, Height = 60 }, 66);
			}
			if (!string.IsNullOrEmpty(label))
			{
				AddLabel(label);
			}
			value = AddField("value", credName + ":", true);
			save = Add(new CheckBox { Name = "saveCred", Text = "Save it in my vault", Checked = saveCred, Width = 360 }, 26);
			AddButtons();
		}

		public static bool InputCredValue(string keyId, string keyName, string credName, ref bool saveCred
			, string dlgCaption, string dlgLabel, string dlgBitmapPath, string appPath, IntPtr hWnd, ref string data)
		{
			using (GetCredValue dialog = new GetCredValue(dlgCaption, dlgLabel, credName, dlgBitmapPath, saveCred))
			{
				if (!dialog.Ask(hWnd))
				{
					return false;
				}
				data = dialog.value.Text;
				saveCred = dialog.save.Checked;
				return true;
			}
		}
	}

	/// <summary>
	/// Asks for the old vault password and a new one twice; OK is taken only when the two match.
	/// </summary>
	public class ChangePassword : VaultDialog
	{
		private TextBox oldPassword;
		private TextBox newPassword;
		private TextBox confirmPassword;

		private ChangePassword() : base("Change the vault password")
		{
			oldPassword = AddField("oldPassword", "Old password:", true);
			newPassword = AddField("newPassword", "New password:", true);
			confirmPassword = AddField("confirmPassword", "Confirm:", true);
			AddButtons();
		}

		protected override bool Accept()
		{
			error.Text = newPassword.Text == confirmPassword.Text ? "" : "The new password and its confirmation differ.";
			return error.Text == "";
		}

		public static bool ChangeUserPassword(IntPtr hWnd, ref string oldPass, ref string newPass)
		{
			using (ChangePassword dialog = new ChangePassword())
			{
				if (!dialog.Ask(hWnd))
				{
					return false;
				}
				oldPass = dialog.oldPassword.Text;
				newPass = dialog.newPassword.Text;
				return true;
			}
		}
	}
}
