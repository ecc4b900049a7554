// Stand-in for Syncfusion's GroupBar, GroupBarItem and GroupView, a paid library that no registry here
// serves. Only the members TabbedMailer calls: the bar stacks its items' headers as a navigation bar, shows
// the selected item's client below its header and raises GroupBarItemSelected.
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
    public class GroupBar : Panel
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
                this.PerformLayout();
                this.GroupBarItemSelected?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            int top = 0;
            foreach (GroupBarItem item in this.GroupBarItems)
            {
                if (item.Header.Parent == null)
                {
                    item.Header.Click += (sender, args) => this.SelectedItem = this.GroupBarItems.IndexOf(item);
                    this.Controls.AddRange(new[] { item.Header, item.Client });
                }
                item.Header.Text = item.Text;
                item.Header.SetBounds(0, top, this.Width, 26);
                item.Client.Visible = this.GroupBarItems.IndexOf(item) == this.selectedItem;
                item.Client.SetBounds(0, top + 26, this.Width, this.Height - (26 * this.GroupBarItems.Count));
                top += item.Client.Visible ? item.Client.Height + 26 : 26;
            }
        }
    }

    public class GroupBarItem : Component
    {
        internal readonly GroupBarHeader Header = new GroupBarHeader();

        public string Text { get; set; }

        public Control Client { get; set; }
    }

    /// <summary>The client area an item shows; here it stacks the controls put on it.</summary>
    public class GroupView : FlowLayoutPanel
    {
        public GroupView()
        {
            this.FlowDirection = FlowDirection.TopDown;
        }
    }
}
