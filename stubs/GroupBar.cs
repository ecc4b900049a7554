// Stand-in for Syncfusion's GroupBar, GroupBarItem and GroupView (paid, served by no registry): the bar
// stacks its items' headers, shows the selected item's client under its header and tells the selection.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class GroupBarHeader : Button
    {
    }
}

namespace Syncfusion.Windows.Forms.Tools
{
    public class GroupBar : FlowLayoutPanel
    {
        private int selectedItem;

        public event EventHandler GroupBarItemSelected;

        public List<GroupBarItem> GroupBarItems { get; } = new List<GroupBarItem>();

        public int SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                this.selectedItem = value;
                this.Controls.Clear();
                foreach (GroupBarItem item in this.GroupBarItems)
                {
                    GroupBarHeader header = new GroupBarHeader { Text = item.Text, Width = this.Width - 6 };
                    header.Click += (sender, e) => this.SelectedItem = this.GroupBarItems.IndexOf(item);
                    item.Client.Visible = this.GroupBarItems.IndexOf(item) == value;
                    item.Client.Size = new System.Drawing.Size(header.Width, this.Height - (30 * this.GroupBarItems.Count));
                    this.Controls.AddRange(new Control[] { header, item.Client });
                }
                this.GroupBarItemSelected?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class GroupBarItem : Component
    {
        public string Text { get; set; }

        public Control Client { get; set; }
    }

    public class GroupView : FlowLayoutPanel
    {
    }
}
