/*
 * Base class for the UI tests. Its constructor installs a Windows Forms synchronization context,
 * resets and reseeds the MySQL tables, empties the server folder and shows a shared form holding a
 * grid. Static helpers run SQL, place files in the server folder and pump messages until a
 * condition holds. They also answer modal dialogs from a timer, because a dialog opened by the
 * code under test blocks the test thread until it closes. Parallel tests are turned off for the
 * assembly because every test shares one database, one folder and the static timer list.
 */
using System;
using System.Collections.Generic;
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
        /// <summary>
        /// Server-side files are addressed by paths relative to this folder.
        /// </summary>
        public static readonly string ServerFolder = Path.Combine(Path.GetTempPath(), "bbm-files");
        /// <summary>
        /// Kept so Dispose can stop timers still waiting for dialogs that never opened.
        /// </summary>
        private static readonly List<System.Windows.Forms.Timer> Timers = new List<System.Windows.Forms.Timer>();
        protected readonly Form Form = new Form();
        protected readonly GridGroupingControl Grid = new GridGroupingControl();

        protected Ui()
        {
            // Continuations of the controllers' awaits are posted to this thread's message queue,
            // which WaitFor pumps through DoEvents.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Foreign key checks are off so tables truncate in any order; truncating resets the
            // auto-increment ids, so seeded rows get ids 1, 2, 3 in insert order.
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

        /// <summary>
        /// Stops every armed timer and closes all open forms, including windows a test opened, so
        /// nothing carries into the next test.
        /// </summary>
        public void Dispose()
        {
            Timers.ForEach(t => t.Stop());
            Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close());
        }

        /// <summary>
        /// Opens a new connection for each call and returns the first column of the first row, or
        /// null when there is none; MySQL counts come back as long, hence the 0L comparisons.
        /// </summary>
        public static object Sql(string sql)
        {
            using (var conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["DbConnection"].ConnectionString))
            using (var cmd = new MySqlCommand(sql, conn))
            {
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Without bytes nothing is written; the full path is only returned so a test can check or
        /// read a file the code wrote.
        /// </summary>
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
            // Checked once more after the loop so a timeout fails the test.
            Assert.True(condition());
        }

        public static T Result<T>(Task<T> task)
        {
            WaitFor(() => task.IsCompleted);
            // The task is complete here, so Result doesn't block; a faulted task throws an
            // AggregateException.
            return task.Result;
        }

        /// <summary>
        /// The modal windows that open next are answered in turn, one answer each; the texts of
        /// the message boxes are kept.
        /// </summary>
        public static List<string> Answer(params Action<Form>[] answers)
        {
            var texts = new List<string>();
            var handled = new List<Form>();
            var queue = new Queue<Action<Form>>(answers);
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // handled keeps a dialog that is still closing from being answered twice; the
                // newest unanswered modal form is picked.
                var dialog = Application.OpenForms.Cast<Form>().ToList().LastOrDefault(f => f.Modal && !handled.Contains(f));
                if (dialog == null)
                    return;
                handled.Add(dialog);
                // Only forms with a private msgbox_text field yield text; others add null, so
                // texts[i] stays in step with the i-th answer.
                texts.Add(dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(dialog) as string);
                queue.Dequeue()(dialog);
                // Once the last answer is used the timer stops, so any later dialog is left open.
                if (queue.Count == 0)
                    timer.Stop();
            };
            timer.Start();
            Timers.Add(timer);
            return texts;
        }

        public static Action<Form> Reply(DialogResult result)
        {
            // Setting DialogResult on a modal form closes it with that result.
            return dialog => dialog.DialogResult = result;
        }

        /// <summary>Types path into a file dialog and confirms it.</summary>
        public static Action<Form> ChooseFile(string path)
        {
            return dialog =>
            {
                // The editable combo is taken to be the file name box.
                dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                // The button is found by its English caption.
                dialog.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            };
        }

        public static T Field<T>(object owner, string name)
        {
            // Only instance fields declared on the owner's own type are searched, so a private
            // field of a base class isn't found.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>The user's click, double-click or key on the grid's first row.</summary>
        public static void UserOnRow(GridGroupingControl grid, string onMethod, EventArgs args)
        {
            // The grid must hold exactly one DataGridView, or Single throws.
            var view = grid.Controls.OfType<DataGridView>().Single();
            WaitFor(() => view.Rows.Count > 0);
            view.Rows[0].Selected = true;
            // The protected On method matching the argument type is called by reflection, as if
            // the user had acted.
            typeof(DataGridView).GetMethod(onMethod, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null).Invoke(view, new object[] { args });
        }
    }
}
