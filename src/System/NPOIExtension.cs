/*
 * Helpers built on NPOI for spreadsheet import and export. Header strings and DataTables are
 * turned into the sheet and column descriptors the export side uses. On the import side, the
 * helpers read cell values and merged-region sizes, and they collect embedded pictures together
 * with their anchor rows and columns. Picture lookup dispatches on the sheet's concrete type, .xls
 * (HSSF) or .xlsx (XSSF). Both paths share a single rectangle test that decides whether a picture
 * is fully inside a row/column range or only overlaps it.
 */
using System.Data;
using EvtaNo.Core.Common.NPOI;

namespace System
{
    /// <summary>
    /// NPOI扩展
    /// </summary>
    public static class NPOIExtension
    {
        /// <summary>
        /// string数组转换为list<NpoiTableParams>
        /// </summary>
        /// <param name="this"></param>
        /// <returns></returns>
        public static List<TableParams> ArrayToTableParams(this string[] @this)
        {
            // One TableParams per header string, in array order.
            var list = new List<TableParams>();
            foreach (var item in @this)
            {
                list.Add(new TableParams(item));
            }
            return list;
        }

        /// <summary>
        /// dic转换为list<NpoiTableParams>
        /// </summary>
        /// <param name="this"></param>
        /// <param name="tableHeader"></param>
        /// <returns></returns>
        public static List<SheetModel> DicToTableParams(this Dictionary<string, DataTable> @this, Dictionary<string, string[]> tableHeader)
        {
            // Sheets follow the order of tableHeader, not the order of the data dictionary. Every
            // header key must also be a key of the data dictionary, because the indexer lookup
            // below throws KeyNotFoundException otherwise.
            List<SheetModel> sheetModelList = new();
            foreach (var item in tableHeader)
            {
                List<TableParams> tableParams = new();
                foreach (var i in item.Value)
                {
                    tableParams.Add(new TableParams(i));
                }

                // A null data dictionary produces an empty list, although the header loop still
                // runs.
                if (@this != null)
                {
                    sheetModelList.Add(new SheetModel
                    {
                        SheetName = item.Key,
                        TableParamsList = tableParams,
                        Data = @this[item.Key]                        
                    });
                }                
            }
            return sheetModelList;
        }

        #region 图片相关

        /// <summary>
        /// 获取Sheet中所有图片信息,完全包含于表范围内的内容
        /// </summary>
        /// <param name="sheet">当前Sheet</param>
        public static List<PicturesInfo> GetAllPictureInfos(this NPOI.SS.UserModel.ISheet sheet)
        {
            // Passing null for every bound makes each bound default to the picture's own edges, so
            // every anchored picture passes the containment test.
            return GetAllPictureInfos(sheet, null, null, null, null, true);
        }

        /// <summary>
        /// 获取Sheet中所有图片信息
        /// </summary>
        /// <param name="sheet">当前Sheet</param>
        /// <param name="minRow">最小行数:-1代表没有最小值限制,null代表使用系统最小值限制</param>
        /// <param name="maxRow">最大行数:-1代表没有最大值限制,null代表使用系统最大值限制</param>
        /// <param name="minCol">最小列数:-1代表没有最小值限制,null代表使用系统最小值限制</param>
        /// <param name="maxCol">最大列数:-1代表没有最大值限制,null代表使用最大值限制</param>
        /// <param name="onlyInternal">仅内部：默认仅适用在Range范围内,传false则当图片有一部分在Range范围内满足条件则返回</param>
        /// <returns></returns>
        public static List<PicturesInfo> GetAllPictureInfos(this NPOI.SS.UserModel.ISheet sheet, int? minRow, int? maxRow, int? minCol, int? maxCol, bool onlyInternal = true)
        {
            // Any sheet that is neither HSSF nor XSSF is rejected with an exception.
            if (sheet is NPOI.HSSF.UserModel.HSSFSheet hssfSheet)
            {
                return GetAllPictureInfos(hssfSheet, minRow, maxRow, minCol, maxCol, onlyInternal);
            }
            else if (sheet is NPOI.XSSF.UserModel.XSSFSheet xssfSheet)
            {
                return GetAllPictureInfos(xssfSheet, minRow, maxRow, minCol, maxCol, onlyInternal);
            }
            else { throw new Exception("未处理类型，没有为该类型添加：GetAllPicturesInfos()扩展方法！"); }
        }

