using System.Drawing;

namespace id.go.torlator.fenlerio.bbm.Helper
{
    /// <summary>
    /// The logged-in user and the windows' shared colours.
    /// </summary>
    static class Globals
    {
        public static int UserId;
        public static string UserGrup;
        public static Color PrimaryBgColor = Color.White;
    }
}
