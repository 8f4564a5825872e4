using System.Threading.Tasks;

namespace id.go.torlator.fenlerio.bbm.RestApi
{
    /// <summary>
    /// The applicants' data on the REST server.
    /// </summary>
    class InfoRest : RestClient
    {
        public Task<byte[]> DownloadIdentitas(int idPemohon, string fileName)
        {
            return GetFile($"identitas/{idPemohon}/{Name(fileName)}");
        }
    }
}