        private static List<PicturesInfo> GetAllPictureInfos(NPOI.HSSF.UserModel.HSSFSheet sheet, int? minRow, int? maxRow, int? minCol, int? maxCol, bool onlyInternal)
        {
            var pictures = new List<PicturesInfo>();

            // If the sheet has no drawing patriarch, the result is an empty list. Only the
            // patriarch's direct children are examined, and shapes without an HSSFClientAnchor are
            // skipped.
            if (sheet.DrawingPatriarch is NPOI.HSSF.UserModel.HSSFShapeContainer patriarch)
            {
                foreach (NPOI.HSSF.UserModel.HSSFShape shape in patriarch.Children)
                {
                    if (shape is NPOI.HSSF.UserModel.HSSFPicture picture && shape.Anchor is NPOI.HSSF.UserModel.HSSFClientAnchor anchor)
                    {
                        if (IsInternalOrIntersect(minRow, maxRow, minCol, maxCol, anchor.Row1, anchor.Row2, anchor.Col1, anchor.Col2, onlyInternal))
                        {
                            var pictureData = new PicturesInfo(anchor.Row1, anchor.Row2, anchor.Col1, anchor.Col2, picture.PictureData.Data, picture.PictureData.PictureType);
                            pictures.Add(pictureData);
                        }
                    }
                }
            }
            return pictures;
        }


        private static List<PicturesInfo> GetAllPictureInfos(NPOI.XSSF.UserModel.XSSFSheet sheet, int? minRow, int? maxRow, int? minCol, int? maxCol, bool onlyInternal)
        {
            var pictures = new List<PicturesInfo>();

            // XSSF stores drawings as related document parts, so the sheet's relations are scanned
            // for XSSFDrawing parts.
            foreach (NPOI.POIXMLDocumentPart relation in sheet.GetRelations())
            {
                if (relation is NPOI.XSSF.UserModel.XSSFDrawing drawing)
                {
                    foreach (NPOI.XSSF.UserModel.XSSFShape shape in drawing.GetShapes())
                    {
                        if (shape is NPOI.XSSF.UserModel.XSSFPicture picture)
                        {
                            NPOI.SS.UserModel.IClientAnchor anchor;
                            // GetPreferredSize computes the anchor from the picture. A
                            // NullReferenceException here is turned into a business exception that
                            // tells the user how to re-insert the picture.
                            try { anchor = picture.GetPreferredSize(); } catch (NullReferenceException) { throw new EvtaNo.Core.Common.OBVOVANBaseException("插入图片方式错误：请将图片设置嵌入单元格再切换为浮动图片"); }
                            if (IsInternalOrIntersect(minRow, maxRow, minCol, maxCol, anchor.Row1, anchor.Row2, anchor.Col1, anchor.Col2, onlyInternal))
                            {
                                var pictureData = new PicturesInfo(anchor.Row1, anchor.Row2, anchor.Col1, anchor.Col2, picture.PictureData.Data, picture.PictureData.PictureType);
                                pictures.Add(pictureData);
                            }
                        }
                    }
                }
            }
            return pictures;
        }

        /// <summary>
        /// 判断是否完全在范围之内或者与范围相交
        /// </summary>
        /// <param name="rangeMinRow"></param>
        /// <param name="rangeMaxRow"></param>
        /// <param name="rangeMinCol"></param>
        /// <param name="rangeMaxCol"></param>
        /// <param name="pictureMinRow"></param>
        /// <param name="pictureMaxRow"></param>
        /// <param name="pictureMinCol"></param>
        /// <param name="pictureMaxCol"></param>
        /// <param name="onlyInternal"></param>
        /// <returns></returns>
        private static bool IsInternalOrIntersect(int? rangeMinRow, int? rangeMaxRow, int? rangeMinCol, int? rangeMaxCol, int pictureMinRow, int pictureMaxRow, int pictureMinCol, int pictureMaxCol, bool onlyInternal)
        {
            // A null bound takes the picture's own edge, so that side never excludes the picture.
            // A minimum of -1 is left as it is, and because it is at or below every row or column
            // index it imposes no limit either.
            rangeMinRow ??= pictureMinRow;
            rangeMaxRow ??= pictureMaxRow;
            rangeMinCol ??= pictureMinCol;
            rangeMaxCol ??= pictureMaxCol;
            // -1 for a maximum means no upper limit.
            if (rangeMaxRow == -1) rangeMaxRow = pictureMaxRow;
            if (rangeMaxCol == -1) rangeMaxCol = pictureMaxCol;

            //完全包含于范围之内
            if (onlyInternal)
            {
                // Containment is inclusive on every edge. A picture whose rows and columns exactly
                // match the range counts as inside.
                return rangeMinRow <= pictureMinRow && rangeMaxRow >= pictureMaxRow && rangeMinCol <= pictureMinCol && rangeMaxCol >= pictureMaxCol;
            }

            //行和列方向上均相交：rangeMaxRow 范围最大，rangeMinRow范围最小，pictureMaxRow 图片最大，pictureMinRow图片最小
            return Math.Abs((rangeMaxRow - rangeMinRow).GetValueOrDefault()) + Math.Abs(pictureMaxRow - pictureMinRow) >= Math.Abs((rangeMaxRow + rangeMinRow - pictureMaxRow - pictureMinRow).GetValueOrDefault()) && Math.Abs((rangeMaxCol - rangeMinCol).GetValueOrDefault()) + Math.Abs(pictureMaxCol - pictureMinCol) >= Math.Abs((rangeMaxCol + rangeMinCol - pictureMaxCol - pictureMinCol).GetValueOrDefault());

        }


