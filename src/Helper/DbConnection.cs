using System.Configuration;
using MySql.Data.MySqlClient;

namespace id.go.torlator.fenlerio.bbm.Helper
{
    /// <summary>
    /// Base of the controllers and helpers that read the database: every call opens its own
    /// connection with the connection string "DbConnection" in App.config.
    /// </summary>
    class DbConnection
    {
        protected MySqlConnection GetDbConnection()
        {
            return new MySqlConnection(ConfigurationManager.ConnectionStrings["DbConnection"].ConnectionString);
        }
    }
}
