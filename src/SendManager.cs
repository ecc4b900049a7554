/*
 * A form with only a components field and no behaviour of its own.
 */
using System.Windows.Forms;
using System.Data.SQLite;
using System.Windows;
using System.ComponentModel;

namespace TabbedMailer
{
    public class SendManager : Form
    {
        private IContainer components;
    }
}
