/*
 * Converts spreadsheets to and from in-memory forms with NPOI. The readers open a workbook from a
 * path, stream or byte array. They either fill a DataTable from one sheet, taking its first row as
 * column names, or collect the cells of every non-empty row per sheet index after turning each
 * into trimmed text. Both readers can replace floating pictures with the string an upload callback
 * returns. The writers build a new .xls workbook from SheetModel descriptions (header row, hidden
 * drop-down lists, data rows, an image column, merged cells), or set values into an existing
 * workbook. Either way they return a MemoryStream rewound to position 0. Read failures other than
 * OBVOVANBaseException are rethrown as that type with the message prefixed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using EvtaNo.Core.Common.NPOI;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// Every member is static and each call builds or opens its own workbook, so calls share no
    /// state.
    /// </summary>
    public class NPOIHelper
    {
        /// <summary>
        /// 读取文件为数据集
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="sheetName"></param>
        /// <param name="isFirstRowColumn"></param>
        /// <returns></returns>
        public static DataTable ReadExcelToDataTable(string fileName, Func<byte[], string, string> uploadImageFunc = null, string sheetName = null, bool isFirstRowColumn = true)
        {
            try
            {
                // A missing path returns null instead of throwing, so callers must tell null (no
                // file) from an empty table (file read, nothing in it).
                if (!File.Exists(fileName))
                {
                    return null;
                }

                // The file stream is disposed when this method returns, after
                // ReadStreamToDataTable has read it completely.
                using var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                return ReadStreamToDataTable(fileStream, uploadImageFunc, sheetName, isFirstRowColumn);
            }
            catch (OBVOVANBaseException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// 文件流读取为Excel
        /// </summary>
        /// <param name="fileStream"></param>
        /// <param name="isFirstRowColumn"></param>
        /// <returns>文件流读取为Excel</returns>
        public static DataTable ReadStreamToDataTable(Stream fileStream, Func<byte[], string, string> uploadImageFunc = null, string sheetName = null, bool isFirstRowColumn = true)
        {
            try
            {
                var dataTable = new DataTable();
                // WorkbookFactory inspects the stream content, so both .xls and .xlsx input are
                // accepted regardless of file name.
                var workbook = WorkbookFactory.Create(fileStream);
                ISheet sheet = null;
                if (!string.IsNullOrEmpty(sheetName))
                {
                    sheet = workbook.GetSheet(sheetName);
                }

                // A null, empty or unknown sheet name falls back to the first sheet, so a
                // misspelled name silently reads sheet 0 instead of failing.
                if (sheet == null)
                {
                    sheet = workbook.GetSheetAt(0);
                }


                var startRow = 0;
                if (sheet != null)
                {
                    var headerRow = sheet.GetRow(sheet.FirstRowNum);
                    // The first row sets the column count for every row, so data cells to the right
                    // of the last header cell are not read.
                    int cellCount = headerRow.LastCellNum;
                    if (isFirstRowColumn)
                    {
                        // Every column from A gets a header, blank cells too, so the columns match
                        // the cell indexes of the data rows.
                        for (int j = 0; j < cellCount; j++)
                        {
                            var cell = headerRow.GetCell(j, MissingCellPolicy.CREATE_NULL_AS_BLANK);
                            if (cell != null)
                            {
                                // An empty header cell yields an empty name, which
                                // DataColumnCollection replaces with a default ColumnN name. Two
                                // headers with the same text make Add throw, which surfaces as the
                                // wrapped read error.
                                var cellValue = cell.ToString();
                                if (cellValue != null)
                                {
                                    var column = new DataColumn(cellValue);
                                    dataTable.Columns.Add(column);
                                }
                            }
                        }
                        // Data starts right after the header row. For example, with two blank rows
                        // on top, FirstRowNum is 2 and data is read from row 3.
                        startRow = sheet.FirstRowNum + 1;
                    }
                    else
                    {
                        // Without a header every column gets a default name, and the first row is
                        // read as data.
                        for (int j = 0; j < cellCount; j++)
                        {
                            dataTable.Columns.Add(new DataColumn());
                        }
                        startRow = sheet.FirstRowNum;
                    }

                    // LastRowNum is the zero-based index of the last row, hence the inclusive
                    // bound of the loop below.
                    int rowCount = sheet.LastRowNum;
                    var isExistsImage = false;
                    var pictureList = new List<NPOI.PicturesInfo>();
                    // Pictures are only looked up when a callback is given; otherwise
                    // isExistsImage stays false and no picture is consulted.
                    if (uploadImageFunc != null)
                    {
                        pictureList = sheet.GetAllPictureInfos();
                        isExistsImage = pictureList != null && pictureList.Any();
                    }

                    for (int i = startRow; i <= rowCount; ++i)
                    {
                        IRow row = sheet.GetRow(i);
                        // Missing rows and rows with no cells (FirstCellNum is -1) are skipped.
                        // Blank rows therefore produce no DataRow, and table row positions stop
                        // matching sheet row numbers.
                        if (row == null || row.FirstCellNum < 0)
                        {
                            continue; //没有数据的行默认是null        
                        }

                        DataRow dataRow = dataTable.NewRow();
                        // Cells left of the row's first cell, and missing cells, keep DBNull. j
                        // indexes the DataRow by position, which lines up with the header columns
                        // by cell index.
                        for (int j = row.FirstCellNum; j < cellCount; ++j)
                        {
                            var cell = row.GetCell(j);
                            if (cell != null)
                            {
                                if (cell.CellType == CellType.Numeric)
                                {
                                    // Date-formatted numbers go in as DateTime objects and other
                                    // numbers as text, so one column can hold mixed value types.
                                    if (DateUtil.IsCellDateFormatted(cell))
                                    {
                                        dataRow[j] = row.GetCell(j).DateCellValue;
                                    }
                                    else
                                    {
                                        dataRow[j] = row.GetCell(j).ToString().Trim();
                                    }
                                }
                                else
                                {
                                    dataRow[j] = row.GetCell(j).ToString().Trim();
                                    // Only non-numeric cells that are blank after trimming can
                                    // take a picture, so a picture over a numeric cell is ignored.
                                    if (isExistsImage && string.IsNullOrWhiteSpace(dataRow[j].ToString()))
                                    {
                                        // A picture matches when its top-left anchor is this cell,
                                        // and i is the absolute sheet row. For example, a picture
                                        // anchored at row 4, column 2 fills dataRow[2] of the row
                                        // built from sheet row 4. The callback gets the image
                                        // bytes and an extension, and the string it returns
                                        // becomes the cell value.
                                        var picture = pictureList.FirstOrDefault(x => x.MinCol == j && x.MinRow == i);
                                        if (picture != null)
                                        {
                                            dataRow[j] = uploadImageFunc(picture.PictureData, picture.PictureType.GetExtendName());
                                        }
                                    }
                                }
                            }
                        }

                        // A row is added even when all its cells were blank, as long as the sheet
                        // row had at least one cell.
                        dataTable.Rows.Add(dataRow);
                    }
                }

                return dataTable;
            }
            catch (OBVOVANBaseException)
            {
                // Domain exceptions pass through unchanged; any other error is rewrapped with its
                // message prefixed.
                throw;
            }
            catch (Exception ex)
            {
                throw new OBVOVANBaseException("读取Excel异常：" + ex.Message, Array.Empty<object>());
            }
        }

        /// <summary>
        /// 读取文件流为Excel并返回集合
        /// </summary>
        /// <param name="fileStream"></param>
        /// <returns>读取文件流为Excel并返回集合</returns>
        public async static Task<Dictionary<int, List<ICell>>> GetExcelCells(Stream fileStream, Func<byte[], string, Task<string>> uploadImageFunc = null)
        {
            try
            {
                // The stream is not disposed here, so the caller keeps ownership of it.
                return await GetExcelCells(WorkbookFactory.Create(fileStream), uploadImageFunc);
            }
            catch (OBVOVANBaseException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new OBVOVANBaseException("读取Excel异常：" + ex.Message, Array.Empty<object>());
            }
        }

        /// <summary>
        /// 读取byte集合为Excel并返回集合
        /// </summary>
        /// <param name="byteArray"></param>
        /// <returns>读取byte集合为Excel并返回集合</returns>
        public async static Task<Dictionary<int, List<ICell>>> GetExcelCells(byte[] byteArray, Func<byte[], string, Task<string>> uploadImageFunc = null)
        {
            try
            {
                // The byte array is wrapped in a MemoryStream that is disposed once the awaited
                // read completes.
                using (var ms = new MemoryStream(byteArray))
                {
                    return await GetExcelCells(WorkbookFactory.Create(ms), uploadImageFunc);
                }
            }
            catch (OBVOVANBaseException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new OBVOVANBaseException("读取Excel异常：" + ex.Message, Array.Empty<object>());
            }
        }

        /// <summary>
        /// 读取工作簿并返回集合
        /// </summary>
        /// <param name="workbook"></param>
        /// <returns>读取工作簿并返回集合</returns>
        private async static Task<Dictionary<int, List<ICell>>> GetExcelCells(IWorkbook workbook, Func<byte[], string, Task<string>> uploadImageFunc = null)
        {
            // Maps each sheet index to that sheet's cells. Sheets skipped below leave gaps in the
            // keys, e.g. keys 0 and 2 when sheet 1 has no row 0.
            Dictionary<int, List<ICell>> keyValuePairs = new Dictionary<int, List<ICell>>();
            try
            {

                ISheet sheet = null;

                int sheetNumber = workbook.NumberOfSheets; //表数量   
                for (int sheetIndex = 0; sheetIndex < sheetNumber; sheetIndex++)
                {
                    List<ICell> listCell = new List<ICell>();
                    if ((sheetIndex > 0) || (sheet == null))
                    {
                        sheet = workbook.GetSheetAt(sheetIndex);
                    }

                    // A sheet without a row 0 is skipped entirely, even if later rows hold data.
                    if (sheet != null && sheet.GetRow(0) != null)
                    {
                        #region 读取和添加图片
                        var isExistsImage = false;
                        var pictureList = new List<NPOI.PicturesInfo>();
                        if (uploadImageFunc != null)
                        {
                            pictureList = sheet.GetAllPictureInfos();
                            isExistsImage = pictureList != null && pictureList.Any();
                        }

                        // Row 0 fixes how many columns are checked for pictures, so pictures
                        // anchored right of its last cell are never placed.
                        int cellCount = sheet.GetRow(0).LastCellNum;
                        int rowCount = sheet.LastRowNum;//表格行数  
                        for (int row = 0; row <= rowCount; row++)
                        {
                            IRow rows = sheet.GetRow(row); //读取行  
                            if (rows == null || rows.FirstCellNum < 0)
                            {
                                continue; //没有数据的行默认是null        
                            }

                            if (uploadImageFunc != null && isExistsImage)
                            {
                                // Only cells that already exist can take a picture's value; a
                                // picture over a cell that was never created is dropped.
                                for (int col = rows.FirstCellNum; col < cellCount; ++col)
                                {
                                    var cell = rows.GetCell(col);
                                    if (cell != null)
                                    {
                                        #region 处理标题行
                                        // The top-left cell of the first sheet is never replaced
                                        // by a picture.
                                        if (!(sheetIndex == 0 && row == 0 && col == 0))
                                        {
                                            if (pictureList.Exists(x => x.MinCol == col && x.MinRow == row))
                                            {
                                                var picture = pictureList.FirstOrDefault(x => x.MinCol == col && x.MinRow == row);
                                                if (picture != null)
                                                {
                                                    // Uploads run one at a time, each awaited before the
                                                    // next cell. The returned string overwrites the cell
                                                    // in the workbook itself.
                                                    var imgPath = await uploadImageFunc(picture.PictureData, picture.PictureType.GetExtendName());
                                                    cell.SetCellValue(imgPath);
                                                }
                                            }
                                        }
                                        #endregion
                                    }
                                }
                            }

                            // Every existing cell is rewritten as its trimmed display text, so
                            // numbers, dates and formulas come back as string cells and the
                            // workbook is changed in place.
                            rows.Cells.ForEach(m =>
                            {
                                m.SetCellValue(m.ToString().Trim());
                            });

                            // Cells of all rows are flattened into one list. Callers need each
                            // cell's RowIndex and ColumnIndex to rebuild the grid.
                            listCell.AddRange(rows.Cells);
                        }
                        #endregion

                        keyValuePairs.Add(sheetIndex, listCell);
                    }
                }
                return keyValuePairs;
            }
            catch (OBVOVANBaseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new OBVOVANBaseException("读取Excel异常：" + ex.Message, Array.Empty<object>());
            }
        }

        /// <summary>
        /// 创建Excel
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static MemoryStream CreateExcel(List<TableParams> list)
        {
            // A null list gives null rather than an empty workbook.
            if (list == null)
            {
                return null;
            }

            // All columns go on one sheet named "sheet1"; only the name and the column list are
            // set on the model.
            SheetModel model = new SheetModel();
            model.SheetName = "sheet1";
            model.TableParamsList = list;
            return CreateExcel(new List<SheetModel> { model });
        }

        /// <summary>
        /// 创建Excel
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static MemoryStream CreateExcel(SheetModel model)
        {
            return CreateExcel(new List<SheetModel> { model });
        }

        /// <summary>
        /// 创建Excel
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static MemoryStream CreateExcel(List<SheetModel> list)
        {
            if (list == null)
            {
                return null;
            }

            // HSSFWorkbook produces the binary .xls format, whose sheets hold at most 65536 rows.
            var workbook = new HSSFWorkbook();
            foreach (var model in list)
            {
                // Sheets are added in list order, but drop-down list sheets are created between
                // them, so workbook sheet indexes can differ from list positions.
                AddSheet(workbook, model);
            }

            var ms = new MemoryStream();                      //写入流
            workbook.Write(ms);                               //把工作簿写入流
            ms.Flush();                                       //清除缓存流
            ms.Position = 0;                                  //恢复初始位置
            // The caller owns the returned stream and must dispose it.
            return ms;
        }

        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="fileStream">文件流</param>
        /// <param name="cellInfoList">待写入单元格信息</param>
        /// <returns></returns>
        public static MemoryStream WriteExcel(Stream fileStream, List<WriteCellDataModel> cellInfoList)
        {
            try
            {
                var workbook = WorkbookFactory.Create(fileStream); //使用接口，自动识别excel2003/2007格式

                // Cells are grouped by sheet name so that each sheet is looked up once.
                var sheetNameList = cellInfoList.GroupBy(g => g.SheetName).Select(x => x.Key).ToList();
                foreach (var sheetName in sheetNameList)
                {
                    // The sheet must exist under that exact name, and each target row must already
                    // exist; only missing cells are created.
                    ISheet sheet = workbook.GetSheet(sheetName);
                    var writeDataList = cellInfoList.Where(x => x.SheetName == sheetName).ToList();
                    foreach (var writeDataItem in writeDataList)
                    {
                        ICell currentCell = sheet.GetRow(writeDataItem.RowIndex).GetCell(writeDataItem.ColumnIndex);
                        if (currentCell == null)
                        {
                            currentCell = sheet.GetRow(writeDataItem.RowIndex).CreateCell(writeDataItem.ColumnIndex);
                        }
                        currentCell.SetCellValue(writeDataItem.CellValue);
                    }
                }

                var ms = new MemoryStream();                    //写入流
                workbook.Write(ms);                          //把工作簿写入流
                ms.Flush();                                     //清除缓存流
                ms.Position = 0;                                //恢复初始位置
                // The stream holds the whole modified workbook in the input's format; the input
                // stream is left open.
                return ms;
            }
            catch (Exception ex)
            {

                throw;
            }
        }

        #region 与模板生成Excel有关的方法
        /// <summary>
        /// Lays out one sheet: header cells at StartRowNum, data rows directly below, then the
        /// merged-cell rows. Headers follow TableParamsList order, so a column's index equals its
        /// position in the list.
        /// </summary>
        private static void AddSheet(HSSFWorkbook workbook, SheetModel model)
        {
            var sheet = workbook.CreateSheet(model.SheetName);
            var headerRow = sheet.CreateRow(model.StartRowNum);
            var imageCellIndex = -1;

            var index = 0;
            foreach (var item in model.TableParamsList)
            {
                //设置列宽
                sheet.SetColumnWidth(index, item.CellWidth);
                #region 设置标题
                var currentCell = headerRow.CreateCell(index);
                // A fresh Head style (centered, 10-point font) is created for every header cell.
                currentCell.CellStyle = GetCellStyle(workbook, StyleEnum.Head);
                currentCell.SetCellValue(item.TableHeadName);
                // The image column is found by matching header text; if several headers equal
                // ImageCellName, the last one wins.
                if (!string.IsNullOrWhiteSpace(model.ImageCellName) && item.TableHeadName == model.ImageCellName)
                {
                    imageCellIndex = index;
                }
                // A drop-down column gets its own sheet named after the header text. It holds the
                // header in A1 and one value per row from A2 down.
                if (item.CellDropDownData != null)
                {
                    var cellValues = item.CellDropDownData;
                    var sheetName = item.TableHeadName;
                    // Workbook names must be unique, so the name carries this sheet's position too.
                    var dicRange = "dicRange" + workbook.GetSheetIndex(sheet) + "_" + index.ToString();
                    var dataSheet = workbook.CreateSheet(sheetName);
                    dataSheet.CreateRow(0).CreateCell(0).SetCellValue(item.TableHeadName);
                    for (int i = 0; i < cellValues.Length; i++)
                    {
                        dataSheet.CreateRow(i + 1).CreateCell(0).SetCellValue(cellValues[i]);
                    }

                    // The named range covers exactly the values: three values give $A$2:$A$4 on
                    // that sheet. Single quotes in the sheet name are doubled, as formula syntax
                    // requires. Validation refers to the list by this name, e.g. dicRange0_2 for
                    // column 2 of the first sheet.
                    var name = workbook.CreateName();
                    name.RefersToFormula = $"'{sheetName.Replace("'", "''")}'!$A$2:$A${cellValues.Length + 1}";
                    name.NameName = dicRange;

                    // Validation covers rows 1 to 65535, the last .xls row index, in this column
                    // only, whatever StartRowNum is.
                    global::NPOI.SS.Util.CellRangeAddressList regions = new global::NPOI.SS.Util.CellRangeAddressList(1, 65535, index, index);
                    global::NPOI.HSSF.UserModel.DVConstraint constraint = DVConstraint.CreateFormulaListConstraint(dicRange);

                    global::NPOI.HSSF.UserModel.HSSFDataValidation dataValidate = new HSSFDataValidation(regions, constraint);
                    sheet.AddValidationData(dataValidate);
                    // Hiding the list sheet keeps its values reachable through the named range
                    // while out of view.
                    workbook.SetSheetHidden(workbook.GetSheetIndex(dataSheet), true);
                }
                #endregion

                index++;
            }

            #region 填充数据
            if (model.Data != null)
            {
                // Data rows start right below the header. DataTable columns are placed by
                // position, not matched to header names.
                var rowIndex = model.StartRowNum + 1;
                var cellIndex = 0;
                // Downloaded image bytes are cached per sheet by URL hash, so a URL repeated over
                // many rows is fetched once.
                Dictionary<string, byte[]> cacheImage = new Dictionary<string, byte[]>();
                foreach (DataRow byRow in model.Data.Rows)
                {
                    IRow sheetRow = sheet.CreateRow(rowIndex);
                    cellIndex = 0;
                    foreach (var cellData in byRow.ItemArray)
                    {
                        var currentCell = sheetRow.CreateCell(cellIndex);
                        // 单元格图片单独插入
                        if (imageCellIndex != -1 && imageCellIndex == cellIndex)
                        {
                            // In the image column the cell stays empty and the picture is drawn
                            // over it instead.
                            var imagePath = cellData?.ToString();
                            InsertImage(workbook, sheet, imagePath, rowIndex, cellIndex, cacheImage);
                        }
                        else
                        {
                            // Every value is written as text, so numbers and dates lose their
                            // type; null becomes an empty string.
                            currentCell.SetCellValue(cellData?.ToString() ?? "");
                        }
                        cellIndex++;
                    }

                    rowIndex++;
                }
            }
            #endregion

            #region 合并表格
            //(起始行号,结束行号,起始列号,结束列号)
            if (model.RowData != null)
            {
                // Each entry writes Content at its Column, then merges the range from firstRow to
                // lastRow and firstCol to lastCol given with it. Only the top-left cell of a
                // merged range is displayed.
                foreach (var row in model.RowData)
                {
                    var sheetRow = sheet.CreateRow(row.RowNum);
                    foreach (var cell in row.CellData)
                    {
                        sheetRow.CreateCell(cell.Column).SetCellValue(cell.Content);
                        var rangeAddress = new global::NPOI.SS.Util.CellRangeAddress(cell.firstRow, cell.lastRow, cell.firstCol, cell.lastCol);
                        sheet.AddMergedRegion(rangeAddress);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Builds a new style and three fonts on every call. The base is a white fill, left and
        /// vertically centered alignment and wrapped text, and the switch then adjusts the format
        /// and font for each kind. Values without a case keep the base style with the workbook's
        /// default font.
        /// </summary>
        private static ICellStyle GetCellStyle(IWorkbook wb, StyleEnum style)
        {
            ICellStyle cellStyle = wb.CreateCellStyle();

            IFont headFont = wb.CreateFont();
            headFont.FontHeightInPoints = 10;
            headFont.FontName = "微软雅黑";

            IFont defaultFont = wb.CreateFont();
            defaultFont.FontName = "微软雅黑";

            IFont urlFont = wb.CreateFont();
            urlFont.Color = 12;
            urlFont.IsItalic = true;
            urlFont.FontName = "微软雅黑";


            cellStyle.FillForegroundColor = global::NPOI.HSSF.Util.HSSFColor.White.Index;
            cellStyle.FillBackgroundColor = global::NPOI.HSSF.Util.HSSFColor.Blue.Index;
            cellStyle.Alignment = HorizontalAlignment.Left;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            cellStyle.WrapText = true;
            cellStyle.Indention = 0;

            switch (style)
            {
                case StyleEnum.Head:
                    cellStyle.Alignment = HorizontalAlignment.Center;
                    cellStyle.SetFont(headFont);
                    break;
                case StyleEnum.Time:
                    IDataFormat timeFormat = wb.CreateDataFormat();
                    cellStyle.DataFormat = timeFormat.GetFormat("yyyy/mm/dd");
                    cellStyle.SetFont(defaultFont);
                    break;
                case StyleEnum.Number:
                    cellStyle.DataFormat = global::NPOI.HSSF.UserModel.HSSFDataFormat.GetBuiltinFormat("0.00");
                    cellStyle.SetFont(defaultFont);
                    break;
                case StyleEnum.Money:
                    IDataFormat moneyFormat = wb.CreateDataFormat();
                    cellStyle.DataFormat = moneyFormat.GetFormat("￥#,##0");
                    cellStyle.SetFont(defaultFont);
                    break;
                case StyleEnum.Url:
                    urlFont.Underline = FontUnderlineType.Single;
                    cellStyle.SetFont(urlFont);
                    break;
                case StyleEnum.Percentage:
                    cellStyle.DataFormat = global::NPOI.HSSF.UserModel.HSSFDataFormat.GetBuiltinFormat("0.00%");
                    cellStyle.SetFont(defaultFont);
                    break;
                case StyleEnum.ChineseCapital:
                    IDataFormat capitalFormat = wb.CreateDataFormat();
                    cellStyle.DataFormat = capitalFormat.GetFormat("[DbNum2][$-804]0");
                    cellStyle.SetFont(defaultFont);
                    break;
                case StyleEnum.textLength:
                    cellStyle.DataFormat = global::NPOI.HSSF.UserModel.HSSFDataFormat.GetBuiltinFormat("0.00E+00");
                    cellStyle.SetFont(defaultFont);
                    break;
                case StyleEnum.Default:
                    cellStyle.SetFont(defaultFont);
                    break;
                default:
                    break;
            }
            return cellStyle;
        }

        /// <summary>
        /// 插入图片
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="sheet"></param>
        /// <param name="imagePath"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="cacheImage"></param>
        private static void InsertImage(HSSFWorkbook workbook, ISheet sheet, string imagePath, int row, int column, Dictionary<string, byte[]> cacheImage)
        {
            // Only strings that match the pattern as http or https image URLs get a picture;
            // anything else leaves the cell empty.
            if (imagePath.RegexIsMatch("(https?:[^:<>\"]*\\/)([^:<> \"]*)(\\.((png!thumbnail)|(png)|(jpg)|))"))
            {
                var pictureType = PictureType.JPEG; //默认jpg
                // The type comes from the text after the last dot: ".png" gives PNG, ".gif" gives
                // GIF, and anything else, such as ".jpg", gives JPEG.
                var indexOf = imagePath.LastIndexOf('.');
                var imageType = imagePath.Substring(indexOf, imagePath.Length - indexOf);
                if (string.Equals(imageType, ".png", StringComparison.OrdinalIgnoreCase))
                {
                    pictureType = PictureType.PNG;
                }
                else if (string.Equals(imageType, ".gif", StringComparison.OrdinalIgnoreCase))
                {
                    pictureType = PictureType.GIF;
                }

                var md5 = Security.MD5Helper.MD5String(imagePath);
                if (!cacheImage.ContainsKey(md5))
                {
                    // The download result is cached whatever its length, so a URL is fetched once.
                    // The check below skips drawing when the result holds no bytes.
                    cacheImage.Add(md5, imagePath.UrlToBitmap().ToArray());
                }

                if (cacheImage[md5] is { Length: > 0 })
                {
                    // The bytes are added to the workbook on every insertion, even for a cached
                    // URL.
                    int iPictureIndex = workbook.AddPicture(cacheImage[md5], pictureType);
                    var patriarch = (HSSFPatriarch)sheet.CreateDrawingPatriarch();
                    // The anchor runs from the top-left of (column, row) to the top-left of
                    // (column+1, row+1), so the picture is stretched over exactly that one cell.
                    HSSFClientAnchor anchor = new HSSFClientAnchor(0, 0, 0, 0, column, row, column + 1, row + 1);
                    patriarch.CreatePicture(anchor, iPictureIndex);
                }
            }
        }
        #endregion
    }
}
