/*
 * Covers the NPOI helpers and image extensions against generated data. A loopback host serves one
 * PNG, so the URL cells of a DataTable are downloaded and embedded as pictures when
 * NPOIHelper.CreateExcel builds the workbook. That workbook is then read back with NPOI and with
 * the helper's own readers, edited in place, and probed with a missing file and bad bytes. A
 * second test builds an .xls by hand to check cell value conversion, date text and headers that
 * start away from A1. A third covers verify-code images, base64 round trips, JPEG compression and
 * URL downloads, where failures give null.
 */
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using EvtaNo.Core.Common.NPOI;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace EvtaNo.Core.Common.Tests;

public class ExcelImageTests
{
    /// <summary>
    /// A solid colour picture whose known size lets later assertions recognise it once it is
    /// embedded or downloaded.
    /// </summary>
    private static byte[] Png(int width, int height, Color color)
    {
        using var bitmap = new Bitmap(width, height);
        using (var g = Graphics.FromImage(bitmap)) g.Clear(color);
        using var ms = new MemoryStream();
        bitmap.Save(ms, ImageFormat.Png);
        return ms.ToArray();
    }

    /// <summary>
    /// A loopback server handing out one PNG at /img/pic.png.
    /// </summary>
    private static Task<TestWebHost> ImageServer(byte[] png) => TestWebHost.StartAsync(_ => { },
        app => app.MapGet("/img/pic.png", () => Results.File(png, "image/png")));

