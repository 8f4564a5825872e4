using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace id.go.torlator.fenlerio.bbm.Tests
{
    /// <summary>
    /// The database, the REST stand-in's folder and the user's side of the windows: waiting for
    /// the async loaders, answering message boxes and file dialogs.
    /// </summary>
    public abstract class Ui : IDisposable
    {
        public static readonly string ServerFolder = Path.Combine(Path.GetTempPath(), "bbm-files");
        protected readonly Form Form = new Form();
        protected readonly GridGroupingControl Grid = new GridGroupingControl();

        protected Ui()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Sql(@"SET FOREIGN_KEY_CHECKS = 0;
                TRUNCATE pengguna; TRUNCATE pengguna_file; TRUNCATE mslayanan; TRUNCATE msdokumen; TRUNCATE mskapal; TRUNCATE msalat;
                TRUNCATE pengajuan; TRUNCATE pengajuan_file; TRUNCATE proses; TRUNCATE proses_file;
                INSERT INTO pengguna (nama, nik, no_telp, pd_rt, pd_rw) VALUES ('Budi', '7501', '0811', '01', '02'), ('Sari', '7502', '0812', '03', '04'), ('Operator', '7503', '0813', '05', '06');
                INSERT INTO mslayanan (nama_layanan, syarat) VALUES ('Izin Kapal', 'KTP');
                INSERT INTO msalat (nama) VALUES ('Jaring');
                INSERT INTO msdokumen (jenis_dok, nama_dok) VALUES ('2', 'Surat Izin'), ('2', 'Sertifikat');
                INSERT INTO pengajuan (pengguna_id, layanan_id, alat_id, tgl_buat) VALUES (1, 1, 1, NOW() - INTERVAL 30 HOUR), (2, 1, 1, NOW());");
            if (Directory.Exists(ServerFolder))
                Directory.Delete(ServerFolder, true);
            Form.Controls.Add(Grid);
            Form.Show();
        }

        public void Dispose()
        {
            Form.Close();
        }

        public static object Sql(string sql)
        {
            using (var conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["DbConnection"].ConnectionString))
            using (var cmd = new MySqlCommand(sql, conn))
            {
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        public static string ServerFile(string path, byte[] bytes = null)
        {
            path = Path.Combine(ServerFolder, path);
            if (bytes != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, bytes);
            }
            return path;
        }

        /// <summary>Pumps the window messages until condition holds, for 20 seconds at most.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        public static T Result<T>(Task<T> task)
        {
            WaitFor(() => task.IsCompleted);
            return task.Result;
        }

        /// <summary>The next modal window that opens is answered by answer, and its text kept.</summary>
        public static Func<string> Answer(Action<Form> answer)
        {
            string text = null;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().ToList().LastOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                timer.Stop();
                text = string.Join(" ", dialog.Controls.Cast<Control>().Select(c => c.Text)) + dialog.Text;
                answer(dialog);
            };
            timer.Start();
            return () => text;
        }

        public static Func<string> Answer(DialogResult result)
        {
            return Answer(dialog => dialog.DialogResult = result);
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>The user's click, double-click or key on the grid's first row.</summary>
        public static void UserOnRow(GridGroupingControl grid, string onMethod, EventArgs args)
        {
            var view = grid.Controls.OfType<DataGridView>().Single();
            view.Rows[0].Selected = true;
            typeof(DataGridView).GetMethod(onMethod, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null).Invoke(view, new object[] { args });
        }
    }
}
