/*
 * Writes a MemoryStream to a file in a folder under the application base directory, creating the
 * folder if needed and overwriting any file of the same name; the caller's stream is closed
 * afterwards.
 */
using System.IO;

namespace EvtaNo.Core.Common.Helper;

public class FileHelper
{
    /// <summary>
    /// 保存文件流
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="fileDirName">目录名称</param>
    public static void SaveFile(MemoryStream stream, string fileDirName, string fileName)
    {
        string dir = Path.Combine(AppContext.BaseDirectory, fileDirName);

        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        using (var f = new FileStream(Path.Combine(dir, fileName), FileMode.Create))
        {
            BinaryWriter w = new BinaryWriter(f);
            // ToArray takes the whole buffer, whatever the stream's Position.
            w.Write(stream.ToArray());
            f.Close(); stream.Close(); stream.Dispose(); f.Dispose();
        }


    }

}
