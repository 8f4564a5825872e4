/*
 * Runs MySQL work for the windows over connections from DbConnection: one plain statement, a check
 * that a value exists in a table, and loading a stored procedure's list into a combo box. Each
 * method opens its own connection and disposes it before returning. Failures while opening or
 * running are logged with DebugHelper and become false, or, for the combo, an unfilled combo.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using System.Windows.Forms;
using id.go.torlator.fenlerio.bbm.Helper.Interfaces;
using MySql.Data.MySqlClient;

namespace id.go.torlator.fenlerio.bbm.Helper
{
    class DatabaseHelper : DbConnection
    {
        /// <summary>
        /// Runs one SQL statement. Errors are logged and give false.
        /// </summary>
        public bool ExecuteSqlString(string query)
        {
            // The using blocks close the connection on every path, including the returns inside
            // try.
            using (var conn = GetDbConnection())
            using (var cmd = new MySqlCommand(query, conn) { CommandType = CommandType.Text })
            {
                try
                {
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    return true;
                }
                catch (Exception e)
                {
                    DebugHelper.ErrorLog("DATABASE", "EXECUTE", nameof(DatabaseHelper), nameof(ExecuteSqlString), e);
                    return false;
                }
            }
        }

        /// <summary>
        /// True when table has a row whose column equals value exactly. Errors are logged and
        /// give false.
        /// </summary>
        public bool CheckDataExist(string field, string table, string column, string value)
        {
            // field, table and column go into the SQL text as given and only value is bound; for
            // example ("id", "users", "email", "x") gives SELECT id FROM users WHERE email =
            // @p_value LIMIT 1.
            using (var conn = GetDbConnection())
            using (var cmd = new MySqlCommand($"SELECT {field} FROM {table} WHERE {column} = @p_value LIMIT 1", conn) { CommandType = CommandType.Text })
            {
                try
                {
                    conn.Open();
                    cmd.Parameters.AddWithValue("@p_value", value);
                    // ExecuteScalar gives null only when no row matches; a matching row whose
                    // field is SQL NULL gives DBNull, which is not null, so it still counts as
                    // existing.
                    return cmd.ExecuteScalar() != null;
                }
                catch (Exception e)
                {
                    DebugHelper.ErrorLog("DATABASE", "CEK", nameof(DatabaseHelper), nameof(CheckDataExist), e);
                    return false;
                }
            }
        }

        /// <summary>
        /// Fills the combo with the list jenis of sp_list_combo, for id and filter: the first
        /// column is the value, the second the text, and no item is picked.
        /// </summary>
        public async Task FillCombo(ComboBox combo, string jenis, string id, string filter, Form form)
        {
            // With false, the form gets the wait cursor but stays enabled; disposing restores the
            // cursor after the await, also when the query fails.
            using (new WaitCursor(form, false))
            {
                var dt = new DataTable();
                using (var conn = GetDbConnection())
                using (var cmd = new MySqlCommand("sp_list_combo", conn) { CommandType = CommandType.StoredProcedure })
                {
                    try
                    {
                        conn.Open();

                        cmd.Parameters.AddWithValue("@p_jenis", jenis);
                        cmd.Parameters.AddWithValue("@p_id", id);
                        cmd.Parameters.AddWithValue("@p_filter", filter);

                        // Awaited on the UI thread, the code after it resumes there, so the combo
                        // is changed on the thread that owns it.
                        using (var dr = await cmd.ExecuteReaderAsync())
                        {
                            dt.Load(dr);
                            // sp_list_combo must return at least two columns: with one, Columns[1]
                            // throws and the error is logged.
                            combo.ValueMember = dt.Columns[0].ColumnName;
                            combo.DisplayMember = dt.Columns[1].ColumnName;
                            combo.DataSource = dt;
                            // Binding a DataSource selects its first item, so -1 clears that and
                            // the combo starts with nothing picked.
                            combo.SelectedIndex = -1;
                        }
                    }
                    catch (Exception e)
                    {
                        // Passes true so the log has the full stack trace; the task completes
                        // normally either way.
                        DebugHelper.ErrorLog("COMBO", "LIST", nameof(DatabaseHelper), nameof(FillCombo), e, true);
                    }
                }
            }
        }
    }
}
