/*
 * Wraps a stream as a download result with a generic binary content type and the given file name;
 * the framework disposes the stream after writing it.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;
using System.IO;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 流扩展
    /// </summary>
    public static class StreamExtension
    {
        public static FileStreamResult ExportFileStream(this Stream stream, string fileName)
        {
            return new FileStreamResult(stream, new MediaTypeHeaderValue("application/octet-stream"))
            {
                FileDownloadName = fileName
            };
        }
    }
}
