/*
 * Backs the submission screens of a WinForms client. It fills ListViews and Syncfusion grouping
 * grids from MySQL stored procedures. It downloads identity photos, attachments and result files
 * through REST helpers into a temp folder. It sends accept, reject, result-upload, delete and
 * finish actions to the REST layer, while re-processing goes straight to a stored procedure. Each
 * list method opens its own connection from the inherited GetDbConnection, and after a successful
 * read it writes its outcome into the shared IsDataExist or IsFilesExist flag and the shared
 * BindData source, so the last call decides what callers read. Downloads resolve the target path
 * with GetPathInFolder before any network call, then either open the file or copy it through a
 * save dialog.
 */
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Syncfusion.Windows.Forms.Grid.Grouping;
using id.go.torlator.fenlerio.bbm.Helper;
using id.go.torlator.fenlerio.bbm.Helper.Interfaces;
using id.go.torlator.fenlerio.bbm.RestApi;

namespace id.go.torlator.fenlerio.bbm.Controllers
{
    /// <summary>
    /// Gets GetDbConnection from DbConnection. One instance keeps its flags and binding source
    /// across calls, so a form that uses the same controller for several lists sees only the state
    /// of the most recent one.
    /// </summary>
    class PengajuanController : DbConnection
    {
        //-----------------------------------------------------------
        // DECLARATIONS
        //-----------------------------------------------------------
        #region Declarations

        public bool IsDataExist = false;
        /// <summary>
        /// Written by both GetIdentitas and GetLampiranPengajuan from whether the reader returned
        /// rows, so it reflects whichever ran last. If a query throws before the flag is set, the
        /// flag keeps its earlier value.
        /// </summary>
        public bool IsFilesExist = false;

        /// <summary>
        /// Reused by all five grid loaders, each of which assigns its new DataTable here even when
        /// the table is empty. A grid still bound to this source therefore switches to the newest
        /// result. IsDataExist above follows the same last-call rule and is true only when that
        /// table had rows.
        /// </summary>
        public BindingSource BindData = new BindingSource();

        private readonly DatabaseHelper _dbHelper = new DatabaseHelper();
        /// <summary>
        /// Shows the yes/no confirmations that gate the actions and the warning boxes that report
        /// failed downloads and REST calls.
        /// </summary>
        private readonly NotifHelper _notifHelper = new NotifHelper();
        /// <summary>
        /// Used only for the identity download; attachments, results and the accept, reject and
        /// finish actions go through _pengajuanRest.
        /// </summary>
        private readonly InfoRest _infoRest = new InfoRest();
        private readonly PengajuanRest _pengajuanRest = new PengajuanRest();

        #endregion

        //-----------------------------------------------------------
        // PROPERTIES
        //-----------------------------------------------------------
        #region Properties

        public string WorkFolder { private get; set; }

        #endregion

        //-----------------------------------------------------------
        // EVENT METHODS
        //-----------------------------------------------------------
        #region Event Methods

