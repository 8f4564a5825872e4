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
        private readonly FileHasilProses _window = new FileHasilProses { IdPemohon = 1, IdPengajuan = 1, IdProses = 1 };
        private GridGroupingControl DataGGC => Field<GridGroupingControl>(_window, "DataGGC");
        private ComboBox ComboJenisFile => Field<ComboBox>(_window, "ComboJenisFile");

        public FileHasilProsesTests()
        {
            Sql("UPDATE pengajuan SET status = 'P' WHERE pengajuan_id = 1; INSERT INTO proses (pengajuan_id, pengguna_id) VALUES (1, 3);");
        }

        private void Open()
        {
            _window.Show();
            WaitFor(() => ComboJenisFile.DataSource != null && _window.UseWaitCursor == false);
        }

        [Fact]
        public void Open_ListsTheProcessFiles_AndTheTypesStillToUpload()
        {
            Sql("INSERT INTO proses_file (proses_id, dok_id, file_name, file_ext) VALUES (1, 2, '2_sertifikat.pdf', 'pdf');");

            Open();

            WaitFor(() => DataGGC.Visible);
            Assert.Equal(1, DataGGC.TableModel.RowCount);
            Assert.False(DataGGC.TableDescriptor.VisibleColumns.Contains("file_name"));
            Assert.True(DataGGC.TableDescriptor.VisibleColumns.Contains("Hasil Dokumen"));
            Assert.Equal(new[] { "Surat Izin" }, ComboJenisFile.Items.Cast<System.Data.DataRowView>().Select(r => r["nama_dok"]));
            Assert.Equal(-1, ComboJenisFile.SelectedIndex);
        }
    }
}
