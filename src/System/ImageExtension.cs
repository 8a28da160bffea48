/*
 * Serializes System.Drawing images to bytes or Base64 in their own raw format, and re-encodes
 * image bytes at a chosen encoder quality. ToArray relies on GetImageFormat, which maps only JPEG,
 * GIF, PNG and BMP and throws for any other format.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace System;

/// <summary>
/// 图片拓展
/// </summary>
public static class ImageExtension
{
    /// <summary>
    /// 转Base64字符串
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string ToBase64(this Image @this) => Convert.ToBase64String(ToArray(@this));

    /// <summary>
    /// 转byte数组
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static byte[] ToArray(this Image @this)
    {
        // A null image gives an empty array, so ToBase64 returns an empty string.
        if (@this == null)
        {
            return Array.Empty<byte>();
        }

        using var ms = new MemoryStream();
        @this.Save(ms, GetImageFormat(@this));
        return ms.ToArray();
    }

    /// <summary>
    /// 压缩图片质量
    /// </summary>
    /// <param name="data">原始文件</param>
    /// <param name="quality">质量（10-100）</param>
    /// <returns></returns>
    public static byte[] CompressImage(this byte[] data, long quality)
    {
        // Walks the encoders list and matches by format GUID; with no match it returns null, and
        // Save below then gets a null encoder.
        ImageCodecInfo GetEncoder(ImageFormat format)
        {
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null!;
        }

        using MemoryStream ms = new MemoryStream(data);
        using var img = Image.FromStream(ms);
        using Bitmap bitmap = new Bitmap(img);
        // Metafiles return the input array untouched.
        if (img.RawFormat.Equals(ImageFormat.Emf) || img.RawFormat.Equals(ImageFormat.Wmf))
        {
            return data;
        }
        // 获取编码器
        var encoder = GetEncoder(img.RawFormat);

        // 设置编码器参数
        var encoderParams = new EncoderParameters(1);
        // The encoder matches the source format, so quality only takes effect where that encoder
        // reads Encoder.Quality, as the JPEG encoder does.
        var qualityParameter = new EncoderParameter(Encoder.Quality, quality);
        encoderParams.Param[0] = qualityParameter;
        using MemoryStream output = new MemoryStream();
        // The Bitmap copy is what gets saved, not the image read from the stream.
        bitmap.Save(output, encoder, encoderParams);
        encoderParams.Dispose();
        qualityParameter.Dispose();
        return output.ToArray();
    }

    private static ImageFormat GetImageFormat(Image image)
    {
        if (image.RawFormat.Equals(ImageFormat.Jpeg))
            return ImageFormat.Jpeg;

        if (image.RawFormat.Equals(ImageFormat.Gif))
            return ImageFormat.Gif;

        if (image.RawFormat.Equals(ImageFormat.Png))
            return ImageFormat.Png;

        // MemoryBmp, the format of bitmaps built in memory, is saved as BMP.
        if (image.RawFormat.Equals(ImageFormat.Bmp) || image.RawFormat.Equals(ImageFormat.MemoryBmp))
            return ImageFormat.Bmp;

        // Formats such as TIFF or icons end here.
        throw new Exception("未处理的图片类型");
    }
}
