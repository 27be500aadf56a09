// Stand-in for the host program's Lorvator.Utility.InputForm: a small modal dialog that asks for
// one line of text.
using System.Drawing;
using System.Windows.Forms;

namespace Lorvator.Utility
{
	public class InputForm : Form
	{
		private readonly Label label = new Label();
		private readonly TextBox textBox = new TextBox();

		public InputForm()
		{
			Button ok = new Button();
			Button cancel = new Button();
			label.SetBounds(12, 12, 300, 20);
			textBox.SetBounds(12, 36, 300, 20);
			ok.SetBounds(156, 66, 75, 24);
			cancel.SetBounds(237, 66, 75, 24);
			ok.Text = "OK";
			cancel.Text = "Cancel";
			ok.DialogResult = DialogResult.OK;
			cancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { label, textBox, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size(324, 100);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
		}

		public string Description
		{
			set { label.Text = value; }
		}

		public string Input
		{
			get { return textBox.Text; }
		}
	}
}
