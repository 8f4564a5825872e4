using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using id.go.torlator.fenlerio.bbm.Helper;

namespace id.go.torlator.fenlerio.bbm.RestApi
{
    /// <summary>
    /// The applications, their processes and their files on the REST server.
    /// </summary>
    class PengajuanRest : RestClient
    {
        public Task<byte[]> DownloadLampiranPengajuan(int idPengajuan, int idPemohon, string fileName)
        {
            return GetFile($"lampiran/{idPemohon}/{idPengajuan}/{Name(fileName)}");
        }

        public Task<byte[]> DownloadHasil(int idPengajuan, int idPemohon, string fileName)
        {
            return GetFile($"hasil/{idPemohon}/{idPengajuan}/{Name(fileName)}");
        }

        /// <summary>
        /// Sends the local file namaFile as the result document idHasil of the process.
        /// </summary>
        public Task<bool> UploadHasil(int idPemohon, int idPengajuan, int idProses, int idHasil, string namaFile)
        {
            return Send(HttpMethod.Post, $"hasil/{idPemohon}/{idPengajuan}/{idProses}/{idHasil}/{Name(Path.GetFileName(namaFile))}",
                () => new ByteArrayContent(File.ReadAllBytes(namaFile)));
        }

        public Task<bool> HapusHasil(int idPengguna, int idPengajuan, int idFile, string namaFile)
        {
            return Send(HttpMethod.Delete, $"hasil/{idPengguna}/{idPengajuan}/{idFile}/{Name(namaFile)}");
        }

        /// <summary>
        /// Accepts (terima) or rejects the application; an accepted one becomes a process of the
        /// logged-in user.
        /// </summary>
        public Task<bool> ProsesPengajuan(bool terima, int idPengajuan, string namaPengajuan, string pesan)
        {
            return Send(HttpMethod.Post, $"pengajuan/{idPengajuan}/{(terima ? "terima" : "tolak")}", () => new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "user_id", Globals.UserId.ToString() },
                { "nama", namaPengajuan },
                { "pesan", pesan }
            }));
        }

        public Task<bool> SelesaiProses(int idProses, string namaLayanan, string ket)
        {
            return Send(HttpMethod.Post, $"proses/{idProses}/selesai", () => new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "nama_layanan", namaLayanan },
                { "ket", ket }
            }));
        }
    }
}
