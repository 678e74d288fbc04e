/*
 * Thin wrappers over System.IO for checking, reading and writing whole text files.
 */
using System.IO;

namespace Util
{
    public static class FileUtil
    {
        public static bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public static string ReadFileContent(string path)
        {
            return File.ReadAllText(path);
        }

        public static void WriteFileContent(string path, string content)
        {
            // A bare file name has no directory part and skips creation; otherwise missing parent
            // folders are created so the writer can open the path.
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            var ws = new StreamWriter(path);
            ws.Write(content);
            ws.Close();
        }
    }
}
