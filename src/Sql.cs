/*
 * Wraps SQLite access for the forms. Open ties a connection's lifetime to a form, and Command
 * binds values by position as @0, @1 and so on. Table, Execute, Save and Load build on Command to
 * read or write rows. Fill and Bind move query results into a ListView or ComboBox, and they rely
 * on column order or on columns named Id and Name.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;

namespace TabbedMailer
{
    /// <summary>
    /// The SQL every form shares; values go in as parameters @0, @1, ...
    /// </summary>
    internal static class Sql
    {
        /// <summary>
        /// The connection is disposed when the owner form is, so callers keep using it for the
        /// form's whole life without disposing it.
        /// </summary>
        internal static SQLiteConnection Open(Form owner, string connectionString)
        {
            SQLiteConnection connection = new SQLiteConnection(connectionString);
            connection.Open();
            owner.Disposed += (sender, e) => connection.Dispose();
            return connection;
        }

        internal static SQLiteCommand Command(SQLiteConnection connection, string text, params object[] values)
        {
            SQLiteCommand command = new SQLiteCommand(text, connection);
            // The name comes from the position: values[0] is @0, values[1] is @1, so the SQL text
            // must use exactly those names.
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@" + i, values[i]);
            }
            return command;
        }

        internal static DataTable Table(SQLiteConnection connection, string text, params object[] values)
        {
            DataTable table = new DataTable();
            new SQLiteDataAdapter(Command(connection, text, values)).Fill(table);
            return table;
        }

        internal static long Execute(SQLiteConnection connection, string text, params object[] values)
        {
            Command(connection, text, values).ExecuteNonQuery();
            // LastInsertRowId belongs to the connection, not to this statement, so it only means
            // something after an INSERT.
            return connection.LastInsertRowId;
        }

        /// <summary>
        /// Inserts a row when id is null, else updates that row; returns the row's id.
        /// </summary>
        internal static string Save(SQLiteConnection connection, string table, string id, string columns, params object[] values)
        {
            // The names only set how many parameters there are and the SET list. For example,
            // "Name,Email" inserts with VALUES (@0, @1), or updates with SET Name = @0, Email = @1
            // WHERE Id = @2, where id is appended as the third value.
            string[] names = columns.Split(',');
            if (id == null)
            {
                // The new rowid comes back as a string, so callers get one id type from both
                // branches.
                return Execute(connection, "INSERT INTO " + table + " (" + columns + ") VALUES (" + string.Join(", ", names.Select((name, i) => "@" + i)) + ")", values).ToString();
            }
            Execute(connection, "UPDATE " + table + " SET " + string.Join(", ", names.Select((name, i) => name + " = @" + i)) + " WHERE Id = @" + names.Length, values.Concat(new[] { id }).ToArray());
            return id;
        }

        internal static void Load(SQLiteConnection connection, string sql, string id, params Control[] controls)
        {
            if (id == null)
            {
                return;
            }
            // The query must return the row's columns in the order of controls. An id with no row
            // throws on Rows[0].
            DataRow row = Table(connection, sql, id).Rows[0];
            for (int i = 0; i < controls.Length; i++)
            {
                if (controls[i] is CheckBox check)
                {
                    // Only a value whose text is "1" checks the box, and anything else, DBNull
                    // included, clears it.
                    check.Checked = row[i].ToString() == "1";
                }
                else if (controls[i] is ComboBox combo)
                {
                    // The raw value selects the item whose ValueMember matches it, as Bind sets up
                    // with Id.
                    combo.SelectedValue = row[i];
                }
                else
                {
                    controls[i].Text = row[i].ToString();
                }
            }
        }

        /// <summary>
        /// Lists the rows: the first value is the item's id, kept in its Tag; in a list with check boxes or
        /// images the second is the check state or image index; the rest are the columns.
        /// </summary>
        internal static void Fill(ListView list, DataTable table)
        {
            // When column 1 holds state, the visible text starts at column 2. For example, row (5,
            // 1, "News") gives item "News" with Tag "5", checked and with image index 1.
            int first = list.CheckBoxes || list.SmallImageList != null ? 2 : 1;
            list.Items.Clear();
            foreach (DataRow row in table.Rows)
            {
                ListViewItem item = new ListViewItem(row.ItemArray.Skip(first).Select(Convert.ToString).ToArray()) { Tag = row[0].ToString() };
                if (first == 2)
                {
                    // This is true only for a boxed long 1, the type SQLite integers arrive as; an
                    // int 1 would leave the item unchecked.
                    item.Checked = row[1].Equals(1L);
                    item.ImageIndex = Convert.ToInt32(row[1]);
                }
                list.Items.Add(item);
            }
        }

        internal static void Bind(ComboBox combo, DataTable table)
        {
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            // A fresh BindingContext gives this combo its own current position, so combos bound to
            // the same table don't follow each other's selection.
            combo.BindingContext = new BindingContext();
            combo.DisplayMember = "Name";
            combo.ValueMember = "Id";
            combo.DataSource = table;
        }
    }
}