    [Fact]
    public async Task NPOIHelper_CreatesAndReadsBackExcel()
    {
        var png = Png(20, 10, Color.Red);
        await using var server = await ImageServer(png);
        var url = server.Client.BaseAddress + "img/pic.png";

        var data = new DataTable();
        foreach (var column in new[] { "Name", "Kind", "Pic" }) data.Columns.Add(column);
        // The spaces around " n1 " are expected to be trimmed when the table is read back.
        data.Rows.Add(" n1 ", "A", url);
        data.Rows.Add("n2", "B", url);
        // The extra row sits at sheet row 4 with a cell merged over columns 0 and 1, leaving row 3
        // empty.
        var main = new SheetModel
        {
            SheetName = "main",
            ImageCellName = "Pic",
            TableParamsList = new List<TableParams> { new("Name", 20), new("Kind") { CellDropDownData = new[] { "A", "B" } }, new("Pic") },
            Data = data,
            RowData = new List<RowModel> { new(4, new CellModel(0, "合计") { firstRow = 4, lastRow = 4, firstCol = 0, lastCol = 1 }) }
        };
        // DicToTableParams turns each named table into a sheet model, using the header array given
        // for the same name.
        var second = new Dictionary<string, DataTable> { ["second"] = new DataTable { Columns = { "X" }, Rows = { } } };
        second["second"].Rows.Add("x1");
        var sheets = new List<SheetModel> { main };
        sheets.AddRange(second.DicToTableParams(new Dictionary<string, string[]> { ["second"] = new[] { "X" } }));
        // This picture URL is not served, so the download fails; the sheet is still written, just
        // without pictures. Its drop-down column also adds a hidden sheet.
        var broken = new DataTable { Columns = { "Pic", "Level No" } };
        broken.Rows.Add(url.Replace("pic.png", "none.png"), "L1");
        sheets.Add(new SheetModel { SheetName = "third", ImageCellName = "Pic", TableParamsList = new List<TableParams> { new("Pic"), new("Level No") { CellDropDownData = new[] { "L1" } } }, Data = broken });

        using var excel = NPOIHelper.CreateExcel(sheets);
        var bytes = excel.ToArray();

        var workbook = new HSSFWorkbook(new MemoryStream(bytes));
        // Each column with drop-down data adds a hidden sheet named after the column, placed right
        // after its own sheet, which puts the hidden sheets at indexes 1 and 4.
        Assert.Equal(new[] { "main", "Kind", "second", "third", "Level No" }, Enumerable.Range(0, workbook.NumberOfSheets).Select(workbook.GetSheetName));
        Assert.Equal(new[] { 1, 4 }, Enumerable.Range(0, workbook.NumberOfSheets).Where(workbook.IsSheetHidden));
        Assert.Empty(workbook.GetSheet("third").GetAllPictureInfos());
        Assert.Equal("B", workbook.GetSheetAt(1).GetRow(2).GetCell(0).StringCellValue);
        var sheet = workbook.GetSheetAt(0);
        Assert.Single(sheet.GetDataValidations());
        // NPOI widths are in 1/256ths of a character, so a width of 20 reads back as 5120.
        Assert.Equal(20 * 256, sheet.GetColumnWidth(0));
        Assert.Equal(((short)1, (short)2), sheet.GetMergedRegion(4, 0));
        Assert.Equal(((short)1, (short)1), sheet.GetMergedRegion(4, 1));
        var pictures = sheet.GetAllPictureInfos();
        // One picture per data row, anchored in the Pic column (index 2) at rows 1 and 2, below
        // the header row 0.
        Assert.Equal(new[] { (1, 2), (2, 2) }, pictures.Select(p => (p.MinRow, p.MinCol)));
        // Using -1 as the upper bounds is expected to return every picture on the sheet.
        Assert.Equal(2, sheet.GetAllPictureInfos(0, -1, 0, -1).Count);
        using (var embedded = Image.FromStream(new MemoryStream(pictures[1].PictureData)))
            Assert.Equal((20, 10), (embedded.Width, embedded.Height));
        Assert.Equal(".png", pictures[0].PictureType.GetExtendName());

        var uploads = new List<string>();
        // Each embedded picture and its extension go to the callback, and the returned string
        // replaces the cell value. Only the main sheet is read by default, so the two calls match
        // its two pictures.
        var table = NPOIHelper.ReadStreamToDataTable(new MemoryStream(bytes), (picture, ext) => { uploads.Add(ext); return "uploaded" + ext; });
        Assert.Equal(new[] { "Name", "Kind", "Pic" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.Equal(new object[] { "n1", "A", "uploaded.png" }, table.Rows[0].ItemArray);
        // The empty row 3 is skipped, so the extra row at sheet row 4 becomes table row 2.
        Assert.Equal("合计", table.Rows[2][0]);
        Assert.Equal(2, uploads.Count);
        Assert.Equal("x1", NPOIHelper.ReadStreamToDataTable(new MemoryStream(bytes), sheetName: "second").Rows[0][0]);

        // Keys are sheet indexes 0 to 4, and each value flattens that sheet's cells in row order,
        // with pictures replaced by the async callback's string.
        var cells = await NPOIHelper.GetExcelCells(bytes, (picture, ext) => Task.FromResult("cell" + ext));
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, cells.Keys);
        Assert.Equal(new[] { "Name", "Kind", "Pic", "n1", "A", "cell.png", "n2", "B", "cell.png", "合计" }, cells[0].Select(c => c.StringCellValue));

        // Row 1 of the second sheet has a cell only at column 0, so the first item overwrites it
        // and the second creates a cell at column 3.
        using var written = NPOIHelper.WriteExcel(new MemoryStream(bytes), new List<WriteCellDataModel>
        {
            new() { SheetName = "second", RowIndex = 1, ColumnIndex = 0, CellValue = "changed" },
            new() { SheetName = "second", RowIndex = 1, ColumnIndex = 3, CellValue = "new" }
        });
        var row = new HSSFWorkbook(written).GetSheet("second").GetRow(1);
        Assert.Equal(("changed", "new"), (row.GetCell(0).StringCellValue, row.GetCell(3).StringCellValue));

        // A missing file gives null, unreadable bytes raise the base exception with a fixed
        // message prefix, and a null column list gives null.
        Assert.Null(NPOIHelper.ReadExcelToDataTable(Path.Combine(Path.GetTempPath(), "missing.xls")));
        Assert.StartsWith("读取Excel异常", Assert.Throws<OBVOVANBaseException>(() => NPOIHelper.ReadStreamToDataTable(new MemoryStream(new byte[] { 1, 2, 3 }))).Message);
        Assert.Null(NPOIHelper.CreateExcel((List<TableParams>)null));
    }

    [Fact]
    public void NPOIExtension_ReadsCellValuesAndDates()
    {
        // The row holds a date with a yyyy-mm-dd format, a number, a boolean, the formula B2*2 and
        // an empty cell.
        var workbook = new HSSFWorkbook();
        var sheet = workbook.CreateSheet("s");
        var header = sheet.CreateRow(0);
        header.CreateCell(0).SetCellValue("When");
        header.CreateCell(1).SetCellValue("Count");
        var row = sheet.CreateRow(1);
        var date = row.CreateCell(0);
        date.SetCellValue(new DateTime(2024, 3, 4));
        date.CellStyle = workbook.CreateCellStyle();
        date.CellStyle.DataFormat = workbook.CreateDataFormat().GetFormat("yyyy-mm-dd");
        row.CreateCell(1).SetCellValue(2.5);
        row.CreateCell(2).SetCellValue(true);
        row.CreateCell(3).SetCellFormula("B2*2");
        row.CreateCell(4);
        // Evaluates the formula before saving, so GetValue is expected to give 5.0 for B2*2 when
        // B2 is 2.5.
        workbook.GetCreationHelper().CreateFormulaEvaluator().EvaluateAll();
        // The header here starts at row 1, column 1, with a gap at column 2, so the reader must
        // find headers away from A1.
        var offset = workbook.CreateSheet("offset");
        offset.CreateRow(1).CreateCell(1).SetCellValue("H1");
        offset.GetRow(1).CreateCell(3).SetCellValue("H3");
        offset.CreateRow(2).CreateCell(1).SetCellValue("v1");
        offset.GetRow(2).CreateCell(3).SetCellValue("v3");

        // The empty cell gives null, just as a null cell does.
        Assert.Equal(new object[] { 2.5, true, 5.0, null }, Enumerable.Range(1, 4).Select(i => row.GetCell(i).GetValue()));
        Assert.Null(((ICell)null).GetValue());

        // ReadExcelToDataTable takes a path, so the workbook goes to a unique temp file that is
        // deleted after both reads.
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
        using (var file = File.Create(path)) workbook.Write(file);
        var table = NPOIHelper.ReadExcelToDataTable(path);
        var shifted = NPOIHelper.ReadExcelToDataTable(path, sheetName: "offset");
        File.Delete(path);
        Assert.Equal(("v1", "v3"), (shifted.Rows[0]["H1"], shifted.Rows[0]["H3"]));
        // The date cell comes back as DateTime.ToString() in the current culture, and the number
        // as its plain text.
        Assert.Equal(new DateTime(2024, 3, 4).ToString(), table.Rows[0]["When"]);
        Assert.Equal("2.5", table.Rows[0]["Count"]);

        var headers = new[] { "a", "b" }.ArrayToTableParams();
        // The default width 2560 is 10 characters in NPOI's 1/256 units.
        Assert.Equal(new[] { ("a", 2560), ("b", 2560) }, headers.Select(h => (h.TableHeadName, h.CellWidth)));
        // A null dictionary gives an empty list rather than an exception.
        Assert.Empty(((Dictionary<string, DataTable>)null).DicToTableParams(new() { ["x"] = new[] { "a" } }));
        Assert.Equal(".jpeg", PictureType.JPEG.GetExtendName());
    }

    [Fact]
    public async Task Images_VerifyCodeConversionsAndCompression()
    {
        // The stream is rewound before decoding so Image.FromStream reads it from the start.
        var (code, stream) = VerifyCode.GetVerifyImage(5);
        Assert.Equal(5, code.Length);
        stream.Position = 0;
        using (var image = Image.FromStream(stream))
        {
            Assert.Equal(ImageFormat.Jpeg, image.RawFormat);
            Assert.Equal((90, 32), (image.Width, image.Height));
        }
        // With true as the second argument the code is digits only.
        Assert.Matches("^[0-9]{4}$", VerifyCode.GetVerifyImage(4, true).Item1);

        var png = Png(30, 20, Color.Blue);
        using (var image = Image.FromStream(new MemoryStream(png)))
        {
            Assert.Equal(ImageFormat.Png, Image.FromStream(new MemoryStream(image.ToArray())).RawFormat);
            using var back = image.ToBase64().Base64StringToImage();
            Assert.Equal((ImageFormat.Png, 30), (back.RawFormat, back.Width));
        }
        // Invalid base64 gives null, and a null image gives an empty array.
        Assert.Null("not base64!".Base64StringToImage());
        Assert.Empty(((Image)null).ToArray());

        byte[] jpeg;
        // Seeded random noise gives the same hard-to-compress JPEG on every run, so
        // CompressImage(10) can reliably be expected to more than halve it.
        using (var noisy = new Bitmap(200, 200))
        {
            var random = new Random(1);
            for (int x = 0; x < 200; x++)
                for (int y = 0; y < 200; y++)
                    noisy.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
            using var ms = new MemoryStream();
            noisy.Save(ms, ImageFormat.Jpeg);
            jpeg = ms.ToArray();
        }
        var small = jpeg.CompressImage(10);
        Assert.True(small.Length < jpeg.Length / 2, $"{small.Length} vs {jpeg.Length}");
        Assert.Equal(ImageFormat.Jpeg, Image.FromStream(new MemoryStream(small)).RawFormat);

        await using var server = await ImageServer(png);
        // The download succeeds from the loopback host. Text that is not a URL and an unmapped
        // path, which the host answers with 404, both give null.
        using var downloaded = (server.Client.BaseAddress + "img/pic.png").UrlToBitmap();
        Assert.Equal((30, 20), (downloaded.Width, downloaded.Height));
        Assert.Null("no url here".UrlToBitmap());
        Assert.Null((server.Client.BaseAddress + "missing.png").UrlToBitmap());
    }
}
