/*
 * Builds a single-sheet .xlsx workbook from OCR output. ConvertAsync creates the package, a
 * minimal stylesheet and a wide column A. For each image it calls OcrEngine.ExtractBlocksAsync and
 * appends one inline-string row per recognised line through MakeRow. Row numbers come from one
 * counter that is skipped ahead to leave empty rows between blocks and between images, so rows are
 * appended in strictly increasing order.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace TalbeVo.Converters
{
    static class ExcelConverter
    {
        /// <summary>
        /// Görsellerden OCR ile çıkarılan metni Excel (.xlsx) dosyasına yazar.
        /// Her görsel için bir "▌ dosya adı" başlık satırı, ardından
        /// çıkarılan metin A sütununda satır satır.
        /// </summary>
        public static async Task ConvertAsync(IReadOnlyList<string> imagePaths, string outputPath)
        {
            using var doc = SpreadsheetDocument.Create(outputPath, SpreadsheetDocumentType.Workbook);
            var wbPart = doc.AddWorkbookPart();
            wbPart.Workbook = new Workbook();

            var stylesPart = wbPart.AddNewPart<WorkbookStylesPart>();
            // Cell format index 1 pairs with font 1 (bold), which MakeRow relies on. The fills
            // None and Gray125 are the two entries the format expects at the front of the fill
            // list, so any new fill belongs after them.
            stylesPart.Stylesheet = new Stylesheet(
                new Fonts(new DocumentFormat.OpenXml.Spreadsheet.Font(), new DocumentFormat.OpenXml.Spreadsheet.Font(new Bold())),
                new Fills(new Fill(new PatternFill { PatternType = PatternValues.None }),
                          new Fill(new PatternFill { PatternType = PatternValues.Gray125 })),
                new Borders(new Border()),
                new CellFormats(new CellFormat(), new CellFormat { FontId = 1, ApplyFont = true }));

            var worksheetPart = wbPart.AddNewPart<WorksheetPart>();
            var sheetData = new SheetData();
            worksheetPart.Worksheet = new Worksheet(sheetData);
            var sheets = wbPart.Workbook.AppendChild(new Sheets());
            sheets.Append(new Sheet
            {
                Id = wbPart.GetIdOfPart(worksheetPart),
                SheetId = 1,
                Name = "Metin"
            });

            // A sütunu (geniş) — tüm metin tek sütunda rahatça okunsun
            var columns = new Columns();
            columns.Append(new Column { Min = 1, Max = 1, Width = 120, CustomWidth = true });
            // Columns must precede SheetData inside the worksheet element, which is why this
            // inserts at index 0 instead of appending.
            worksheetPart.Worksheet.InsertAt(columns, 0);

            uint rowIndex = 1;
            for (int i = 0; i < imagePaths.Count; i++)
            {
                var path = imagePaths[i];
                sheetData.Append(MakeRow(rowIndex++, "▌ " + Path.GetFileName(path), bold: true));

                try
                {
                    var blocks = await OcrEngine.ExtractBlocksAsync(path);
                    foreach (var block in blocks)
                    {
                        foreach (var line in block.Lines)
                        {
                            var text = block.IsHeading ? "▶ " + line.Text : line.Text;
                            sheetData.Append(MakeRow(rowIndex++, text, bold: block.IsHeading));
                        }
                        // A block of two lines starting at row 5 fills rows 5–6 and leaves the
                        // counter at 7; this increment makes the next block start at 8, so row 7
                        // stays empty.
                        rowIndex++; // bloklar arasında 1 satır boşluk
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one image becomes a single row, and the loop moves on to the
                    // next image. Rows already appended for that image before the failure remain.
                    sheetData.Append(MakeRow(rowIndex++, "[OCR HATASI] " + ex.Message, bold: false));
                }

                rowIndex += 2; // sayfalar arasında 2 satır boşluk
            }

            // Only the worksheet part is saved explicitly here; disposing the document at the end
            // of the using scope writes the package.
            worksheetPart.Worksheet.Save();
        }

        private static Row MakeRow(uint index, string text, bool bold)
        {
            var cell = new Cell
            {
                DataType = CellValues.InlineString,
                InlineString = new InlineString(new Text(text) { Space = SpaceProcessingModeValues.Preserve })
            };
            // Cell format 1 of the workbook's stylesheet is bold.
            if (bold) cell.StyleIndex = 1;
            // An inline string avoids a shared string table, and Preserve keeps leading and
            // trailing spaces. The explicit RowIndex is what lets skipped indices show up as empty
            // rows.
            return new Row(cell) { RowIndex = index };
        }
    }
}
