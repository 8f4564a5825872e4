/*
 * Tests LayananController's master data for four tables with one shared routine that saves, lists
 * and deletes an entry. Each table's save, list and delete calls are passed in as delegates, along
 * with its table name, id column and duplicate warning. A separate test covers editing a service,
 * and which grid columns and group drop area each user group gets. The async controller calls are
 * awaited through Result, and each message box is answered by an Answer armed before the call that
 * opens it.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using id.go.torlator.fenlerio.bbm.Controllers;
using id.go.torlator.fenlerio.bbm.Helper;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Xunit;

namespace id.go.torlator.fenlerio.bbm.Tests
{
    public class LayananControllerTests : Ui
    {
        private readonly LayananController _controller = new LayananController();

        /// <summary>
        /// Adds "Baru", is refused a second "Baru", lists the table with its id hidden, then keeps
        /// the new entry after a No and deletes it after a Yes.
        /// </summary>
        private void SavesListsAndDeletes(Func<string, Task<bool>> simpan, Action<GridGroupingControl, Form> list, Func<int, string, Task<bool>> hapus, string table, string idColumn, string warning)
        {
            // The first save of "Baru" raises no dialog; Answer is armed only afterwards, for the
            // warning the duplicate raises.
            Assert.True(Result(simpan("Baru")));
            var texts = Answer(Reply(DialogResult.OK));
            Assert.False(Result(simpan("Baru")));
            // texts[0] is read after the second save has completed, by which time the timer has
            // recorded the warning's text.
            Assert.Equal(warning, texts[0]);
            // Taken after the saves, so it counts the seeded rows plus the one "Baru"; for
            // mslayanan that is 'Izin Kapal' and 'Baru', giving 2.
            var count = Convert.ToInt32(Sql($"SELECT COUNT(*) FROM {table}"));

            list(Grid, Form);

            WaitFor(() => Grid.Table.Records.Count == count);
            // The id column is in the data but hidden, and it is read back from the database below
            // instead.
            Assert.False(Grid.TableDescriptor.VisibleColumns.Contains(idColumn));
            // Picks the highest id among rows flagged 'N', which should be the "Baru" just saved.
            var id = Convert.ToInt32(Sql($"SELECT {idColumn} FROM {table} WHERE flg = 'N' ORDER BY {idColumn} DESC LIMIT 1"));
            Answer(Reply(DialogResult.No));
            // Deleting asks for confirmation: No returns false and keeps the row, Yes returns true
            // and deletes it.
            Assert.False(Result(hapus(id, "Baru")));
            Answer(Reply(DialogResult.Yes));
            Assert.True(Result(hapus(id, "Baru")));
            // The count drops by one, so the row leaves the table rather than staying with another
            // flag value.
            Assert.Equal(count - 1L, Sql($"SELECT COUNT(*) FROM {table}"));
        }

        [Fact]
        public void JenisLayanan_SavesListsAndDeletes_RefusingADuplicate()
        {
            // The false first argument makes SimpanLayanan insert; the edit test passes true with
            // id 1.
            SavesListsAndDeletes(nama => _controller.SimpanLayanan(false, nama, "KTP", 0, Form), _controller.GetDataLayanan, (id, nama) => _controller.HapusLayanan(id, nama, Form), "mslayanan", "layanan_id", "Nama layanan sudah ada.");
        }

        [Fact]
        public void HasilDokumen_SavesListsAndDeletes_RefusingADuplicate()
        {
            SavesListsAndDeletes(nama => _controller.SimpanHasilDokumen(nama, "-", Form), _controller.GetDataHasilDokumen, (id, nama) => _controller.HapusHasilDokumen(id, nama, Form), "msdokumen", "dok_id", "Nama hasil dokumen sudah ada.");
        }

        [Fact]
        public void JenisKapal_SavesListsAndDeletes_RefusingADuplicate()
        {
            SavesListsAndDeletes(nama => _controller.SimpanJenisKapal(nama, Form), _controller.GetDataJenisKapal, (id, nama) => _controller.HapusJenisKapal(id, nama, Form), "mskapal", "kapal_id", "Nama jenis kapal sudah ada.");
        }

        [Fact]
        public void AlatTangkap_SavesListsAndDeletes_RefusingADuplicate()
        {
            SavesListsAndDeletes(nama => _controller.SimpanJenisTangkap(nama, Form), _controller.GetDataJenisTangkap, (id, nama) => _controller.HapusJenisTangkap(id, nama, Form), "msalat", "alat_id", "Nama jenis alat tangkap sudah ada.");
        }

        [Fact]
        public void JenisLayanan_EditKeepsItsName_AndOnlyGroup0SeesTheAuditColumns()
        {
            // Editing id 1 keeps the seeded name 'Izin Kapal' while syarat changes from 'KTP' to
            // 'KTP, KK'.
            Assert.True(Result(_controller.SimpanLayanan(true, "Izin Kapal", "KTP, KK", 1, Form)));
            Assert.Equal("KTP, KK", Sql("SELECT syarat FROM mslayanan WHERE layanan_id = 1"));

            // Globals.UserGrup is static and the Ui reset leaves it alone, so each listing here
            // sets it first.
            Globals.UserGrup = "1";
            _controller.GetDataLayanan(Grid, Form);
            WaitFor(() => Grid.Table.Records.Count == 1);
            Assert.False(Grid.TableDescriptor.VisibleColumns.Contains("Pegawai (Add)"));
            Assert.False(Grid.ShowGroupDropArea);

            Globals.UserGrup = "0";
            _controller.GetDataLayanan(Grid, Form);
            // The wait is on the drop area, because the grid already holds its one record from the
            // first load.
            WaitFor(() => Grid.ShowGroupDropArea);
            Assert.True(Grid.TableDescriptor.VisibleColumns.Contains("Pegawai (Add)"));
            // syarat stays hidden even for group 0.
            Assert.False(Grid.TableDescriptor.VisibleColumns.Contains("syarat"));
        }
    }
}
