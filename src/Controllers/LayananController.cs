/*
 * Backs four master-data screens: service types (mslayanan), result documents (msdokumen rows with
 * jenis_dok '2'), vessel types (mskapal) and fishing gear (msalat). Each screen has a load, an add
 * and a delete method built on the same pattern. A load reads rows into a DataTable, puts it into
 * the shared BindData source, binds it to a Syncfusion grouping grid, hides key and flag columns,
 * and records in IsDataExist whether any row came back. An add first checks for a duplicate name
 * through DatabaseHelper, then runs a parameterized INSERT (or UPDATE for service-type edits). A
 * delete asks for confirmation and runs a DELETE by id through DatabaseHelper. BindData and
 * IsDataExist are shared by all four load methods, so they reflect whichever screen loaded last.
 */
using id.go.torlator.fenlerio.bbm.Helper;
using id.go.torlator.fenlerio.bbm.Helper.Interfaces;
using MySql.Data.MySqlClient;
using Syncfusion.Windows.Forms.Grid.Grouping;
using System;
using System.Data;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace id.go.torlator.fenlerio.bbm.Controllers
{
    /// <summary>
    /// Connections come from the DbConnection base through GetDbConnection, and a new one is
    /// created and disposed in every load and save call. The two helper fields are created once per
    /// controller and reused by every method.
    /// </summary>
    class LayananController : DbConnection
    {
        /// <summary>
        /// One binding source serves all four load methods. Any grid already bound to it shows the
        /// new table when a later load assigns its DataSource.
        /// </summary>
        public BindingSource BindData = new BindingSource();
        /// <summary>
        /// Set by the most recent load: true when its query returned at least one row, false when
        /// it returned none. A load that throws leaves it unchanged, because the catch blocks never
        /// touch it.
        /// </summary>
        public bool IsDataExist;
        /// <summary>
        /// Used for the name-existence checks and the DELETE statements, while inserts and updates
        /// build their own MySqlCommand.
        /// </summary>
        private readonly DatabaseHelper _dbHelper = new DatabaseHelper();
        /// <summary>
        /// Source of the warning, error and yes/no confirmation boxes shown by the save and delete
        /// methods.
        /// </summary>
        private readonly NotifHelper _notifHelper = new NotifHelper();

        /// <summary>
        /// Loads service types through the stored procedure sp_list_mslayanan. Because it is async
        /// void, callers cannot await it, so IsDataExist and the grid are current only after the
        /// read completes. Exceptions raised inside the try are logged and swallowed.
        /// </summary>
        public async void GetDataLayanan(GridGroupingControl dataGrid, Form form)
        {
            // The cursor object lives until the end of this block, so it spans the awaited read
            // and all grid setup.
            using (var cursor = new WaitCursor(form))
            {
                DataTable dt = new DataTable();
                using (var conn = GetDbConnection())
                using (MySqlCommand cmd = new MySqlCommand("sp_list_mslayanan", conn) { CommandType = CommandType.StoredProcedure })
                {
                    try
                    {
                        // The connection opens synchronously; only the reader call is awaited.
                        conn.Open();
                        using (var reader = await cmd.ExecuteReaderAsync())
                        {
                            dt.Load(reader);
                            // BindData receives the table even when it is empty, but the grid is
                            // bound to it only when rows exist.
                            BindData.DataSource = dt;

                            if (dt.Rows.Count > 0)
                            {
                                dataGrid.DataSource = BindData;
                                dataGrid.GridGroupDropArea.DragColumnHeaderText = $"Data Jenis Layanan [ Total: {dt.Rows.Count} ]. Tarik judul kolom ke area ini untuk grup.";

                                // These columns stay in the DataTable behind BindData and are only
                                // removed from the grid's visible set.
                                dataGrid.TableDescriptor.VisibleColumns.Remove("syarat");
                                dataGrid.TableDescriptor.VisibleColumns.Remove("layanan_id");
                                dataGrid.TableDescriptor.VisibleColumns.Remove("flg");

                                // Only user group "0" sees the audit columns and can drag headers
                                // into the group area. Every other group loses both. For example,
                                // UserGrup "2" gets a grid without the four Add/Update columns and
                                // with no drop area.
                                if (Globals.UserGrup != "0")
                                {
                                    dataGrid.ShowGroupDropArea = false;
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("Tanggal (Add)");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("Pegawai (Add)");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("Tanggal (Update)");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("Pegawai (Update)");
                                }
                                else
                                {
                                    dataGrid.ShowGroupDropArea = true;
                                }

                                // Called after the columns are hidden, once the visible set is
                                // final.
                                DataGridHelper.FormatTable(dataGrid);

                                IsDataExist = true;
                            }
                            else
                            {
                                IsDataExist = false;
                            }

                            // An empty result hides the grid instead of showing an empty table. A
                            // non-empty result makes it visible again after an earlier empty load.
                            dataGrid.Visible = dt.Rows.Count > 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are only logged: no message box appears, and the grid keeps
                        // whatever it showed before.
                        DebugHelper.ErrorLog("LAYANAN", "LIST", "LayananController", "GetDataLayanan", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a new service type, or updates the row with idLayanan when isEdit is true;
        /// idLayanan is ignored for inserts. New rows always start with flg 'N'. If the command
        /// fails, the error is logged, an error box is shown, and the method returns false. A new
        /// entry whose name already exists is refused with a warning before any connection is
        /// opened; edits run no name check.
        /// </summary>
        public async Task<bool> SimpanLayanan(bool isEdit, string namaLayanan, string syarat, int idLayanan, Form form)
        {
            if (!isEdit && await CekDataLayanan(namaLayanan))
            {
                _notifHelper.MsgBoxWarning("Nama layanan sudah ada.");
                return false;
            }

            using (var cursor = new WaitCursor(form))
            {
                // Both statements use @p_nama and @p_syarat. Only the UPDATE refers to
                // @p_layanan_id, which is why that parameter is added conditionally below.
                string query = isEdit
                    ? "UPDATE mslayanan SET nama_layanan = @p_nama, syarat = @p_syarat WHERE layanan_id = @p_layanan_id"
                    : "INSERT INTO mslayanan (nama_layanan, syarat, flg) VALUES (@p_nama, @p_syarat, 'N')";

                using (var conn = GetDbConnection())
                using (MySqlCommand cmd = new MySqlCommand(query, conn) { CommandType = CommandType.Text })
                {
                    try
                    {
                        // The form stays disabled while the command runs, and the finally block
                        // re-enables it whether the command succeeds or throws.
                        form.Enabled = false;
                        conn.Open();

                        if (isEdit)
                        {
                            cmd.Parameters.AddWithValue("@p_layanan_id", idLayanan);
                        }

                        cmd.Parameters.AddWithValue("@p_nama", namaLayanan);
                        cmd.Parameters.AddWithValue("@p_syarat", syarat);

                        // The affected-row count is discarded, so an UPDATE whose layanan_id
                        // matches no row still logs success and returns true.
                        await cmd.ExecuteNonQueryAsync();

                        // The log text marks the entry as [EDIT] or [TAMBAH] according to isEdit
                        // and records only the name, not the id.
                        DebugHelper.EventLog("LAYANAN", "SIMPAN", "SUCESSS", isEdit ? "[EDIT] Nama: '" + namaLayanan + "'" : "[TAMBAH] Nama: '" + namaLayanan + "'");

                        return true;
                    }
                    catch (Exception ex)
                    {
                        // This failure path both logs and shows an error box, then returns false;
                        // finally still re-enables the form.
                        DebugHelper.ErrorLog("LAYANAN", "SIMPAN", "LayananController", "SimpanLayanan", ex);
                        _notifHelper.MsgBoxError("Gagal simpan data layanan.");
                        return false;

                    }
                    finally
                    {
                        form.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Not async: every step runs synchronously on the caller's thread, and the result is
        /// wrapped in an already completed Task. The form is disabled before the confirmation box
        /// appears and re-enabled by finally on every path, including a No answer.
        /// </summary>
        public Task<bool> HapusLayanan(int idLayanan, string namaLayanan, Form form)
        {
            try
            {
                form.Enabled = false;

                DialogResult dialogResult = this._notifHelper.MsgBoxQuestion("Hapus data layanan '" + namaLayanan + "'?");
                // Only an explicit No cancels. Any other DialogResult from the box goes on to the
                // delete.
                if (dialogResult == DialogResult.No)
                {
                    return Task.FromResult(false);
                }

                // idLayanan is an int, so the interpolated text is always an integer literal. For
                // example, 7 yields DELETE FROM mslayanan WHERE layanan_id = 7.
                string query = $@"DELETE FROM mslayanan WHERE layanan_id = {idLayanan}";
                // A false return is turned into an exception so it reaches the same catch as
                // thrown errors. There it is logged and reported as false, with no error box,
                // unlike the save methods.
                if (!_dbHelper.ExecuteSqlString(query))
                {
                    throw new Exception("ExecuteSqlString(query) ERROR");
                }

                // Logged only after ExecuteSqlString reports success, with both the id and the
                // name of the removed row.
                DebugHelper.EventLog("LAYANAN", "HAPUS", "SUCESSS", $"[HAPUS] ID: #{idLayanan}, Nama: '{namaLayanan}'");

                return Task.FromResult(true);

            }
            catch (Exception ex)
            {
                DebugHelper.ErrorLog("LAYANAN", "HAPUS", "LayananController", "HapusLayanan", ex);
                return Task.FromResult(false);
            }
            finally
            {
                form.Enabled = true;
            }
        }

        /// <summary>
        /// Wraps a synchronous CheckDataExist call in a completed Task, so the await in
        /// SimpanLayanan never yields. It checks nama_layanan in mslayanan, the column the INSERT
        /// writes.
        /// </summary>
        private Task<bool> CekDataLayanan(string namaLayanan)
        {
            return Task.FromResult(_dbHelper.CheckDataExist("nama_layanan", "mslayanan", "nama_layanan", namaLayanan));
        }

        // Hasil Dokumen
        public async void GetDataHasilDokumen(GridGroupingControl dataGrid, Form form)
        {
            // Same load pattern as the service-type list but with an inline query, and with no
            // user-group rules or audit columns.
            using (var cursor = new WaitCursor(form))
            {
                DataTable dt = new DataTable();
                // Lists only rows with jenis_dok '2' and a flag other than 'D', sorted by name,
                // showing '-' where ket is NULL. SimpanHasilDokumen inserts with jenis_dok '2' and
                // flag 'N', so new entries appear here.
                using (var conn = GetDbConnection())
                using (MySqlCommand cmd = new MySqlCommand("SELECT nama_dok as 'Hasil Dokumen', IFNULL(ket, '-') as 'Keterangan', flg, dok_id FROM msdokumen WHERE jenis_dok = '2' AND flg <> 'D' ORDER BY nama_dok", conn) { CommandType = CommandType.Text })
                {
                    try
                    {
                        conn.Open();
                        using (var reader = await cmd.ExecuteReaderAsync())
                        {
                            dt.Load(reader);
                            BindData.DataSource = dt;

                            if (dt.Rows.Count > 0)
                            {
                                dataGrid.DataSource = BindData;
                                dataGrid.GridGroupDropArea.DragColumnHeaderText = $"Data Hasil Dokumen [ Total: {dt.Rows.Count} ]. Tarik judul kolom ke area ini untuk grup.";

                                // Only the id and flag columns are hidden; both aliased columns
                                // stay visible.
                                dataGrid.TableDescriptor.VisibleColumns.Remove("dok_id");
                                dataGrid.TableDescriptor.VisibleColumns.Remove("flg");

                                DataGridHelper.FormatTable(dataGrid);

                                IsDataExist = true;
                            }
                            else
                            {
                                IsDataExist = false;
                            }

                            // Same visibility rule as the service-type list: no rows means a
                            // hidden grid.
                            dataGrid.Visible = dt.Rows.Count > 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logged under the "HASIL DOKUMEN" tag; as in the other loads, nothing is
                        // shown to the user.
                        DebugHelper.ErrorLog("HASIL DOKUMEN", "LIST", "LayananController", "GetDataHasilDokumen", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Insert-only counterpart of SimpanLayanan for result documents. The name check runs
        /// before the cursor is shown and before any connection opens, and a duplicate returns
        /// false after a warning.
        /// </summary>
        public async Task<bool> SimpanHasilDokumen(string namaHasil, string ket, Form form)
        {
            bool isDataExist = await CekDataHasilDokumen(namaHasil);
            if (isDataExist)
            {
                _notifHelper.MsgBoxWarning("Nama hasil dokumen sudah ada.");
                return false;
            }

            using (var cursor = new WaitCursor(form))
            {
                using (var conn = GetDbConnection())
                using (MySqlCommand cmd = new MySqlCommand("INSERT INTO msdokumen (jenis_dok, nama_dok, ket, flg) VALUES ('2', @p_nama, @p_ket, 'N')", conn) { CommandType = CommandType.Text })
                {
                    try
                    {
                        // Disabled inside the try so that the finally block below always restores
                        // it.
                        form.Enabled = false;
                        conn.Open();

                        cmd.Parameters.AddWithValue("@p_nama", namaHasil);
                        cmd.Parameters.AddWithValue("@p_ket", ket);

                        // As in SimpanLayanan, the affected-row count is not checked; reaching the
                        // next line counts as success.
                        await cmd.ExecuteNonQueryAsync();

                        DebugHelper.EventLog("HASIL DOKUMEN", "SIMPAN", "SUCESSS", "[TAMBAH] Nama: '" + namaHasil + "'");

                        return true;
                    }
                    catch (Exception ex)
                    {
                        DebugHelper.ErrorLog("HASIL DOKUMEN", "SIMPAN", "LayananController", "SimpanHasilDokumen", ex);
                        _notifHelper.MsgBoxError("Gagal simpan data hasil dokumen.");
                        return false;
                    }
                    finally
                    {
                        form.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the msdokumen row by dok_id outright. The list query filters out flag 'D', but
        /// this path removes the row instead of setting that flag.
        /// </summary>
        public Task<bool> HapusHasilDokumen(int idHasil, string namaHasil, Form form)
        {
            try
            {
                form.Enabled = false;

                // The prompt names the entry, but the delete itself uses only idHasil.
                DialogResult dialogResult = this._notifHelper.MsgBoxQuestion("Hapus data hasil dokumen '" + namaHasil + "'?");
                if (dialogResult == DialogResult.No)
                {
                    return Task.FromResult(false);
                }

                string query = $@"DELETE FROM msdokumen WHERE dok_id = {idHasil}";
                if (!_dbHelper.ExecuteSqlString(query))
                {
                    // Routes a false result from ExecuteSqlString into the catch, which returns
                    // false without a message box.
                    throw new Exception("ExecuteSqlString(query) ERROR");
                }

                DebugHelper.EventLog("HASIL DOKUMEN", "HAPUS", "SUCESSS", $"ID: #{idHasil}, Nama: '{namaHasil}'");

                return Task.FromResult(true);

            }
            catch (Exception ex)
            {
                DebugHelper.ErrorLog("HASIL DOKUMEN", "HAPUS", "LayananController", "HapusHasilDokumen", ex);
                return Task.FromResult(false);
            }
            finally
            {
                form.Enabled = true;
            }
        }

        /// <summary>
        /// Looks up the name in msdokumen.nama_dok, where SimpanHasilDokumen writes it. The result
        /// is wrapped in an already completed Task.
        /// </summary>
        private Task<bool> CekDataHasilDokumen(string namaHasil)
        {
            return Task.FromResult(_dbHelper.CheckDataExist("nama_dok", "msdokumen", "nama_dok", namaHasil));
        }

        // Jenis Kapal
        public async void GetDataJenisKapal(GridGroupingControl dataGrid, Form form)
        {
            using (var cursor = new WaitCursor(form))
            {
                DataTable dt = new DataTable();
                // Vessel types flagged 'D' are excluded and the rest sorted by nama. The visible
                // header comes from the alias 'Jenis Kapal'.
                using (var conn = GetDbConnection())
                using (MySqlCommand cmd = new MySqlCommand("SELECT nama as 'Jenis Kapal', flg, kapal_id FROM mskapal WHERE flg <> 'D' ORDER BY nama", conn) { CommandType = CommandType.Text })
                {
                    try
                    {
                        conn.Open();
                        using (var reader = await cmd.ExecuteReaderAsync())
                        {
                            dt.Load(reader);
                            BindData.DataSource = dt;

                            if (dt.Rows.Count > 0)
                            {
                                dataGrid.DataSource = BindData;
                                dataGrid.GridGroupDropArea.DragColumnHeaderText = $"Data Jenis Kapal [ Total: {dt.Rows.Count} ]. Tarik judul kolom ke area ini untuk grup.";

                                // kapal_id and flg remain in the bound table; only their grid
                                // columns are hidden.
                                dataGrid.TableDescriptor.VisibleColumns.Remove("kapal_id");
                                dataGrid.TableDescriptor.VisibleColumns.Remove("flg");

                                DataGridHelper.FormatTable(dataGrid);

                                IsDataExist = true;
                            }
                            else
                            {
                                IsDataExist = false;
                            }

                            dataGrid.Visible = dt.Rows.Count > 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugHelper.ErrorLog("JENIS KAPAL", "LIST", "LayananController", "GetDataJenisKapal", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as SimpanHasilDokumen with a single name parameter; new rows always get flag
        /// 'N'.
        /// </summary>
        public async Task<bool> SimpanJenisKapal(string namaJenis, Form form)
        {
            bool isDataExist = await CekDataJenisKapal(namaJenis);
            if (isDataExist)
            {
                _notifHelper.MsgBoxWarning("Nama jenis kapal sudah ada.");
                return false;
            }

            using (var cursor = new WaitCursor(form))
            {
                using (var conn = GetDbConnection())
                using (MySqlCommand cmd = new MySqlCommand("INSERT INTO mskapal (nama, flg) VALUES (@p_nama, 'N')", conn) { CommandType = CommandType.Text })
                {
                    try
                    {
                        // Disabled after the duplicate check, so the warning box for an existing
                        // name appears while the form is still enabled.
                        form.Enabled = false;
                        conn.Open();

                        cmd.Parameters.AddWithValue("@p_nama", namaJenis);

                        await cmd.ExecuteNonQueryAsync();

                        DebugHelper.EventLog("JENIS KAPAL", "SIMPAN", "SUCESSS", "[TAMBAH] Nama: '" + namaJenis + "'");

                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Logs, shows an error box, and returns false; the connection and command
                        // are disposed by their using blocks.
                        DebugHelper.ErrorLog("JENIS KAPAL", "SIMPAN", "LayananController", "SimpanJenisKapal", ex);
                        _notifHelper.MsgBoxError("Gagal simpan data jenis kapal.");
                        return false;
                    }
                    finally
                    {
                        form.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors HapusLayanan for mskapal, keyed by kapal_id. The row is removed outright, not
        /// flagged.
        /// </summary>
        public Task<bool> HapusJenisKapal(int idJenis, string namaJenis, Form form)
        {
            try
            {
                form.Enabled = false;

                DialogResult dialogResult = this._notifHelper.MsgBoxQuestion("Hapus data jenis kapal '" + namaJenis + "'?");
                if (dialogResult == DialogResult.No)
                {
                    return Task.FromResult(false);
                }

                // idJenis is an int, so the interpolated value is always an integer literal.
                string query = $@"DELETE FROM mskapal WHERE kapal_id = {idJenis}";
                if (!_dbHelper.ExecuteSqlString(query))
                {
                    throw new Exception("ExecuteSqlString(query) ERROR");
                }

                DebugHelper.EventLog("JENIS KAPAL", "HAPUS", "SUCESSS", $"ID: #{idJenis}, Nama: '{namaJenis}'");

                return Task.FromResult(true);

            }
            catch (Exception ex)
            {
                DebugHelper.ErrorLog("JENIS KAPAL", "HAPUS", "LayananController", "HapusJenisKapal", ex);
                return Task.FromResult(false);
            }
            finally
            {
                form.Enabled = true;
            }
        }

        /// <summary>
        /// Checks column nama of mskapal, the column SimpanJenisKapal inserts into, and returns a
        /// completed Task.
        /// </summary>
        private Task<bool> CekDataJenisKapal(string namaJenis)
        {
            return Task.FromResult(_dbHelper.CheckDataExist("nama", "mskapal", "nama", namaJenis));
        }

        // Jenis Tangkap
        public async void GetDataJenisTangkap(GridGroupingControl dataGrid, Form form)
        {
            // Same load pattern for fishing gear from msalat, keyed by alat_id.
            using (var cursor = new WaitCursor(form))
            {
                DataTable dt = new DataTable();
                // Excludes rows flagged 'D' and sorts by nama. The visible header comes from the
                // alias 'Alat Tangkap'.
                using (var conn = GetDbConnection())
                using (MySqlCommand cmd = new MySqlCommand("SELECT nama as 'Alat Tangkap', flg, alat_id FROM msalat WHERE flg <> 'D' ORDER BY nama", conn) { CommandType = CommandType.Text })
                {
                    try
                    {
                        conn.Open();
                        using (var reader = await cmd.ExecuteReaderAsync())
                        {
                            dt.Load(reader);
                            BindData.DataSource = dt;

                            if (dt.Rows.Count > 0)
                            {
                                dataGrid.DataSource = BindData;
                                // The header text counts every loaded row, e.g. 12 rows give
                                // "Total: 12".
                                dataGrid.GridGroupDropArea.DragColumnHeaderText = $"Data Jenis Alat Tangkap [ Total: {dt.Rows.Count} ]. Tarik judul kolom ke area ini untuk grup.";

                                dataGrid.TableDescriptor.VisibleColumns.Remove("alat_id");
                                dataGrid.TableDescriptor.VisibleColumns.Remove("flg");

                                DataGridHelper.FormatTable(dataGrid);

                                IsDataExist = true;
                            }
                            else
                            {
                                IsDataExist = false;
                            }

                            dataGrid.Visible = dt.Rows.Count > 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logged under "ALAT TANGKAP", the same tag the save and delete methods
                        // for msalat use.
                        DebugHelper.ErrorLog("ALAT TANGKAP", "LIST", "LayananController", "GetDataJenisTangkap", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as SimpanJenisKapal but against msalat. A duplicate name stops with a warning
        /// before the form is disabled.
        /// </summary>
        public async Task<bool> SimpanJenisTangkap(string namaJenis, Form form)
        {
            bool isDataExist = await CekDataJenisTangkap(namaJenis);
            if (isDataExist)
            {
                _notifHelper.MsgBoxWarning("Nama jenis alat tangkap sudah ada.");
                return false;
            }

            using (var cursor = new WaitCursor(form))
            {
                using (var conn = GetDbConnection())
                using (MySqlCommand cmd = new MySqlCommand("INSERT INTO msalat (nama, flg) VALUES (@p_nama, 'N')", conn) { CommandType = CommandType.Text })
                {
                    try
                    {
                        form.Enabled = false;
                        conn.Open();

                        cmd.Parameters.AddWithValue("@p_nama", namaJenis);

                        // The affected-row count is discarded; success means only that no
                        // exception was thrown.
                        await cmd.ExecuteNonQueryAsync();

                        DebugHelper.EventLog("ALAT TANGKAP", "SIMPAN", "SUCESSS", "[TAMBAH] Nama: '" + namaJenis + "'");

                        return true;
                    }
                    catch (Exception ex)
                    {
                        DebugHelper.ErrorLog("ALAT TANGKAP", "SIMPAN", "LayananController", "SimpanJenisTangkap", ex);
                        _notifHelper.MsgBoxError("Gagal simpan data alat tangkap.");
                        return false;
                    }
                    finally
                    {
                        form.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors HapusJenisKapal for msalat, keyed by alat_id. A No answer returns false without
        /// logging anything.
        /// </summary>
        public Task<bool> HapusJenisTangkap(int idJenis, string namaJenis, Form form)
        {
            try
            {
                form.Enabled = false;

                DialogResult dialogResult = this._notifHelper.MsgBoxQuestion("Hapus data jenis alat tangkap '" + namaJenis + "'?");
                if (dialogResult == DialogResult.No)
                {
                    return Task.FromResult(false);
                }

                // For example, idJenis 3 yields DELETE FROM msalat WHERE alat_id = 3.
                string query = $@"DELETE FROM msalat WHERE alat_id = {idJenis}";
                if (!_dbHelper.ExecuteSqlString(query))
                {
                    throw new Exception("ExecuteSqlString(query) ERROR");
                }

                DebugHelper.EventLog("ALAT TANGKAP", "HAPUS", "SUCESSS", $"ID: #{idJenis}, Nama: '{namaJenis}'");

                return Task.FromResult(true);

            }
            catch (Exception ex)
            {
                DebugHelper.ErrorLog("ALAT TANGKAP", "HAPUS", "LayananController", "HapusJenisTangkap", ex);
                return Task.FromResult(false);
            }
            finally
            {
                form.Enabled = true;
            }
        }

        /// <summary>
        /// Checks column nama of msalat, the column SimpanJenisTangkap writes, and wraps the
        /// synchronous result in a completed Task.
        /// </summary>
        private Task<bool> CekDataJenisTangkap(string namaJenis)
        {
            return Task.FromResult(_dbHelper.CheckDataExist("nama", "msalat", "nama", namaJenis));
        }
    }
}
