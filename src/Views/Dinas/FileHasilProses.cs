/*
 * A dialog that lists the result files of one process in a grid and lets the user upload, open or
 * delete them. On load, the grid and the file-type combo are filled. The user picks a type and an
 * image or PDF to upload, double-clicks a row to open it, or presses Delete to remove it.
 * Selecting a row stores its id and file name, and the double-click and Delete handlers read them.
 * Upload and delete each end by reloading the grid and the combo. On close, the form records the
 * final row count and removes its temporary folder.
 */
using id.go.torlator.fenlerio.bbm.Controllers;
using id.go.torlator.fenlerio.bbm.Helper;
using id.go.torlator.fenlerio.bbm.Helper.Interfaces;
using id.go.torlator.fenlerio.bbm.Helper.UI.RJControls;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace id.go.torlator.fenlerio.bbm.Views.Dinas
{
    public sealed class FileHasilProses : Form
    {
        /// <summary>
        /// The caller must set these identifiers before showing the form, because the Load handler
        /// reads them.
        /// </summary>
        public int IdPemohon;
        public int IdPengajuan;
        public int IdProses;
        public int FileCount;
        /// <summary>
        /// When false, the combo is never filled and both the combo and the open button stay
        /// disabled, so the form only views and deletes files.
        /// </summary>
        public bool AllowAdd = true;

        /// <summary>
        /// Stays null until a row is selected; the double-click and Delete handlers do nothing
        /// while it is null.
        /// </summary>
        private int? _idData;
        private string _fileName;

        private readonly PengajuanController _controller = new PengajuanController();
        private readonly DatabaseHelper _dbHelper = new DatabaseHelper();
        private readonly NotifHelper _notifHelper = new NotifHelper();

        /// <summary>
        /// Each form instance gets its own randomly named path under the system temp folder, which
        /// is handed to the controller and deleted recursively on close if it exists.
        /// </summary>
        private readonly string _tempFolder = Path.GetTempPath() + Path.GetRandomFileName();

        private IContainer components;
        private Label LabelH1;
        private Label LabelCari;
        private ToolTip toolTip1;
        private ComboBox ComboJenisFile;
        private RjButton ButtonOpen;
        private Syncfusion.Windows.Forms.Tools.TextBoxExt TextFile;
        private Syncfusion.Windows.Forms.Tools.GradientPanel gradientPanel3;
        private GridGroupingControl DataGGC;
        private Label label3;
        private Label label6;
        private Label label1;

        public FileHasilProses()
        {
            InitializeComponent();
            BackColor = Globals.PrimaryBgColor;
        }

        /// <summary>
        /// The grid loads whether or not adding is allowed; only the combo fill depends on
        /// AllowAdd.
        /// </summary>
        private async void InitData()
        {
            using (new WaitCursor(this, false))
            {
                // The work folder is assigned before the grid load so the controller uses this
                // form's temp path.
                _controller.WorkFolder = _tempFolder;
                _controller.GetDataFileHasil(IdProses, DataGGC, this);

                if (AllowAdd)
                    await _dbHelper.FillCombo(ComboJenisFile, "5", IdProses.ToString(), "0", this);

                ComboJenisFile.Enabled = AllowAdd;
                ButtonOpen.Enabled = AllowAdd;
            }
        }

        private void FileHasilProses_Load(object sender, EventArgs e)
        {
            InitData();
        }

        private void FileHasilProses_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // The final record count is kept in a public field so the caller can still read it
                // after the form has closed.
                FileCount = DataGGC.Table.Records.Count;
                if (Directory.Exists(_tempFolder))
                    Directory.Delete(_tempFolder, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private async void ButtonOpen_Click(object sender, EventArgs e)
        {
            // Without a selected file type there is nothing to upload against, so the dialog is
            // not shown.
            if (ComboJenisFile.SelectedValue == null)
                return;

            using (var openFile = new OpenFileDialog
            {
                Title = @"Pilih file",
                Filter = @"Image File|*.jpg;*.jpeg;*.png|PDF File|*.pdf"
            })
            {
                if (openFile.ShowDialog() != DialogResult.OK)
                    return;

                if (_notifHelper.MsgBoxQuestion("Simpan file '" + Path.GetFileName(openFile.FileName) + "'?", "") == DialogResult.No)
                    return;

                // The combo's selected value must parse as an integer, because it is passed on as
                // the file type id.
                var res = await _controller.UploadHasil(IdPemohon, IdPengajuan, IdProses, int.Parse(ComboJenisFile.SelectedValue.ToString()), openFile.FileName, this);
                // On a failed upload the inputs are left as they were, so the user can retry.
                if (!res)
                    return;

                TextFile.Text = "";
                TextFile.Tag = null;
                ComboJenisFile.SelectedIndex = -1;
                ComboJenisFile.Focus();

                _controller.GetDataFileHasil(IdProses, DataGGC, this);
                await _dbHelper.FillCombo(ComboJenisFile, "5", IdProses.ToString(), "0", this);
            }
        }

        private void DataGGC_TableControlCurrentCellActivating(object sender, GridTableControlCurrentCellActivatingEventArgs e)
        {
            // Forces the current cell into column 0 whenever a cell is activated.
            e.Inner.ColIndex = 0;
        }

        private void DataGGC_SelectedRecordsChanged(object sender, Syncfusion.Grouping.SelectedRecordsChangedEventArgs e)
        {
            _idData = DataGGC.GetCellValue<int>("file_id");
            _fileName = DataGGC.GetCellValue<string>("file_name");
        }

        private void DataGGC_TableControlCellDoubleClick(object sender, GridTableControlCellClickEventArgs e)
        {
            if (!_idData.HasValue)
                return;

            // Uses the id and name captured on selection, not the row that was clicked.
            _controller.DownloadHasil(_tempFolder, IdPengajuan, IdPemohon, _fileName, this, true);
        }

        private async void DataGGC_TableControlCurrentCellKeyDown(object sender, GridTableControlKeyEventArgs e)
        {
            if (!_idData.HasValue)
                return;
            // Only the Delete key removes the selected file; any other key is ignored.
            if (e.Inner.KeyCode != Keys.Delete)
                return;

            var res = await _controller.HapusHasil(IdPemohon, IdPengajuan, _idData.Value, _fileName, this);
            if (!res)
                return;

            _controller.GetDataFileHasil(IdProses, DataGGC, this);
            await _dbHelper.FillCombo(ComboJenisFile, "5", IdProses.ToString(), "0", this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid starts hidden and shares its panel with the centred "Tidak ada data" label.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(FileHasilProses));
            LabelH1 = new Label();
            LabelCari = new Label();
            gradientPanel3 = new Syncfusion.Windows.Forms.Tools.GradientPanel();
            DataGGC = new GridGroupingControl();
            label3 = new Label();
            ButtonOpen = new RjButton();
            ComboJenisFile = new ComboBox();
            TextFile = new Syncfusion.Windows.Forms.Tools.TextBoxExt();
            toolTip1 = new ToolTip(components);
            label6 = new Label();
            label1 = new Label();
            ((ISupportInitialize)gradientPanel3).BeginInit();
            gradientPanel3.SuspendLayout();
            ((ISupportInitialize)DataGGC).BeginInit();
            ((ISupportInitialize)TextFile).BeginInit();
            SuspendLayout();
            // 
            // LabelH1
            // 
            LabelH1.AutoSize = true;
            LabelH1.Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            LabelH1.ForeColor = Color.DimGray;
            LabelH1.Location = new Point(15, 15);
            LabelH1.Name = "LabelH1";
            LabelH1.Size = new Size(121, 20);
            LabelH1.TabIndex = 17;
            LabelH1.Text = "File Hasil Proses";
            LabelH1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // LabelCari
            // 
            LabelCari.AutoSize = true;
            LabelCari.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            LabelCari.Location = new Point(16, 70);
            LabelCari.Name = "LabelCari";
            LabelCari.Size = new Size(66, 15);
            LabelCari.TabIndex = 19;
            LabelCari.Text = "Upload File";
            // 
            // gradientPanel3
            // 
            gradientPanel3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gradientPanel3.BackColor = Color.White;
            gradientPanel3.Border3DStyle = Border3DStyle.Flat;
            gradientPanel3.Controls.Add(DataGGC);
            gradientPanel3.Controls.Add(label3);
            gradientPanel3.Location = new Point(19, 199);
            gradientPanel3.Name = "gradientPanel3";
            gradientPanel3.Size = new Size(546, 288);
            gradientPanel3.TabIndex = 53;
            // 
            // DataGGC
            // 
            DataGGC.AlphaBlendSelectionColor = Color.FromArgb(130, 240, 240, 240);
            DataGGC.Appearance.ColumnHeaderCell.Interior = new Syncfusion.Drawing.BrushInfo(SystemColors.Control);
            DataGGC.BackColor = SystemColors.Window;
            DataGGC.BorderStyle = BorderStyle.None;
            DataGGC.ColorStyles = Syncfusion.Windows.Forms.ColorStyles.Office2016White;
            DataGGC.Dock = DockStyle.Fill;
            DataGGC.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            DataGGC.GridOfficeScrollBars = Syncfusion.Windows.Forms.OfficeScrollBars.Office2016;
            DataGGC.GridVisualStyles = Syncfusion.Windows.Forms.GridVisualStyles.Office2016White;
            DataGGC.Location = new Point(0, 0);
            DataGGC.Name = "DataGGC";
            DataGGC.Office2016ScrollBarsColorScheme = Syncfusion.Windows.Forms.ScrollBarOffice2016ColorScheme.White;
            DataGGC.ShowCurrentCellBorderBehavior = GridShowCurrentCellBorder.HideAlways;
            DataGGC.Size = new Size(542, 284);
            DataGGC.TabIndex = 0;
            DataGGC.TableDescriptor.AllowNew = false;
            DataGGC.TableDescriptor.TableOptions.CaptionRowHeight = 32;
            DataGGC.TableDescriptor.TableOptions.ColumnHeaderRowHeight = 28;
            DataGGC.TableDescriptor.TableOptions.RecordRowHeight = 28;
            DataGGC.TableOptions.SelectionBackColor = Color.FromArgb(240, 240, 240);
            DataGGC.TableOptions.SelectionTextColor = Color.DimGray;
            DataGGC.TopLevelGroupOptions.ShowColumnHeaders = true;
            DataGGC.UseRightToLeftCompatibleTextBox = true;
            DataGGC.VersionInfo = "17.3460.0.26";
            DataGGC.Visible = false;
            DataGGC.TableControlCurrentCellKeyDown += DataGGC_TableControlCurrentCellKeyDown;
            DataGGC.TableControlCurrentCellActivating += DataGGC_TableControlCurrentCellActivating;
            DataGGC.TableControlCellDoubleClick += DataGGC_TableControlCellDoubleClick;
            DataGGC.SelectedRecordsChanged += DataGGC_SelectedRecordsChanged;
            // 
            // label3
            // 
            label3.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            label3.Font = new Font("Segoe UI", 20.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label3.ForeColor = Color.Silver;
            label3.Location = new Point(-2, 122);
            label3.Name = "label3";
            label3.Size = new Size(546, 41);
            label3.TabIndex = 25;
            label3.Text = "Tidak ada data";
            label3.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // ButtonOpen
            // 
            ButtonOpen.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ButtonOpen.BackColor = Color.White;
            ButtonOpen.BackgroundColor = Color.White;
            ButtonOpen.BorderColor = Color.FromArgb(171, 171, 171);
            ButtonOpen.BorderRadius = 0;
            ButtonOpen.BorderSize = 1;
            ButtonOpen.FlatAppearance.BorderSize = 0;
            ButtonOpen.FlatStyle = FlatStyle.Flat;
            ButtonOpen.ForeColor = Color.White;
            ButtonOpen.Image = (Image)resources.GetObject("ButtonOpen.Image");
            ButtonOpen.Location = new Point(538, 144);
            ButtonOpen.Name = "ButtonOpen";
            ButtonOpen.Size = new Size(27, 27);
            ButtonOpen.TabIndex = 2;
            ButtonOpen.TextColor = Color.White;
            ButtonOpen.UseVisualStyleBackColor = false;
            ButtonOpen.Click += ButtonOpen_Click;
            // 
            // ComboJenisFile
            // 
            ComboJenisFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ComboJenisFile.DropDownStyle = ComboBoxStyle.DropDownList;
            ComboJenisFile.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ComboJenisFile.FormattingEnabled = true;
            ComboJenisFile.Location = new Point(19, 88);
            ComboJenisFile.Name = "ComboJenisFile";
            ComboJenisFile.Size = new Size(546, 28);
            ComboJenisFile.TabIndex = 0;
            // 
            // TextFile
            // 
            TextFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            TextFile.BackColor = Color.White;
            TextFile.BeforeTouchSize = new Size(520, 27);
            TextFile.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            TextFile.Location = new Point(19, 144);
            TextFile.Name = "TextFile";
            TextFile.ReadOnly = true;
            TextFile.Size = new Size(520, 27);
            TextFile.TabIndex = 1;
            TextFile.TabStop = false;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label6.Location = new Point(16, 126);
            label6.Name = "label6";
            label6.Size = new Size(89, 15);
            label6.TabIndex = 49;
            label6.Text = "File hasil proses";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.Location = new Point(16, 181);
            label1.Name = "label1";
            label1.Size = new Size(122, 15);
            label1.TabIndex = 54;
            label1.Text = "Daftar file hasil proses";
            // 
            // FileHasilProses
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(584, 511);
            Controls.Add(label1);
            Controls.Add(gradientPanel3);
            Controls.Add(ButtonOpen);
            Controls.Add(LabelCari);
            Controls.Add(label6);
            Controls.Add(LabelH1);
            Controls.Add(TextFile);
            Controls.Add(ComboJenisFile);
            Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FileHasilProses";
            StartPosition = FormStartPosition.CenterParent;
            Text = "File Hasil Proses";
            FormClosed += FileHasilProses_FormClosed;
            Load += FileHasilProses_Load;
            ((ISupportInitialize)gradientPanel3).EndInit();
            gradientPanel3.ResumeLayout(false);
            ((ISupportInitialize)DataGGC).EndInit();
            ((ISupportInitialize)TextFile).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
