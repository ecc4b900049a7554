/*
 * Builds simple modal dialogs. Dialog stacks captions and controls in a flow panel, puts the
 * buttons after them and sizes the form from the controls' heights. Button makes an auto-sized
 * button wired to its handler. Accept either shows a refusal and leaves the dialog open, or runs
 * the save and closes it with OK.
 */
using System.Windows.Forms;

namespace TabbedMailer
{
    internal static class DialogLayout
    {
        /// <summary>
        /// Lays a dialog out as rows of a caption and its control, and the buttons below them: the first
        /// button accepts and the second cancels.
        /// </summary>
        internal static void Dialog(Form form, string title, Button[] buttons, params object[] rows)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, Parent = form };
            // Only controls add height: each adds its own height plus 6, and captions add nothing.
            // For example, two 20-high text boxes give 44 + 26 + 26 = 96.
            int height = 44;
            foreach (object row in rows)
            {
                // A row that is neither a Control nor a string throws an InvalidCastException
                // here.
                Control control = row as Control ?? new Label { Text = (string)row };
                if (row is Control)
                {
                    control.Width = 340;
                    height += control.Height + 6;
                }
                panel.Controls.Add(control);
            }
            panel.Controls.AddRange(buttons);
            // buttons must hold at least two entries, or this line throws.
            buttons[1].DialogResult = DialogResult.Cancel;
            form.AcceptButton = buttons[0];
            form.CancelButton = buttons[1];
            form.Text = title;
            form.ClientSize = new System.Drawing.Size(470, height);
        }

        internal static void Accept(Form form, string refusal, System.Action save)
        {
            if (refusal != null)
            {
                MessageBox.Show(form, refusal, form.Text);
                return;
            }
            save();
            // Setting DialogResult on a form shown modally closes it, so a refused dialog stays
            // open for another try.
            form.DialogResult = DialogResult.OK;
        }

        internal static Button Button(string text, System.EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }
    }
}
