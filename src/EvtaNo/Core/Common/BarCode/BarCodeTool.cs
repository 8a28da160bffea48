/*
 * Turns text into barcode image bytes by two independent routes. One overload renders with
 * BarcodeLib, taking a font, a label position and a symbology that GetType and GetLabelPosition
 * map from strings. The other renders with ZXing and picks its format from a lowercased string
 * itself. Both return an empty array for null, empty or whitespace text.
 */
using System.Drawing;
using System.Drawing.Imaging;
using BarcodeLib;
using ZXing;
using ZXing.Common;
using ZXing.ZKWeb;

namespace EvtaNo.Core.Common.BarCode;

public class BarCodeTool
{
    /// <summary>
    ///     生成条形码
    /// </summary>
    /// <param name="text">需要生成的字符串</param>
    /// <param name="width">条形码的宽度</param>
    /// <param name="height">条形码的高度</param>
    /// <param name="format">条形码的类型</param>
    /// <returns></returns>
    public static byte[] CreateBarCode(string text, int width, int height, Font labelFont, LabelPositions labelPosition,
        TYPE format, bool isShowText = true)
    {
        // Blank input returns before any encoder is created, so callers get zero bytes and no
        // image is drawn.
        if (string.IsNullOrWhiteSpace(text))
        {
            return Array.Empty<byte>();
        }

        var obj = new Barcode
        {
            //宽度
            Width = width,
            //高度
            Height = height,
            //设置条形码背景颜色
            BackColor = Color.White,
            //设置条形码前景颜色
            ForeColor = Color.Black,
            //设置条形码条子宽度
            BarWidth = 2,
            //设置条形码对齐方式
            Alignment = AlignmentPositions.CENTER,
            //设置是否显示条码内容
            IncludeLabel = isShowText,
            //设置条码内容字体
            LabelFont = labelFont,
            //设置条码内容位置
            LabelPosition = labelPosition,
            //设置输出图像格式
            ImageFormat = ImageFormat.Bmp,
        };
        using Image img = obj.Encode(format, text);
        // The image is disposed by the using declaration once ToArray has turned it into bytes.
        return img.ToArray();
    }

    /// <summary>
    /// Names match exactly and case-sensitively, so any unknown name, including lowercase forms
    /// like "code39", falls back to CODE128; the ZXing overload lowercases its input instead.
    /// </summary>
    public static TYPE GetType(string formatStr)
    {
        return formatStr switch
        {
            "Code128" => TYPE.CODE128B,
            "Code39" => TYPE.CODE39,
            "GS1-128" => TYPE.EAN13,
            "Codabar" => TYPE.Codabar,
            _ => TYPE.CODE128
        };
    }

    /// <summary>
    /// Only bottom positions are reachable, and an unrecognised string gets BOTTOMCENTER, the same
    /// as "center".
    /// </summary>
    public static LabelPositions GetLabelPosition(string labelPositionStr)
    {
        return labelPositionStr switch
        {
            "center" => LabelPositions.BOTTOMCENTER,
            "left" => LabelPositions.BOTTOMLEFT,
            "right" => LabelPositions.BOTTOMRIGHT,
            _ => LabelPositions.BOTTOMCENTER
        };
    }

    /// <summary>
    ///     生成条形码
    /// </summary>
    /// <param name="text">需要生成的字符串</param>
    /// <param name="width">条形码的宽度</param>
    /// <param name="height">条形码的高度</param>
    /// <param name="p_Code">条形码编码格式</param>
    /// <returns></returns>
    public static byte[] CreateBarCode(string text, int width, int height,
        string p_Code = "", bool isShowText = true)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return Array.Empty<byte>();
        }

        // Matching uses the lowercased code, so "CODE39" and "Code39" both select CODE_39, and the
        // empty default ends in CODE_128; p_Code must not be null because it is lowercased.
        BarcodeFormat c = p_Code.ToLower() switch
        {
            //Code 128 - 自设长度的连续性ASCII字母数字条码
            "code128" => BarcodeFormat.CODE_128,
            //Code 39 - 此条形码有43个字符的编码, 采用名为Modulo 43的校验和算法
            "code39" => BarcodeFormat.CODE_39,
            // 店招码
            "gs1-128" => BarcodeFormat.CODE_128,
            //CodaBar - 这是一个老的美国邮政码, 有时被用在照片实验室里. 其代号系统称Monarch
            "codabar" => BarcodeFormat.CODABAR,
            _ => BarcodeFormat.CODE_128
        };
        // "gs1-128" shares CODE_128 with "code128" and differs only in that GS1Format is switched
        // on; PureBarcode is the inverse of isShowText, so false hides the text.
        var writer = new BarcodeWriter
        {
            Format = c,
            Options = new EncodingOptions
            {
                //宽度
                Width = width,
                //高度
                Height = height,
                //边界
                Margin = 2,
                //是否显示文字
                PureBarcode = !isShowText,
                GS1Format = p_Code.ToLower() == "gs1-128"
            }
        };
        // The bitmap is released when the method returns, after its bytes are taken.
        using var bitmap = writer.Write(text);
        return bitmap.ToArray();
    }
}
