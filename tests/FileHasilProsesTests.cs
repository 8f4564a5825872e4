/*
 * Tests the FileHasilProses window against the database and server folder set up by Ui. Each test
 * seeds rows as needed, opens the window and waits for it to load, then works the grid, combo box
 * and buttons the way a user would. It then checks the grid, the combo, the proses_file table and
 * the files on disk. The constructor puts application 1 into status 'P' and adds process 1 for
 * user 3, so the window's ids of 1 point at a real process. Private controls are found by name
 * through Field, so renaming them in the window breaks these tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using id.go.torlator.fenlerio.bbm.Views.Dinas;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Xunit;

namespace id.go.torlator.fenlerio.bbm.Tests
{
    public class FileHasilProsesTests : Ui
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets a fresh window and a
        /// database freshly reset by the Ui constructor.
        /// </summary>
        private readonly FileHasilProses _window = new FileHasilProses { IdPemohon = 1, IdPengajuan = 1, IdProses = 1 };
        private GridGroupingControl DataGGC => Field<GridGroupingControl>(_window, "DataGGC");
        private ComboBox ComboJenisFile => Field<ComboBox>(_window, "ComboJenisFile");

        public FileHasilProsesTests()
        {
            // The Ui constructor runs before this one, so the update lands on freshly seeded data;
            // after the truncate, the inserted process gets proses_id 1.
            Sql("UPDATE pengajuan SET status = 'P' WHERE pengajuan_id = 1; INSERT INTO proses (pengajuan_id, pengguna_id) VALUES (1, 3);");
        }

        private void Open()
        {
            _window.Show();
            // The window loads asynchronously; the test goes on only once the combo has a data
            // source and the wait cursor is off, which is taken as the load being done.
            WaitFor(() => ComboJenisFile.DataSource != null && _window.UseWaitCursor == false);
        }

        [Fact]
        public void Open_ListsTheProcessFiles_AndTheTypesStillToUpload()
        {
            // The seeded process file uses dok_id 2 ('Sertifikat'), so only dok_id 1, 'Surat
            // Izin', should remain selectable in the combo.
            Sql("INSERT INTO proses_file (proses_id, dok_id, file_name, file_ext) VALUES (1, 2, '2_sertifikat.pdf', 'pdf');");

            Open();

            WaitFor(() => DataGGC.Visible);
            Assert.Single(DataGGC.Table.Records);
            // file_name is in the data but hidden; the grid shows a 'Hasil Dokumen' column in its
            // place.
            Assert.False(DataGGC.TableDescriptor.VisibleColumns.Contains("file_name"));
            Assert.True(DataGGC.TableDescriptor.VisibleColumns.Contains("Hasil Dokumen"));
            Assert.Equal(new[] { "Surat Izin" }, ComboJenisFile.Items.Cast<System.Data.DataRowView>().Select(r => r["nama_dok"]));
            // Nothing is preselected, which is the state the no-type upload test relies on.
            Assert.Equal(-1, ComboJenisFile.SelectedIndex);
        }

        [Fact]
        public void Upload_ListsTheFileOnTheServer_AndTakesItsTypeOffTheCombo()
        {
            var file = Path.Combine(Path.GetTempPath(), "izin.pdf");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            Open();

            // With no process files both types are listed, and index 1 is the one the final query
            // expects, 'Surat Izin', so 'Sertifikat' comes first in the combo.
            ComboJenisFile.SelectedIndex = 1;
            // Answer is armed before the click because the dialogs it opens are modal and block;
            // texts[0] belongs to the file dialog, texts[1] to the confirmation.
            var texts = Answer(ChooseFile(file), Reply(DialogResult.Yes));
            Field<Button>(_window, "ButtonOpen").PerformClick();

            // The combo dropping to one item shows the uploaded type was taken off.
            WaitFor(() => DataGGC.Visible && ComboJenisFile.Items.Count == 1);
            Assert.Equal("Simpan file 'izin.pdf'?", texts[1]);
            Assert.Equal("Surat Izin", Sql("SELECT d.nama_dok FROM proses_file f JOIN msdokumen d USING (dok_id)"));
            // With every id set to 1 and dok_id 1, the file lands at hasil/1/1/1_izin.pdf, named
            // with the same dok_id prefix as the seeded 2_sertifikat.pdf.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(ServerFile("hasil/1/1/1_izin.pdf")));
        }

        [Fact]
        public void Upload_WithNoTypePicked_DoesNothing()
        {
            Open();

            Field<Button>(_window, "ButtonOpen").PerformClick();

            // No answer is armed here, so any modal form that opened would still be open; the
            // check is that none did.
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Modal);
            Assert.Equal(0L, Sql("SELECT COUNT(*) FROM proses_file"));
        }

        [Fact]
        public void DoubleClick_DownloadsTheFileIntoTheWindowsTempFolder()
        {
            Sql("INSERT INTO proses_file (proses_id, dok_id, file_name, file_ext) VALUES (1, 1, '1_izin.pdf', 'pdf');");
            ServerFile("hasil/1/1/1_izin.pdf", new byte[] { 4, 5 });
            Open();
            WaitFor(() => DataGGC.Visible);

            // Column 0, row 0 is the row UserOnRow selects.
            UserOnRow(DataGGC, "OnCellDoubleClick", new DataGridViewCellEventArgs(0, 0));

            var copy = Path.Combine(Field<string>(_window, "_tempFolder"), "1_izin.pdf");
            // The window being enabled again marks the end of the download.
            WaitFor(() => File.Exists(copy) && _window.Enabled);
            Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(copy));
        }

        [Fact]
        public void DeleteKey_RemovesTheFileAfterYes_AndKeepsItAfterNo()
        {
            Sql("INSERT INTO proses_file (proses_id, dok_id, file_name, file_ext) VALUES (1, 1, '1_izin.pdf', 'pdf');");
            var onServer = ServerFile("hasil/1/1/1_izin.pdf", new byte[] { 4, 5 });
            Open();
            WaitFor(() => DataGGC.Visible);

            // The No is used by the first Delete's confirmation and the Yes by the second, since
            // each Answer serves only the dialogs that open after it.
            Answer(Reply(DialogResult.No));
            UserOnRow(DataGGC, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            Assert.True(File.Exists(onServer));

            Answer(Reply(DialogResult.Yes));
            UserOnRow(DataGGC, "OnKeyDown", new KeyEventArgs(Keys.Delete));

            // Once its only file is gone the grid hides and both document types return to the
            // combo.
            WaitFor(() => !DataGGC.Visible && ComboJenisFile.Items.Count == 2);
            Assert.False(File.Exists(onServer));
            Assert.Equal(0L, Sql("SELECT COUNT(*) FROM proses_file"));
        }

        [Fact]
        public void Close_KeepsTheFileCount_AndRemovesTheTempFolder()
        {
            Sql("INSERT INTO proses_file (proses_id, dok_id, file_name, file_ext) VALUES (1, 1, '1_a.pdf', 'pdf'), (1, 2, '2_b.pdf', 'pdf');");
            Open();
            WaitFor(() => DataGGC.Visible);
            // The folder is created here so that closing has one to delete even though nothing was
            // downloaded.
            var tempFolder = Directory.CreateDirectory(Field<string>(_window, "_tempFolder")).FullName;

            _window.Close();

            // FileCount still reports the two records after the window closed.
            Assert.Equal(2, _window.FileCount);
            Assert.False(Directory.Exists(tempFolder));
        }
    }
}
