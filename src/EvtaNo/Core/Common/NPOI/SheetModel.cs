using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace EvtaNo.Core.Common.NPOI;

/// <summary>
///     sheet参数
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming")]
public class SheetModel
{
    /// <summary>
    ///     Sheet表名
    /// </summary>
    public string? SheetName { get; set; }

    /// <summary>
    ///     图片所在的单元格名称
    /// </summary>
    public string? ImageCellName { get; set; }

    /// <summary>
    ///     表信息
    /// </summary>
    public List<TableParams>? TableParamsList { get; set; }

    /// <summary>
    ///     起始行
    /// </summary>
    public int StartRowNum { get; set; } = 0;

    /// <summary>
    ///     数据源
    /// </summary>
    public DataTable? Data { get; set; }

    /// <summary>
    ///     行数据
    /// </summary>
    public List<RowModel>? RowData { get; set; }
}

/// <summary>
/// 行数据
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming")]
public class RowModel
{
    /// <summary>
    /// CellData stays null until assigned when this constructor is used.
    /// </summary>
    public RowModel()
    {
    }

    /// <summary>
    /// Shorthand for a row holding a single cell.
    /// </summary>
    public RowModel(int rowNum,CellModel cellData)
    {
        this.RowNum = rowNum;
        this.CellData = new List<CellModel?> { cellData };
    } 
    public RowModel(int rowNum,List<CellModel?> cellData)
    {
        this.RowNum = rowNum;
        this.CellData = cellData;
    }

    /// <summary>
    /// 行数
    /// </summary>
    public int RowNum { get; set; }

    /// <summary>
    /// 单元格数据
    /// </summary>
    public List<CellModel?> CellData { get; set; }
}

/// <summary>
/// 单元格数据
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming")]
public class CellModel
{
    public CellModel()
    {
    }

    /// <summary>
    /// Sets only column and content. firstRow, lastRow, firstCol and lastCol stay 0 and are
    /// relative to the row.
    /// </summary>
    public CellModel(int column,string content)
    {
        this.Column = column;
        this.Content = content;
    }
    /// <summary>
    /// 起始列
    /// </summary>
    public int Column { get; set; }
    /// <summary>
    /// 单元格内容
    /// </summary>
    public string? Content { get; set; }
    /// <summary>
    /// 起始行(相对行数)
    /// </summary>
    public int firstRow { get; set; }
    /// <summary>
    /// 结束行(相对行数)
    /// </summary>
    public int lastRow { get; set; }
    /// <summary>
    /// 起始列(相对行数)
    /// </summary>
    public int firstCol { get; set; }
    /// <summary>
    /// 结束列(相对行数)
    /// </summary>
    public int lastCol { get; set; }
}
