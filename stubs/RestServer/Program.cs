// Stand-in for the office's REST server, which is not part of this repository. It answers the
// calls of InfoRest and PengajuanRest at the ApiUrl of the App.config given as its argument: it
// keeps the files in a folder (identitas/, lampiran/ and hasil/ under bbm-files in the temp
// folder) and writes the MariaDB tables that the stored procedures read.
using System.Net;
using System.Web;
using System.Xml.Linq;
using MySql.Data.MySqlClient;

var settings = XDocument.Load(args[0]).Descendants("add").ToList();
var url = settings.First(e => (string)e.Attribute("key") == "ApiUrl").Attribute("value")!.Value;
var connectionString = settings.First(e => (string)e.Attribute("name") == "DbConnection").Attribute("connectionString")!.Value;
var folder = Path.Combine(Path.GetTempPath(), "bbm-files");

var listener = new HttpListener();
listener.Prefixes.Add(url);
listener.Start();
Console.WriteLine($"REST stand-in at {url}, files in {folder}");
while (true)
{
    var context = listener.GetContext();
    try
    {
        context.Response.StatusCode = Handle(context.Request, context.Response);
    }
    catch (Exception e)
    {
        Console.WriteLine(e);
        context.Response.StatusCode = 500;
    }
    context.Response.Close();
}

int Handle(HttpListenerRequest request, HttpListenerResponse response)
{
    // Every part of the path is a plain name, so no request reaches outside the folder.
    var parts = request.Url!.AbsolutePath.Trim('/').Split('/').Select(p => Path.GetFileName(Uri.UnescapeDataString(p))).ToArray();
    var body = new MemoryStream();
    request.InputStream.CopyTo(body);
    var form = HttpUtility.ParseQueryString(request.HttpMethod == "POST" && parts[0] != "hasil" ? System.Text.Encoding.UTF8.GetString(body.ToArray()) : "");

    switch (request.HttpMethod, parts[0], parts.Length)
    {
        // identitas/{pemohon}/{name}, lampiran/{pemohon}/{pengajuan}/{name}, hasil/{pemohon}/{pengajuan}/{name}
        case ("GET", _, _):
            var file = Path.Combine([folder, .. parts]);
            if (!File.Exists(file))
                return 404;
            var bytes = File.ReadAllBytes(file);
            response.OutputStream.Write(bytes);
            return 200;

        // hasil/{pemohon}/{pengajuan}/{proses}/{dok}/{name}: kept as {dok}_{name}
        case ("POST", "hasil", 6):
            var name = $"{parts[4]}_{parts[5]}";
            Directory.CreateDirectory(Path.Combine(folder, "hasil", parts[1], parts[2]));
            File.WriteAllBytes(Path.Combine(folder, "hasil", parts[1], parts[2], name), body.ToArray());
            Execute("INSERT INTO proses_file (proses_id, dok_id, file_name, file_ext) VALUES (@proses, @dok, @name, @ext)",
                ("@proses", parts[3]), ("@dok", parts[4]), ("@name", name), ("@ext", Path.GetExtension(name).TrimStart('.')));
            return 201;

        // hasil/{pemohon}/{pengajuan}/{file_id}/{name}
        case ("DELETE", "hasil", 5):
            if (Execute("DELETE FROM proses_file WHERE file_id = @id AND file_name = @name", ("@id", parts[3]), ("@name", parts[4])) == 0)
                return 404;
            File.Delete(Path.Combine(folder, "hasil", parts[1], parts[2], parts[4]));
            return 200;

        // pengajuan/{id}/terima: the application becomes a process of user_id
        case ("POST", "pengajuan", 3) when parts[2] == "terima":
            if (Execute("UPDATE pengajuan SET status = 'P', pesan = @pesan WHERE pengajuan_id = @id AND status = 'M'", ("@id", parts[1]), ("@pesan", form["pesan"])) == 0)
                return 409;
            Execute("INSERT INTO proses (pengajuan_id, pengguna_id) VALUES (@id, @user)", ("@id", parts[1]), ("@user", form["user_id"]));
            return 200;

        case ("POST", "pengajuan", 3) when parts[2] == "tolak":
            return Execute("UPDATE pengajuan SET status = 'X', pesan = @pesan WHERE pengajuan_id = @id AND status = 'M'", ("@id", parts[1]), ("@pesan", form["pesan"])) == 0 ? 409 : 200;

        // proses/{id}/selesai
        case ("POST", "proses", 3) when parts[2] == "selesai":
            return Execute("UPDATE proses p JOIN pengajuan j ON j.pengajuan_id = p.pengajuan_id SET p.status = 'S', p.tgl_selesai = NOW(), p.ket = @ket, j.status = 'S' WHERE p.proses_id = @id AND p.status = 'P'",
                ("@id", parts[1]), ("@ket", form["ket"])) == 0 ? 409 : 200;
    }
    return 404;
}

int Execute(string sql, params (string Name, object Value)[] parameters)
{
    using var conn = new MySqlConnection(connectionString);
    using var cmd = new MySqlCommand(sql, conn);
    foreach (var (name, value) in parameters)
        cmd.Parameters.AddWithValue(name, value);
    conn.Open();
    return cmd.ExecuteNonQuery();
}
