using System;
using System.Windows.Forms;
using id.go.torlator.fenlerio.bbm.Views.Dinas;

namespace id.go.torlator.fenlerio.bbm
{
    static class Program
    {
        /// <summary>
        /// Opens the File Hasil Proses window: Program idPemohon idPengajuan idProses.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new FileHasilProses { IdPemohon = int.Parse(args[0]), IdPengajuan = int.Parse(args[1]), IdProses = int.Parse(args[2]) });
        }
    }
}