        #endregion  //图片相关

        /// <summary>
        /// 获取单元格数据
        /// </summary>
        /// <param name="this">单元格</param>
        /// <returns>数据</returns>
        public static object GetValue(this NPOI.SS.UserModel.ICell @this)
        {
            // A missing cell and a Blank cell both give null. Unknown types and empty formula
            // results give string.Empty instead, so callers see two different "empty" values.
            if (@this == null) { return null; }
            switch (@this.CellType)
            {
                case NPOI.SS.UserModel.CellType.Blank:
                    return null;
                case NPOI.SS.UserModel.CellType.Boolean:
                    return @this.BooleanCellValue;
                case NPOI.SS.UserModel.CellType.Numeric:
                    // Numeric cells, dates included, come back as double, with no date conversion.
                    return @this.NumericCellValue;
                case NPOI.SS.UserModel.CellType.String:
                    return @this.StringCellValue;
                case NPOI.SS.UserModel.CellType.Error:
                    return @this.ErrorCellValue;
                case NPOI.SS.UserModel.CellType.Formula:
                    {
                        // Formulas are not re-evaluated. The value cached in the file is returned
                        // according to its cached type.
                        switch (@this.CachedFormulaResultType)
                        {
                            case NPOI.SS.UserModel.CellType.Boolean:
                                return @this.BooleanCellValue;
                            case NPOI.SS.UserModel.CellType.Error:
                                return @this.ErrorCellValue;
                            case NPOI.SS.UserModel.CellType.Numeric:
                                return @this.NumericCellValue;
                            case NPOI.SS.UserModel.CellType.String:
                                return @this.StringCellValue;
                            case NPOI.SS.UserModel.CellType.Blank:
                            case NPOI.SS.UserModel.CellType.Formula:
                            case NPOI.SS.UserModel.CellType.Unknown:
                            default:
                                return string.Empty;
                        }
                    }
                case NPOI.SS.UserModel.CellType.Unknown:
                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// 返回表格单元格（基于左上角坐标开始）所属合并区域的行数和列数
        /// </summary>
        /// <param name="sheet">sheet</param>
        /// <param name="rowIndex">行坐标</param>
        /// <param name="colIndex">列坐标</param>
        /// <returns></returns>
        public static (short rowNum, short colNum) GetMergedRegion(this NPOI.SS.UserModel.ISheet sheet, int rowIndex, int colIndex)
        {
            short rowNum = 1;
            short colNum = 1;

            // Merged regions are scanned in order, and the first region whose top-left corner is
            // exactly (rowIndex, colIndex) wins.
            for (int i = 0, length = sheet.NumMergedRegions; i < length; i++)
            {
                var cellRangeAddress = sheet.GetMergedRegion(i);

                if (cellRangeAddress.FirstRow == rowIndex && cellRangeAddress.FirstColumn == colIndex)
                {
                    rowNum = (short)(cellRangeAddress.LastRow - cellRangeAddress.FirstRow + 1);
                    colNum = (short)(cellRangeAddress.LastColumn - cellRangeAddress.FirstColumn + 1);
                    break;
                }
            }
            // A cell that is not the top-left corner of any region, including a cell inside a
            // merged region, gives (1, 1).
            return (rowNum, colNum);
        }

        /// <summary>
        /// 返回后缀名
        /// </summary>
        /// <param name="this"></param>
        /// <returns></returns>

        public static string GetExtendName(this NPOI.SS.UserModel.PictureType @this)
        {
            // The enum's integer value indexes this array directly, so the array order must match
            // the enum numbering. A value past the end throws IndexOutOfRangeException.
            var extends = new[] { "", "", ".emf", ".wmf", ".pict", ".jpeg", ".png", ".dib", ".gif", ".tiff", ".eps", ".bmp", ".wpg" };
            return extends[(int)@this];
        }
    }
}
