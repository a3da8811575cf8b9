/*
 * Runs the real converters on a rendered page and opens their output with the Open XML SDK or
 * PDFsharp. Each instance creates its own temporary folder and deletes it recursively in Dispose,
 * and xUnit builds a new instance per test, so tests share no files. The Word and Excel tests also
 * pass a path that is never written, checking that a missing image becomes an error entry rather
 * than an exception.
 */
using DocumentFormat.OpenXml.Packaging;
using PdfSharp.Pdf.IO;
using TalbeVo;
using TalbeVo.Converters;
using W = DocumentFormat.OpenXml.Wordprocessing;
using X = DocumentFormat.OpenXml.Spreadsheet;

public class ConversionTests : IDisposable
{
    private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

    public void Dispose() => Directory.Delete(dir, true);

    // A large heading line over several body lines, as a scanned page would hold them.
    private string DrawPage(string name)
    {
        var path = Path.Combine(dir, name);
        using var bmp = new Bitmap(1200, 600);
        using var g = Graphics.FromImage(bmp);
        // Sizes are in pixels: a 40 px bold heading against 22 px body text, so the heading line
        // is clearly taller than the rest.
        using var heading = new Font("DejaVu Sans", 40, FontStyle.Bold, GraphicsUnit.Pixel);
        using var body = new Font("DejaVu Sans", 22, GraphicsUnit.Pixel);
        g.Clear(Color.White);
        g.DrawString("Yıllık Rapor", heading, Brushes.Black, 60, 60);
        string[] lines = { "Birinci satır burada yazılı", "İkinci satır burada yazılı", "Üçüncü satır burada yazılı" };
        // Tops of 180 + i × 34 give 180, 214 and 248, leaving a wide gap below the heading at 60
        // and about 12 px between body lines.
        for (int i = 0; i < lines.Length; i++)
            g.DrawString(lines[i], body, Brushes.Black, 60, 180 + i * 34);
        bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
        return path;
    }

    [Fact]
    public async Task Word_holds_bold_heading_body_lines_a_page_break_and_the_error_of_a_missing_image()
    {
        var output = Path.Combine(dir, "out.docx");
        // yok.png is never written, so recognition of the second page must fail.
        await WordConverter.ConvertAsync(new[] { DrawPage("sayfa.png"), Path.Combine(dir, "yok.png") }, output);

        using var doc = WordprocessingDocument.Open(output, false);
        var paras = doc.MainDocumentPart!.Document!.Body!.Elements<W.Paragraph>().ToList();
        var heading = paras.Single(p => p.InnerText.Contains("Rapor")).Descendants<W.RunProperties>().Single();
        Assert.NotNull(heading.GetFirstChild<W.Bold>());
        // Word font sizes are in half-points, so 32 means 16 pt.
        Assert.Equal("32", heading.GetFirstChild<W.FontSize>()!.Val!.Value);
        Assert.Contains(paras, p => p.InnerText.Contains("Birinci satır burada"));
        Assert.Contains(paras, p => p.InnerText.Contains("Üçüncü satır burada"));
        int pageBreak = paras.FindIndex(p => p.Descendants<W.Break>().Any(b => b.Type! == W.BreakValues.Page));
        int error = paras.FindIndex(p => p.InnerText.StartsWith("[OCR HATASI]"));
        // The page break must follow at least one paragraph and precede the error paragraph; if
        // either is missing, FindIndex gives -1 and the range check fails.
        Assert.InRange(pageBreak, 1, error - 1);
    }

    [Fact]
    public async Task Excel_holds_file_name_row_bold_heading_row_and_body_rows()
    {
        var output = Path.Combine(dir, "out.xlsx");
        await ExcelConverter.ConvertAsync(new[] { DrawPage("sayfa.png"), Path.Combine(dir, "yok.png") }, output);

        using var doc = SpreadsheetDocument.Open(output, false);
        // Cells come in document order, so the first one is the file name row.
        var cells = doc.WorkbookPart!.WorksheetParts.Single().Worksheet!.Descendants<X.Cell>().ToList();
        var fileRow = cells.First();
        var headingRow = cells.Single(c => c.InnerText.StartsWith("▶ ") && c.InnerText.Contains("Rapor"));
        Assert.Equal("▌ sayfa.png", fileRow.InnerText);
        // Both rows use cell format 1; the next lines follow that format to its font to check that
        // it is bold.
        Assert.Equal(1u, headingRow.StyleIndex!.Value);
        Assert.Equal(1u, fileRow.StyleIndex!.Value);
        var stylesheet = doc.WorkbookPart.WorkbookStylesPart!.Stylesheet!;
        var bold = stylesheet.CellFormats!.Elements<X.CellFormat>().ElementAt(1);
        Assert.NotNull(stylesheet.Fonts!.Elements<X.Font>().ElementAt((int)bold.FontId!.Value).GetFirstChild<X.Bold>());
        // Body rows carry no style index, so they fall back to the default format.
        Assert.Contains(cells, c => c.InnerText.Contains("İkinci satır burada") && c.StyleIndex is null);
        Assert.Contains(cells, c => c.InnerText.StartsWith("[OCR HATASI]"));
    }

    [Fact]
    public void Pdf_has_one_A4_page_per_image()
    {
        var output = Path.Combine(dir, "out.pdf");
        PdfConverter.Convert(new[] { DrawPage("a.png"), DrawPage("b.png") }, output);

        using var pdf = PdfReader.Open(output, PdfDocumentOpenMode.Import);
        Assert.Equal(2, pdf.PageCount);
        // Width and height are truncated to whole points and compared with 595 by 842.
        Assert.All(pdf.Pages.Cast<PdfSharp.Pdf.PdfPage>(), p => Assert.Equal((595, 842), ((int)p.Width.Point, (int)p.Height.Point)));
    }
}

public class HelpTests
{
    [Fact]
    public void License_notice_shows_the_shipped_text()
    {
        using var form = new LicenseForm();
        var text = form.Controls.OfType<RichTextBox>().Single().Text;
        Assert.Contains("© 2026 dorlaRen", text);
        Assert.Contains("PDFsharp", text);
    }
}
