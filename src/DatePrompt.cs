/*
 * Asks the user to confirm a report period's end date in a fixed-size modal dialog. The caller
 * sets FileName and may set Date or replace the message with SetLabel, shows the dialog, then
 * reads Date once it returns OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace TrackerBox
{
	/// <summary>
	/// Asks for the last day of the period a report file covers.
	/// </summary>
	public class DatePrompt : RadForm
	{
		private Label lblMessage;
		private Label lblFile;
		private DateTimePicker dtpDate;
		private Button btnOk;
		private Button btnCancel;

		public DatePrompt()
		{
			lblMessage = new Label { Location = new Point(12, 12), Size = new Size(360, 60), Text = "Please confirm the last day of the period this file covers." };
			// AutoEllipsis shortens a long path in the label's display; FileName still returns the
			// full text.
			lblFile = new Label { Location = new Point(12, 76), Size = new Size(360, 20), AutoEllipsis = true };
			dtpDate = new DateTimePicker { Location = new Point(12, 100), Width = 200, Format = DateTimePickerFormat.Short };
			// Both buttons carry a DialogResult, so either one closes the dialog with no click
			// handler.
			btnOk = new Button { Text = "Ok", DialogResult = DialogResult.OK, Location = new Point(216, 136) };
			btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(297, 136) };
			Controls.AddRange(new Control[] { lblMessage, lblFile, dtpDate, btnOk, btnCancel });
			AcceptButton = btnOk;
			CancelButton = btnCancel;
			ClientSize = new Size(384, 172);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Report Period";
		}

		public DateTime Date
		{
			// The time of day is dropped, so the getter gives midnight of the chosen day.
			get { return dtpDate.Value.Date; }
			set { dtpDate.Value = value; }
		}

		public string FileName
		{
			get { return lblFile.Text; }
			set { lblFile.Text = value; }
		}

		public void SetLabel(string text)
		{
			lblMessage.Text = text;
		}
	}
}
