/*
 * Tests PengajuanController's lists and actions for incoming applications, their processes and
 * their history. It also covers listing and downloading applicant identity files and application
 * attachments. The Ui seed gives applications 1 and 2 from users 1 and 2, and the constructor
 * signs in as user 3. The constructor also adds a ListView to the shared form to hold the file
 * lists. Grid loaders run asynchronously, so Load waits for the expected row count, the matching
 * grid visibility and the wait cursor to clear before any assertion.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using id.go.torlator.fenlerio.bbm.Controllers;
using id.go.torlator.fenlerio.bbm.Helper;
using Xunit;

namespace id.go.torlator.fenlerio.bbm.Tests
{
    public class PengajuanControllerTests : Ui
    {
        private readonly PengajuanController _controller = new PengajuanController();
        private readonly ListView _listView = new ListView();
        /// <summary>
        /// A random name under the temp folder, so downloads here don't meet files left by earlier
        /// runs.
        /// </summary>
        private readonly string _tempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public PengajuanControllerTests()
        {
            Globals.UserId = 3;
            Form.Controls.Add(_listView);
        }

        private void Load(System.Action load, int rowCount)
        {
            load();
            // The grid counts as loaded only when Visible equals rowCount > 0, so a load expecting
            // 0 rows passes with the grid hidden.
            WaitFor(() => Grid.Table.Records.Count == rowCount && Grid.Visible == rowCount > 0 && Form.UseWaitCursor == false);
        }

        [Fact]
        public void PengajuanMasuk_ListsTheIncoming_WithDurasiHiddenFromGroup1Only()
        {
            Globals.UserGrup = "1";
            // Both seeded applications count as incoming before any action.
            Load(() => _controller.GetDataPengajuanMasuk(Grid, Form), 2);
            Assert.False(Grid.TableDescriptor.VisibleColumns.Contains("Durasi"));
            Assert.False(Grid.TableDescriptor.VisibleColumns.Contains("nik"));

            Globals.UserGrup = "2";
            // Not done through Load, since the row count is already 2; the wait is on the Durasi
            // column appearing.
            _controller.GetDataPengajuanMasuk(Grid, Form);
            WaitFor(() => Grid.TableDescriptor.VisibleColumns.Contains("Durasi"));
        }

        [Fact]
        public void Identitas_ListsTheApplicantsFilesWithTheirIcons_AndDownloadsThem()
        {
            Sql(@"INSERT INTO pengguna_file (pengguna_id, nama, file_name, file_ext) VALUES (1, 'KTP', 'ktp.pdf', 'pdf'), (1, 'Foto', 'foto.JPG', 'JPG'),
                (1, 'Kartu', 'kk.xlsx', 'xlsx'), (1, 'Surat', 'surat.doc', 'doc'), (1, 'Lain', 'lain.txt', 'txt'), (2, 'KTP', 'ktp2.pdf', 'pdf');");
            ServerFile("identitas/1/ktp.pdf", new byte[] { 7 });

            _controller.GetIdentitas(1, _listView, Form);

            Assert.Equal(new[] { "KTP", "Foto", "Kartu", "Surat", "Lain" }, _listView.Items.Cast<ListViewItem>().Select(i => i.Text));
            // Icons expected by extension: pdf 0, xlsx 1, doc 2, upper-case JPG 3, and txt none
            // (-1).
            Assert.Equal(new[] { 0, 3, 1, 2, -1 }, _listView.Items.Cast<ListViewItem>().Select(i => i.ImageIndex));
            // The Tag carries the file name, which DownloadIdentitas takes.
            Assert.Equal("ktp.pdf", _listView.Items[0].Tag);

            // Without the last argument the file is saved into the temp folder under its own name;
            // with false a save dialog asks where, answered here with copy.
            _controller.DownloadIdentitas(_tempFolder, 1, "ktp.pdf", Form);
            WaitFor(() => File.Exists(Path.Combine(_tempFolder, "ktp.pdf")));
            var copy = Path.Combine(_tempFolder, "copy.pdf");
            Answer(ChooseFile(copy));
            _controller.DownloadIdentitas(_tempFolder, 1, "ktp.pdf", Form, false);
            WaitFor(() => File.Exists(copy));
            Assert.Equal(new byte[] { 7 }, File.ReadAllBytes(copy));
        }

        [Fact]
        public void Lampiran_ListsTheApplicationsFiles_AndSavesACopy_ButNotOutsideTheFolder()
        {
            Sql("INSERT INTO pengajuan_file (pengajuan_id, file_name, file_ext) VALUES (1, 'kapal.png', 'png'), (2, 'lain.pdf', 'pdf');");
            ServerFile("lampiran/1/1/kapal.png", new byte[] { 8 });

            _controller.GetLampiranPengajuan(1, _listView, Form);

            // Only application 1's attachment is listed, labelled by its id rather than its file
            // name.
            Assert.Equal("ID: #1", _listView.Items.Cast<ListViewItem>().Single().Text);
            Assert.Equal(3, _listView.Items[0].ImageIndex);
            var copy = Path.Combine(_tempFolder, "copy.png");
            Answer(ChooseFile(copy));
            // The path lampiran/1/1/kapal.png on the server is where this attachment is expected.
            _controller.DownloadLampiranPengajuan(_tempFolder, 1, 1, "kapal.png", Form, false);
            WaitFor(() => File.Exists(copy));
            Assert.Equal(new byte[] { 8 }, File.ReadAllBytes(copy));

            // A name containing ../ must not write outside the temp folder; the wait cursor
            // clearing marks the end of the call.
            _controller.DownloadLampiranPengajuan(_tempFolder, 1, 1, "../kapal.png", Form);
            WaitFor(() => Form.UseWaitCursor == false);
            Assert.False(File.Exists(Path.Combine(_tempFolder, "..", "kapal.png")));
        }

        [Fact]
        public void TerimaAndTolak_MoveTheApplicationsOutOfTheIncomingList_OnlyTheAcceptedIntoTheProcesses()
        {
            // One Yes per confirmation, used in the order the calls open them: Terima first, then
            // Tolak.
            Answer(Reply(DialogResult.Yes), Reply(DialogResult.Yes));
            Assert.True(Result(_controller.ProsesTerima(1, "Izin Kapal", "Diterima", Form)));
            Assert.True(Result(_controller.ProsesTolak(2, "Izin Kapal", "Kurang lengkap", Form)));

            // Afterwards nothing is incoming and only the accepted application has a process,
            // while the refused one is left with status 'X'.
            Load(() => _controller.GetDataPengajuanMasuk(Grid, Form), 0);
            Load(() => _controller.GetDataProsesPengajuan(Grid, Form), 1);
            Assert.Equal("X", Sql("SELECT status FROM pengajuan WHERE pengajuan_id = 2"));
        }

        [Fact]
        public void ProsesPengajuan_ListsOnlyTheUsersProcesses()
        {
            // Only user 3's process should be listed; user 2's is left out.
            Sql("INSERT INTO proses (pengajuan_id, pengguna_id) VALUES (1, 3), (2, 2);");

            // The process id is hidden while the applicant's name shows as 'Pemohon'.
            Load(() => _controller.GetDataProsesPengajuan(Grid, Form), 1);

            Assert.False(Grid.TableDescriptor.VisibleColumns.Contains("proses_id"));
            Assert.True(Grid.TableDescriptor.VisibleColumns.Contains("Pemohon"));
        }

        [Fact]
        public void Selesai_MovesTheProcessToTheHistory_AndProsesKembaliBringsItBack()
        {
            // The same setup as the FileHasilProses tests: application 1 in status 'P' with
            // process 1 for user 3.
            Sql("UPDATE pengajuan SET status = 'P' WHERE pengajuan_id = 1; INSERT INTO proses (pengajuan_id, pengguna_id) VALUES (1, 3);");
            Answer(Reply(DialogResult.Yes));
            Assert.True(Result(_controller.SelesaiProses(1, "Izin Kapal", "Selesai", Form)));

            Load(() => _controller.GetDataProsesPengajuan(Grid, Form), 0);
            // Finishing moves the process out of the active list into the operator's history.
            Load(() => _controller.GetDataRiwayatProsesOperator(Grid, Form), 1);
            Assert.False(Grid.TableDescriptor.VisibleColumns.Contains("no_telp"));

            Answer(Reply(DialogResult.Yes));
            // ProsesKembali undoes that: the history empties and the process is active again.
            Assert.True(Result(_controller.ProsesKembali(1, 1, "Izin Kapal", "Budi", "Salah dokumen", Form)));
            Load(() => _controller.GetDataRiwayatProsesOperator(Grid, Form), 0);
            Load(() => _controller.GetDataProsesPengajuan(Grid, Form), 1);
        }

        [Fact]
        public void RiwayatAdmin_FiltersByMonthAndYear()
        {
            Sql(@"INSERT INTO proses (pengajuan_id, pengguna_id, tgl_proses, status) VALUES
                (1, 3, '2026-11-02', 'S'), (2, 3, '2026-12-02', 'S'), (2, 3, '2025-12-02', 'S');");

            // All three seeded processes have status 'S' and differ in tgl_proses; the expected
            // counts of 3, 2 and 1 show each argument set narrowing the history.
            Load(() => _controller.GetDataRiwayatProsesAdmin("0", 0, 0, 0, Grid, Form), 3);
            Load(() => _controller.GetDataRiwayatProsesAdmin("0", 3, 12, 0, Grid, Form), 2);
            Load(() => _controller.GetDataRiwayatProsesAdmin("S", 0, 0, 2025, Grid, Form), 1);
        }
    }
}
