using System.Diagnostics.CodeAnalysis;

namespace EvtaNo.Core.Common.NPOI;

/// <summary>
///     表参数
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming")]
public class TableParams
{
    /// <summary>
    ///     单元格宽度要素256
    /// </summary>
    private int _cellWidth = 2560;

    /// <summary>
    ///     表名
    /// </summary>
    /// <param name="tableHeadName">列名</param>
    public TableParams(string tableHeadName)
    {
        TableHeadName = tableHeadName;
    }

    public TableParams(string tableHeadName, int cellWidth)
    {
        TableHeadName = tableHeadName;
        CellWidth = cellWidth;
    }

    /// <summary>
    ///     列名
    /// </summary>
    public string TableHeadName { get; set; }

    /// <summary>
    ///     单元格宽度
    /// </summary>
    public int CellWidth
    {
        get => _cellWidth;
        // The setter takes a width in characters and stores 256 units per character, the unit NPOI
        // column widths use. 10 becomes 2560, the default. The getter returns the stored units.
        set => _cellWidth = value * 256;
    }

    /// <summary>
    /// 下拉框数据
    /// </summary>
    public string[]? CellDropDownData { get; set; }
}
