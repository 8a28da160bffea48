/*
 * Zips a folder under the application base directory into a zip file beside it and returns the
 * zip's bytes in a new MemoryStream; any exception inside the try yields null.
 */
using System.IO;
using System.IO.Compression;

namespace EvtaNo.Core.Common.Helper;

/// <summary>
///     压缩文件/文件夹，保存到磁盘
/// </summary>
public class ZipHelper
{
    /// <summary>
    ///     压缩文件夹，保存到文件夹
    /// </summary>
    /// <param name="directoryName">目录名称</param>
    /// <param name="sourceDirectoryName">压缩文件夹全名。例如：d:\TestFolder</param>
    /// <param name="compressedFileName">保存文件名称</param>
    /// <returns>文件流</returns>
    public static Stream?ZipDirectory(string directoryName, string sourceDirectoryName, string compressedFileName)
    {
        Check.NotEmpty(directoryName, nameof(directoryName));
        Check.NotEmpty(sourceDirectoryName, nameof(sourceDirectoryName));
        Check.NotEmpty(compressedFileName, nameof(compressedFileName));
        try
        {
            // Both paths are resolved under directoryName, e.g. ("exports", "batch", "batch.zip")
            // zips <base>/exports/batch into <base>/exports/batch.zip.
            sourceDirectoryName = Path.Combine(AppContext.BaseDirectory, directoryName, sourceDirectoryName);
            string filePath = Path.Combine(AppContext.BaseDirectory, directoryName, compressedFileName);

            // A zip left by an earlier call is replaced.
            File.Delete(filePath);
            ZipFile.CreateFromDirectory(sourceDirectoryName, filePath);
            return new MemoryStream(File.ReadAllBytes(filePath));
        }
        catch (Exception)
        {
        }

        return null;
    }


}
