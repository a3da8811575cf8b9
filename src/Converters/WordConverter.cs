/*
 * Builds a Word document from a list of images, one section per image: a bold file-name title,
 * then each OCR line as its own paragraph. Heading blocks are bold and larger, and an empty
 * paragraph follows each block. If OCR fails for an image, the error message is written in its
 * place and the next image is still processed. Images are separated by page breaks, and the
 * document is saved once at the end.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace TalbeVo.Converters;

internal static class WordConverter
{
    public static async Task ConvertAsync(IReadOnlyList<string> imagePaths, string outputPath)
    {
        using var doc = WordprocessingDocument.Create(outputPath, WordprocessingDocumentType.Document);

        var mainPart = doc.AddMainDocumentPart();
        // Creating the Document with a Body here is what makes the null-forgiving access below
        // valid.
        mainPart.Document = new Document(new Body());

        var body = mainPart.Document.Body!;

        for (int i = 0; i < imagePaths.Count; i++)
        {
            string imagePath = imagePaths[i];

            // Görsel başlığı
            body.Append(new Paragraph(new Run(
                new RunProperties(new Bold(), new FontSize { Val = "26" }),
                new Text($" {Path.GetFileName(imagePath)}") { Space = SpaceProcessingModeValues.Preserve }
            )));

            // OCR blokları
            try
            {
                var blocks = await OcrEngine.ExtractBlocksAsync(imagePath);

                foreach (var block in blocks)
                {
                    foreach (var line in block.Lines)
                    {
                        var runProps = new RunProperties();

                        if (block.IsHeading)
                        {
                            runProps.Append(new Bold());
                            // FontSize counts half-points, so 32 is 16 pt, 22 is 11 pt and the
                            // title's 26 is 13 pt.
                            runProps.Append(new FontSize { Val = "32" });
                        }
                        else
                        {
                            runProps.Append(new FontSize { Val = "22" });
                        }

                        body.Append(new Paragraph(new Run(
                            runProps,
                            new Text(line.Text) { Space = SpaceProcessingModeValues.Preserve }
                        )));
                    }

                    // Bloklar arası boşluk
                    body.Append(new Paragraph(new Run(new Text(""))));
                }
            }
            catch (Exception ex)
            {
                // The failure is recorded inline instead of rethrown, so one bad image does not
                // stop the whole document.
                body.Append(new Paragraph(new Run(
                    new Text($"[OCR HATASI] {ex.Message}") { Space = SpaceProcessingModeValues.Preserve }
                )));
            }

            // Sayfa sonu (son görsel hariç)
            if (i < imagePaths.Count - 1)
            {
                // Three images give two breaks, so the document does not end on a blank page.
                body.Append(new Paragraph(new Run(new Break { Type = BreakValues.Page })));
            }
        }

        // Saving writes the built document into the main part; the using declaration closes the
        // package when the method returns.
        mainPart.Document.Save();
    }
}
