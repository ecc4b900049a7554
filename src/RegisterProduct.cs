/*
 * A dialog that takes a product key and checks it with ProductKeyCheck.IsValid. An empty key, or
 * one that fails the check, gets a message and leaves the dialog open. A key that passes is kept
 * in productKey, and the dialog returns OK.
 */
using System;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Windows;
using System.ComponentModel;
using Microsoft.Win32;

namespace TabbedMailer
{
    public class RegisterProduct : Form
    {
        private Form1 mainForm;
        /// <summary>
        /// Set only after a key passes the check.
        /// </summary>
        private string productKey;
        private IContainer components;
        private GroupBox groupBox1;
        private Button button1;
        private TextBox textBox1;
        private TextBox textBox2;
        private TextBox textBox3;
        private Label label1;
        private Label label2;
        private Label label3;
        private TextBox textBox4;
        private Label label4;
        private Button button2;
        private Label label5;
        private LinkLabel linkLabel1;

        public RegisterProduct(Form1 mainForm)
        {
            this.mainForm = mainForm;
            DialogLayout.Dialog(this, "Register TabbedMailer", new[] { this.button1 = DialogLayout.Button("Register", this.Register), this.button2 = DialogLayout.Button("Close", null) },
                "Product key", this.textBox1 = new TextBox());
        }

        private void Register(object sender, EventArgs e)
        {
            // The key is trimmed, so leading and trailing spaces do not count.
            string key = this.textBox1.Text.Trim();
            if (key == string.Empty)
            {
                MessageBox.Show(this, "Enter the product key.", this.Text);
            }
            else if (ProductKeyCheck.IsValid(key))
            {
                this.productKey = key;
                // Setting DialogResult on a modal form closes it; Form1 opens this dialog with
                // ShowDialog.
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(this, "The product key is not valid.", this.Text);
            }
        }
    }
}
