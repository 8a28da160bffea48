using System.Diagnostics.CodeAnalysis;

namespace EvtaNo.Core.Common.NPOI;

/// <summary>
///     单元格数据
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming")]
public class WriteCellDataModel
{
    /// <summary>
    ///     sheet页面索引
    /// </summary>
    public int SheetIndex { get; set; }

    /// <summary>
    ///     sheet页面名称
    /// </summary>
    public string? SheetName { get; set; }

    /// <summary>
    ///     列索引
    /// </summary>
    public int ColumnIndex { get; set; }

    /// <summary>
    ///     行索引
    /// </summary>
    public int RowIndex { get; set; }

    /// <summary>
    ///     单元格值
    /// </summary>
    public string? CellValue { get; set; }
}
