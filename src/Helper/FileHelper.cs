using System;
using System.IO;

namespace id.go.torlator.fenlerio.bbm.Helper
{
    class FileHelper
    {
        /// <summary>
        /// Writes the bytes to fileName. Errors are logged and give false.
        /// </summary>
        public bool BytesToFile(byte[] bytes, string fileName)
        {
            try
            {
                File.WriteAllBytes(fileName, bytes);
                return true;
            }
            catch (Exception e)
            {
                DebugHelper.ErrorLog("FILE", "SIMPAN", nameof(FileHelper), nameof(BytesToFile), e);
                return false;
            }
        }
    }
}
