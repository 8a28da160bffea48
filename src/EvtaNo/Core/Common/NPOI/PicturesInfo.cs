using NPOI.SS.UserModel;

namespace EvtaNo.Core.Common.NPOI;

/// <summary>
///     图片信息
/// </summary>
public class PicturesInfo
{
    /// <summary>
    /// Stores the row and column range a picture covers, with its raw bytes and picture type.
    /// PictureData can be set only through this constructor.
    /// </summary>
    public PicturesInfo(int minRow,int maxRow,int minCol,int maxCol,byte[] pictureData,PictureType pictureType)
    {
        this.MinRow = minRow;
        this.MaxRow = maxRow;
        this.MinCol = minCol;
        this.MaxCol = maxCol;
        this.PictureData = pictureData;
        this.PictureType = pictureType;
    }

    /// <summary>
    ///     起始行
    /// </summary>
    public int MinRow { get; set; }

    /// <summary>
    ///     结束行
    /// </summary>
    public int MaxRow { get; set; }

    /// <summary>
    ///     起始列
    /// </summary>
    public int MinCol { get; set; }

    /// <summary>
    ///     结束列
    /// </summary>
    public int MaxCol { get; set; }

    /// <summary>
    ///     图片数据
    /// </summary>
    public byte[] PictureData { get; private set; }

    /// <summary>
    ///     图片类型
    /// </summary>
    public PictureType PictureType { get; set; }
}