        public void GetIdentitas(int idPemohon, ListView listView, Form form)
        {
            // The wait cursor is created before the connection and disposed only after the catch
            // has run, so it covers the open, the read and the list fill.
            using (new WaitCursor(form, false))
            {
                using (var conn = GetDbConnection())
                {
                    // The parameter is added after the connection opens but before ExecuteReader,
                    // which is the only point where it has to be present.
                    using (var cmd = new MySqlCommand("sp_list_identitas", conn)
                    {
                        CommandType = CommandType.StoredProcedure
                    })
                    {
                        try
                        {
                            conn.Open();

                            cmd.Parameters.AddWithValue("@p_user_id", idPemohon);

                            using (var dr = cmd.ExecuteReader())
                            {
                                // The list is reset only when rows come back. With an empty result
                                // the old items are not cleared, but the list is hidden a few
                                // lines below.
                                if (dr.HasRows)
                                {
                                    listView.View = View.LargeIcon;
                                    listView.LargeImageList = new ImageHelper().ListViewIcon();
                                    listView.Items.Clear();
                                    listView.Refresh();

                                    while (dr.Read())
                                    {
                                        // Column 0 becomes the caption and column 2 goes into Tag;
                                        // column 1 is read by nothing here. A NULL in either
                                        // column makes GetString throw, which lands in the catch
                                        // with the list only partly filled.
                                        var item = new ListViewItem
                                        {
                                            Text = dr.GetString(0),
                                            Tag = dr.GetString(2)
                                        };

                                        // Matching is case-insensitive through ToLower, so "PDF"
                                        // and "pdf" both pick index 0. Any other extension, for
                                        // example "txt", matches no case and leaves ImageIndex at
                                        // its default of -1, so that item shows no icon. The
                                        // indexes must line up with the image order returned by
                                        // ImageHelper.ListViewIcon.
                                        switch (dr.GetString(3).ToLower())
                                        {
                                            case "pdf":
                                                item.ImageIndex = 0;
                                                break;
                                            case "xls":
                                            case "xlsx":
                                                item.ImageIndex = 1;
                                                break;
                                            case "doc":
                                            case "docx":
                                                item.ImageIndex = 2;
                                                break;
                                            case "png":
                                            case "jpg":
                                            case "jpeg":
                                            case "bmp":
                                                item.ImageIndex = 3;
                                                break;
                                        }

                                        listView.Items.Add(item);
                                    }
                                }

                                // HasRows still reports whether the result set had rows after the
                                // loop has consumed them, so the flag and the visibility agree
                                // with the branch taken above.
                                IsFilesExist = dr.HasRows;
                                listView.Visible = IsFilesExist;
                            }
                        }
                        catch (Exception e)
                        {
                            // Errors are logged and swallowed here. The caller gets no signal
                            // apart from IsFilesExist and listView.Visible keeping whatever values
                            // they had before.
                            DebugHelper.ErrorLog("IDENTITAS", "DATA", nameof(PengajuanController), nameof(GetIdentitas), e, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Being async void, this cannot be awaited. The caller returns at the first await, and
        /// every outcome, including exceptions, is reported inside the method through warning boxes
        /// or the error log. The wait cursor stays until the whole method, including the download,
        /// has finished.
        /// </summary>
        public async void DownloadIdentitas(string tempFolder, int idPemohon, string fileName, Form form, bool openFile = true)
        {
            using (new WaitCursor(form, false))
            {
                try
                {
                    // Creates the temp folder on demand, so the first download works even when the
                    // folder has never existed.
                    if (!Directory.Exists(tempFolder))
                    {
                        Directory.CreateDirectory(tempFolder);
                    }

                    // The path is resolved before the network call. A file name that resolves
                    // outside tempFolder makes GetPathInFolder throw into the catch, so nothing is
                    // downloaded and nothing is written.
                    var destFn = GetPathInFolder(tempFolder, fileName);
                    var bytes = await _infoRest.DownloadIdentitas(idPemohon, fileName);

                    // A null result from the REST helper means the download failed. The user sees
                    // a warning and no file is written.
                    if (bytes == null)
                    {
                        _notifHelper.MsgBoxWarning($@"Gagal download foto identitas.");
                        return;
                    }

                    // The bytes are written to the temp path first. Both the open and the save
                    // branches below work from that copy, so a failed write stops both.
                    var success = new FileHelper().BytesToFile(bytes, destFn);
                    if (!success)
                    {
                        _notifHelper.MsgBoxWarning($@"Gagal buka foto identitas.");
                        return;
                    }

                    // In open mode the temp file is handed to Process.Start and the method ends
                    // there, so no save dialog is shown.
                    if (openFile)
                    {
                        System.Diagnostics.Process.Start(destFn);
                        return;
                    }

                    // The filter is built from the temp file's extension. For example, "ktp.jpg"
                    // gives extension "jpg" and the filter "JPG file|*.jpg", which limits the
                    // dialog to that type and appends ".jpg" when the user omits it.
                    var extension = Path.GetExtension(destFn)?.Replace(".", "");
                    var saveFileDialog = new SaveFileDialog()
                    {
                        Title = @"Simpan file lampiran",
                        Filter = $@"{extension?.ToUpper()} file|*.{extension}",
                        DefaultExt = extension,
                        AddExtension = true
                    };

                    // CheckPathExists is the dialog's option flag (true by default), not a result,
                    // so in practice the copy runs when the user presses OK. The third argument of
                    // File.Copy overwrites an existing file at the chosen path.
                    if (saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.CheckPathExists)
                    {
                        File.Copy(destFn, saveFileDialog.FileName, true);
                    }
                }
                catch (Exception e)
                {
                    DebugHelper.ErrorLog("IDENTITAS", "DOWNLOAD", nameof(PengajuanController), nameof(DownloadIdentitas), e, true);
                }
            }
        }

        /// <summary>
        /// Loads incoming submissions through a procedure that takes no parameters, so every caller
        /// gets the same list regardless of the signed-in user. As an async void method it cannot
        /// be awaited, and the grid updates when the reader finishes.
        /// </summary>
        public async void GetDataPengajuanMasuk(GridGroupingControl dataGrid, Form form)
        {
            using (new WaitCursor(form, false))
            {
                var dt = new DataTable();
                using (var conn = GetDbConnection())
                {
                    using (var cmd = new MySqlCommand("sp_list_pengajuan_masuk", conn)
                    {
                        CommandType = CommandType.StoredProcedure
                    })
                    {
                        try
                        {
                            conn.Open();

                            using (var dr = await cmd.ExecuteReaderAsync())
                            {
                                // DataTable.Load reads the whole result set before the reader is
                                // disposed, so the connection can close while the grid keeps the
                                // data.
                                dt.Load(dr);
                                BindData.DataSource = dt;

                                // Only a non-empty table is bound to the grid. With zero rows the
                                // grid keeps its previous DataSource but is hidden below, and
                                // IsDataExist becomes false.
                                if (dt.Rows.Count > 0)
                                {
                                    dataGrid.DataSource = BindData;

                                    // The drop-area caption carries the row count; for example, 12
                                    // rows give "Data Pengajuan Masuk [ Total: 12 ]. …". The
                                    // removals that follow hide key and detail columns from view,
                                    // but they stay in the DataTable and BindData for code that
                                    // reads the rows.
                                    dataGrid.GridGroupDropArea.DragColumnHeaderText = $@"Data Pengajuan Masuk [ Total: {dt.Rows.Count} ]. Tarik judul kolom ke area ini untuk grup.";
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pengajuan_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pengguna_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("tgl_buat");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("jam_durasi");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("nik");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pd_rt");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pd_rw");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("alat_tangkap");

                                    // Only when Globals.UserGrup is the string "1" is the Durasi
                                    // column hidden and the plain FormatTable used. Every other
                                    // value, including an empty string, keeps Durasi and uses
                                    // FormatTableDurasi.
                                    if (Globals.UserGrup == "1")
                                    {
                                        dataGrid.TableDescriptor.VisibleColumns.Remove("Durasi");
                                        DataGridHelper.FormatTable(dataGrid);
                                    }
                                    else
                                    {
                                        DataGridHelper.FormatTableDurasi(dataGrid);
                                    }

                                    IsDataExist = true;
                                }
                                else
                                {
                                    IsDataExist = false;
                                }

                                // Grid visibility follows the row count, so an empty result hides
                                // the grid rather than showing a blank one.
                                dataGrid.Visible = dt.Rows.Count > 0;
                            }
                        }
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("PENGAJUAN", "LIST", nameof(PengajuanController), nameof(GetDataPengajuanMasuk), e, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same reset, icon and visibility rules as GetIdentitas, but with a different
        /// column layout. Here column 0 is an id shown as "ID: #" plus its value (id 15 gives "ID:
        /// #15"), column 1 is the Tag, and column 2 is the extension.
        /// </summary>
        public void GetLampiranPengajuan(int idPengajuan, ListView listView, Form form)
        {
            using (new WaitCursor(form, false))
            {
                using (var conn = GetDbConnection())
                {
                    using (var cmd = new MySqlCommand("sp_list_pengajuan_files", conn)
                    {
                        CommandType = CommandType.StoredProcedure
                    })
                    {
                        try
                        {
                            conn.Open();

                            cmd.Parameters.AddWithValue("@p_pengajuan_id", idPengajuan);

                            using (var dr = cmd.ExecuteReader())
                            {
                                if (dr.HasRows)
                                {
                                    listView.View = View.LargeIcon;
                                    listView.LargeImageList = new ImageHelper().ListViewIcon();
                                    listView.Items.Clear();
                                    listView.Refresh();

                                    while (dr.Read())
                                    {
                                        var item = new ListViewItem
                                        {
                                            Text = @"ID: #" + dr.GetString(0),
                                            Tag = dr.GetString(1)
                                        };

                                        switch (dr.GetString(2).ToLower())
                                        {
                                            case "pdf":
                                                item.ImageIndex = 0;
                                                break;
                                            case "xls":
                                            case "xlsx":
                                                item.ImageIndex = 1;
                                                break;
                                            case "doc":
                                            case "docx":
                                                item.ImageIndex = 2;
                                                break;
                                            case "png":
                                            case "jpg":
                                            case "jpeg":
                                            case "bmp":
                                                item.ImageIndex = 3;
                                                break;
                                        }

                                        listView.Items.Add(item);
                                    }
                                }

                                // Writes the same IsFilesExist flag as GetIdentitas, so a caller
                                // must read it right after this call to get the attachment result.
                                IsFilesExist = dr.HasRows;
                                listView.Visible = IsFilesExist;
                            }
                        }
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("LAMPIRAN", "LIST", nameof(PengajuanController), nameof(GetLampiranPengajuan), e, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same download flow as DownloadIdentitas, including the temp-folder creation,
        /// path check, null and write checks, and open-or-save choice. The difference is that it
        /// goes through _pengajuanRest and needs both the submission id and the applicant id.
        /// </summary>
        public async void DownloadLampiranPengajuan(string tempFolder, int idPengajuan, int idPemohon, string fileName, Form form, bool openFile = true)
        {
            using (new WaitCursor(form, false))
            {
                try
                {
                    if (!Directory.Exists(tempFolder))
                    {
                        Directory.CreateDirectory(tempFolder);
                    }

                    var destFn = GetPathInFolder(tempFolder, fileName);
                    var bytes = await _pengajuanRest.DownloadLampiranPengajuan(idPengajuan, idPemohon, fileName);

                    if (bytes == null)
                    {
                        _notifHelper.MsgBoxWarning($@"Gagal download file lampiran.");
                        return;
                    }

                    var success = new FileHelper().BytesToFile(bytes, destFn);
                    if (!success)
                    {
                        _notifHelper.MsgBoxWarning($@"Gagal buka lampiran surat masuk.");
                        return;
                    }

                    if (openFile)
                    {
                        System.Diagnostics.Process.Start(destFn);
                        return;
                    }

                    var extension = Path.GetExtension(destFn)?.Replace(".", "");
                    var saveFileDialog = new SaveFileDialog
                    {
                        Title = @"Simpan file lampiran",
                        Filter = $@"{extension?.ToUpper()} file|*.{extension}",
                        DefaultExt = extension,
                        AddExtension = true
                    };

                    if (saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.CheckPathExists)
                    {
                        File.Copy(destFn, saveFileDialog.FileName, true);
                    }
                }
                catch (Exception e)
                {
                    DebugHelper.ErrorLog("LAMPIRAN", "DOWNLOAD", nameof(PengajuanController), nameof(DownloadLampiranPengajuan), e, true);
                }
            }
        }

        /// <summary>
        /// Asks first and returns false when the answer is not Yes, before anything is disabled. On
        /// success the form is left disabled and true is returned; only the failure path shows a
        /// warning and re-enables the form.
        /// </summary>
        public async Task<bool> ProsesTerima(int idPengajuan, string namaPengajuan, string pesan, Form form)
        {
            if (_notifHelper.MsgBoxQuestion($@"Terima pengajuan ini?") != DialogResult.Yes)
            {
                return false;
            }

            form.Enabled = false;
            // The first argument true marks this as acceptance; ProsesTolak makes the same call
            // with false.
            var success = await _pengajuanRest.ProsesPengajuan(true, idPengajuan, namaPengajuan, pesan);

            if (success)
            {
                return true;
            }

            _notifHelper.MsgBoxWarning($@"Gagal terima pengajuan.");
            form.Enabled = true;

            return false;
        }

        /// <summary>
        /// Mirrors ProsesTerima with the false flag. The same rule holds: a successful rejection
        /// returns true with the form still disabled.
        /// </summary>
        public async Task<bool> ProsesTolak(int idPengajuan, string namaPengajuan, string pesan, Form form)
        {
            if (_notifHelper.MsgBoxQuestion($@"Tolak pengajuan ini?") != DialogResult.Yes)
            {
                return false;
            }

            form.Enabled = false;
            var success = await _pengajuanRest.ProsesPengajuan(false, idPengajuan, namaPengajuan, pesan);

            if (success)
            {
                return true;
            }

            _notifHelper.MsgBoxWarning($@"Gagal tolak pengajuan.");
            form.Enabled = true;

            return false;
        }

        /// <summary>
        /// Despite returning Task&lt;bool&gt;, this runs the stored procedure synchronously on the
        /// calling thread and wraps the outcome in an already-completed task. Unlike ProsesTerima
        /// and ProsesTolak, it re-enables the form in finally for both outcomes.
        /// </summary>
        public Task<bool> ProsesKembali(int idPengajuan, int idProses, string namaPengajuan, string namaPemohon, string pesan, Form form)
        {
            if (_notifHelper.MsgBoxQuestion($@"Proses kembali pengajuan ini?") != DialogResult.Yes)
            {
                return Task.FromResult(false);
            }

            form.Enabled = false;

            using (new WaitCursor(form, false))
            {
                using (var conn = GetDbConnection())
                {
                    using (var cmd = new MySqlCommand("sp_proses_kembali", conn)
                    {
                        CommandType = CommandType.StoredProcedure
                    })
                    {
                        try
                        {
                            conn.Open();

                            cmd.Parameters.AddWithValue("@p_pengajuan_id", idPengajuan);
                            cmd.Parameters.AddWithValue("@p_proses_id", idProses);

                            // The procedure is expected to return no rows; success is judged only
                            // by the absence of an exception.
                            cmd.ExecuteNonQuery();

                            // The success entry records the submission id, name, applicant and
                            // reason. For example, id 7 gives "[PENGAJUAN] ID: #7, Nama: '…' a/n
                            // …, Alasan: …".
                            DebugHelper.EventLog("PROSES", "RE-PROSES", "SUCCESS", $@"[PENGAJUAN] ID: #{idPengajuan}, Nama: '{namaPengajuan}' a/n {namaPemohon}, Alasan: {pesan}");
                            return Task.FromResult(true);
                        }
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("PROSES", "RE-PROSES", nameof(PengajuanController), nameof(ProsesKembali), e, true);
                            return Task.FromResult(false);
                        }
                        finally
                        {
                            // Runs after the return value has been chosen in either branch and
                            // before the command and connection are disposed, so the form is
                            // enabled whether the procedure succeeded or threw.
                            form.Enabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Filters by Globals.UserId rather than by a parameter, so the list always belongs to the
        /// signed-in user. It always applies FormatTable, with no group-dependent branch.
        /// </summary>
        public async void GetDataProsesPengajuan(GridGroupingControl dataGrid, Form form)
        {
            using (new WaitCursor(form, false))
            {
                var dt = new DataTable();
                using (var conn = GetDbConnection())
                {
                    using (var cmd = new MySqlCommand("sp_list_proses_pengajuan", conn)
                    {
                        CommandType = CommandType.StoredProcedure
                    })
                    {
                        try
                        {
                            conn.Open();

                            cmd.Parameters.AddWithValue("@p_user_id", Globals.UserId);

                            using (var dr = await cmd.ExecuteReaderAsync())
                            {
                                dt.Load(dr);
                                BindData.DataSource = dt;

                                if (dt.Rows.Count > 0)
                                {
                                    dataGrid.DataSource = BindData;

                                    dataGrid.GridGroupDropArea.DragColumnHeaderText = $@"Data Proses Pengajuan [ Total: {dt.Rows.Count} ]. Tarik judul kolom ke area ini untuk grup.";
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pengajuan_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pengguna_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("proses_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("nik");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pd_rt");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pd_rw");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("alat_tangkap");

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
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("PROSES", "LIST", nameof(PengajuanController), nameof(GetDataProsesPengajuan), e, true);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Loads the result files of one process. It sets no drop-area caption and hides file_name
        /// and file_ext along with the ids, so those values stay only in the bound rows.
        /// </summary>
        public async void GetDataFileHasil(int idProses, GridGroupingControl dataGrid, Form form)
        {
            using (new WaitCursor(form, false))
            {
                var dt = new DataTable();
                using (var conn = GetDbConnection())
                {
                    using (var cmd = new MySqlCommand("sp_list_proses_files", conn)
                    {
                        CommandType = CommandType.StoredProcedure
                    })
                    {
                        try
                        {
                            conn.Open();

                            cmd.Parameters.AddWithValue("@p_proses_id", idProses);

                            using (var dr = await cmd.ExecuteReaderAsync())
                            {
                                dt.Load(dr);
                                BindData.DataSource = dt;

                                if (dt.Rows.Count > 0)
                                {
                                    dataGrid.DataSource = BindData;

                                    dataGrid.TableDescriptor.VisibleColumns.Remove("file_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("file_name");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("file_ext");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pengajuan_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pengguna_id");
                                    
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
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("HASIL", "LIST", nameof(PengajuanController), nameof(GetDataFileHasil), e, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other actions there is no confirmation. The form is re-enabled as soon as the
        /// REST call returns, before success is checked, so a failed upload leaves the form usable
        /// behind the warning.
        /// </summary>
        public async Task<bool> UploadHasil(int idPemohon, int idPengajuan, int idProses, int idHasil, string namaFile, Form form)
        {
            form.Enabled = false;
            var success = await _pengajuanRest.UploadHasil(idPemohon, idPengajuan, idProses, idHasil, namaFile);
            form.Enabled = true;

            if (success)
            {
                return true;
            }

            _notifHelper.MsgBoxWarning($@"Gagal upload file hasil proses pengajuan.");
            return false;
        }

        /// <summary>
        /// Asks before deleting. A declined prompt returns false without disabling the form;
        /// otherwise the form is disabled only for the duration of the REST call.
        /// </summary>
        public async Task<bool> HapusHasil(int idPengguna, int idPengajuan, int idFile, string namaFile, Form form)
        {
            if (_notifHelper.MsgBoxQuestion($@"Hapus file hasil proses pengajuan ini?") != DialogResult.Yes)
            {
                return false;
            }

            form.Enabled = false;
            var success = await _pengajuanRest.HapusHasil(idPengguna, idPengajuan, idFile, namaFile);
            form.Enabled = true;

            if (success)
            {
                return true;
            }

            _notifHelper.MsgBoxWarning($@"Gagal hapus file hasil proses pengajuan");
            return false;
        }

        /// <summary>
        /// Same download flow as the other two, except that the form is also disabled for the whole
        /// operation. The finally block re-enables it on every path: the early returns after a
        /// failed download or write, the open branch, the save branch, and any caught exception.
        /// </summary>
        public async void DownloadHasil(string tempFolder, int idPengajuan, int idPemohon, string fileName, Form form, bool openFile = true)
        {
            using (new WaitCursor(form, false))
            {
                try
                {
                    form.Enabled = false;

                    if (!Directory.Exists(tempFolder))
                    {
                        Directory.CreateDirectory(tempFolder);
                    }

                    var destFn = GetPathInFolder(tempFolder, fileName);
                    var bytes = await _pengajuanRest.DownloadHasil(idPengajuan, idPemohon, fileName);

                    if (bytes == null)
                    {
                        // This reuses the attachment wording for the warning messages, so the user
                        // sees the same text for a failed result download.
                        _notifHelper.MsgBoxWarning($@"Gagal download file lampiran.");
                        return;
                    }

                    var success = new FileHelper().BytesToFile(bytes, destFn);
                    if (!success)
                    {
                        _notifHelper.MsgBoxWarning($@"Gagal buka lampiran surat masuk.");
                        return;
                    }

                    if (openFile)
                    {
                        System.Diagnostics.Process.Start(destFn);
                        return;
                    }

                    var extension = Path.GetExtension(destFn)?.Replace(".", "");
                    var saveFileDialog = new SaveFileDialog
                    {
                        Title = @"Simpan file lampiran",
                        Filter = $@"{extension?.ToUpper()} file|*.{extension}",
                        DefaultExt = extension,
                        AddExtension = true
                    };

                    if (saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.CheckPathExists)
                    {
                        File.Copy(destFn, saveFileDialog.FileName, true);
                    }
                }
                catch (Exception e)
                {
                    DebugHelper.ErrorLog("HASIL", "DOWNLOAD", nameof(PengajuanController), nameof(DownloadHasil), e, true);
                }
                finally
                {
                    form.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Confirms before finishing a process and passes the name and note to the REST helper. As
        /// with HapusHasil, the form is re-enabled immediately after the call, before the outcome
        /// is reported.
        /// </summary>
        public async Task<bool> SelesaiProses(int idProses, string namaLayanan, string ket, Form form)
        {
            if (_notifHelper.MsgBoxQuestion($@"Selesaikan proses pengajuan ini?") != DialogResult.Yes)
            {
                return false;
            }

            form.Enabled = false;
            var success = await _pengajuanRest.SelesaiProses(idProses, namaLayanan, ket);
            form.Enabled = true;

            if (success)
            {
                return true;
            }

            _notifHelper.MsgBoxWarning($@"Gagal selesaikan proses pengajuan.");
            return false;
        }

        /// <summary>
        /// Loads the history for Globals.UserId. It hides no_telp in addition to the columns that
        /// the process list hides.
        /// </summary>
        public async void GetDataRiwayatProsesOperator(GridGroupingControl dataGrid, Form form)
        {
            using (new WaitCursor(form, false))
            {
                var dt = new DataTable();
                using (var conn = GetDbConnection())
                {
                    using (var cmd = new MySqlCommand("sp_list_riwayat_proses_opr", conn)
                    {
                        CommandType = CommandType.StoredProcedure
                    })
                    {
                        try
                        {
                            conn.Open();

                            cmd.Parameters.AddWithValue("@p_user_id", Globals.UserId);

                            using (var dr = await cmd.ExecuteReaderAsync())
                            {
                                dt.Load(dr);
                                BindData.DataSource = dt;

                                if (dt.Rows.Count > 0)
                                {
                                    dataGrid.DataSource = BindData;

                                    dataGrid.GridGroupDropArea.DragColumnHeaderText = $@"Data Riwayat Proses Pengajuan [ Total: {dt.Rows.Count} ]. Tarik judul kolom ke area ini untuk grup.";
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pengajuan_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pengguna_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("proses_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("nik");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("no_telp");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pd_rt");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pd_rw");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("alat_tangkap");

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
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("PROSES", "RIWAYAT", nameof(PengajuanController), nameof(GetDataRiwayatProsesOperator), e, true);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Variant of the history list whose four filters come from the caller rather than from
        /// Globals. Each is passed unchanged to the procedure parameter of the same name. Column
        /// hiding and formatting match the operator version.
        /// </summary>
        public async void GetDataRiwayatProsesAdmin(string jenisData, int userId, int bulan, int tahun, GridGroupingControl dataGrid, Form form)
        {
            using (new WaitCursor(form, false))
            {
                var dt = new DataTable();
                using (var conn = GetDbConnection())
                {
                    using (var cmd = new MySqlCommand("sp_list_riwayat_proses_adm", conn)
                    {
                        CommandType = CommandType.StoredProcedure
                    })
                    {
                        try
                        {
                            conn.Open();

                            cmd.Parameters.AddWithValue("@p_jenis_data", jenisData);
                            cmd.Parameters.AddWithValue("@p_user_id", userId);
                            cmd.Parameters.AddWithValue("@p_bulan", bulan);
                            cmd.Parameters.AddWithValue("@p_tahun", tahun);

                            using (var dr = await cmd.ExecuteReaderAsync())
                            {
                                dt.Load(dr);
                                BindData.DataSource = dt;

                                if (dt.Rows.Count > 0)
                                {
                                    dataGrid.DataSource = BindData;

                                    dataGrid.GridGroupDropArea.DragColumnHeaderText = $@"Data Riwayat Proses Pengajuan [ Total: {dt.Rows.Count} ]. Tarik judul kolom ke area ini untuk grup.";
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pengajuan_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pengguna_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("proses_id");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("nik");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("no_telp");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pd_rt");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("pd_rw");
                                    dataGrid.TableDescriptor.VisibleColumns.Remove("alat_tangkap");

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
                        catch (Exception e)
                        {
                            DebugHelper.ErrorLog("PROSES", "RIWAYAT", nameof(PengajuanController), nameof(GetDataRiwayatProsesAdmin), e, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves fileName inside folder and throws if the result lands anywhere else. For
        /// example, folder "C:\Temp" with "a.pdf" yields "C:\Temp\a.pdf". "..\a.pdf" resolves to
        /// "C:\a.pdf" and throws. A rooted name such as "D:\a.pdf" replaces the folder in
        /// Path.Combine and is rejected as well.
        /// </summary>
        private static string GetPathInFolder(string folder, string fileName)
        {
            var baseFull = Path.GetFullPath(folder);
            var fullPath = Path.GetFullPath(Path.Combine(baseFull, fileName));
            // The prefix is forced to end with a separator so that a sibling folder sharing the
            // same start is not accepted. For example, "C:\Temp2\a.pdf" does not start with
            // "C:\Temp\", although it does start with "C:\Temp".
            var prefix = baseFull.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? baseFull
                : baseFull + Path.DirectorySeparatorChar;

            // The comparison ignores case because Windows paths differ only in letter case, so
            // "c:\temp\a.pdf" still counts as inside "C:\Temp".
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                // The exception is not caught here. The download methods call this inside their
                // try blocks, so it ends up in their error logs.
                throw new UnauthorizedAccessException($@"File name '{fileName}' points outside the target folder.");
            }

            return fullPath;
        }
        
        #endregion
    }
}
