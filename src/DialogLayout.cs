using System.Windows.Forms;

namespace TabbedMailer
{
    internal static class DialogLayout
    {
        /// <summary>
        /// Lays a dialog out as captions, each above its control, with the buttons in a row below:
        /// the first button accepts and the second cancels.
        /// </summary>
        internal static void Dialog(Form form, string title, Button[] buttons, params object[] rows)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            foreach (object row in rows)
            {
                Control control = row as Control ?? new Label { Text = (string)row, AutoSize = true };
                control.Width = 440;
                panel.Controls.Add(control);
            }
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            bar.Controls.AddRange(buttons);
            buttons[1].DialogResult = DialogResult.Cancel;
            form.AcceptButton = buttons[0];
            form.CancelButton = buttons[1];
            form.Controls.Add(panel);
            form.Controls.Add(bar);
            form.Text = title;
            form.ClientSize = new System.Drawing.Size(470, 480);
            form.StartPosition = FormStartPosition.CenterParent;
        }

        internal static Button Button(string text, System.EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }
    }
}
