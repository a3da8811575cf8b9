/*
 * Writes a PDF with one A4 page per image, each image centred inside a 24-point margin and scaled
 * down to fit but never enlarged. The size is read with System.Drawing, falling back to 800 by 600
 * if that fails, and the image is loaded again through PdfSharp for drawing.
 */
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace TalbeVo.Converters
{
    static class PdfConverter
    {
        public static void Convert(IReadOnlyList<string> imagePaths, string outputPath)
        {
            using var doc = new PdfDocument();
            doc.Info.Title = "dormeRexMAGECONVERTER";
            doc.Info.Author = "Example Works";

            foreach (var path in imagePaths)
            {
                var page = doc.AddPage();
                double imgW, imgH;
                try
                {
                    using var img = System.Drawing.Image.FromFile(path);
                    imgW = img.Width;
                    imgH = img.Height;
                }
                catch
                {
                    imgW = 800; imgH = 600;
                }

                // A4 (595 x 842 pt) sayfaya sığacak şekilde ölçekle, payla
                double margin = 24;
                double maxW = 595 - margin * 2, maxH = 842 - margin * 2;
                // For a 2000×1000 image: maxW 547, maxH 794, scale = min(0.2735, 0.794) = 0.2735,
                // so it is drawn at 547×273.5 points.
                double scale = Math.Min(maxW / imgW, maxH / imgH);
                if (scale > 1) scale = 1;
                double drawW = imgW * scale, drawH = imgH * scale;

                page.Width = XUnit.FromPoint(595);
                page.Height = XUnit.FromPoint(842);

                using var gfx = XGraphics.FromPdfPage(page);
                using var xImg = XImage.FromFile(path);
                double x = (page.Width.Point - drawW) / 2;
                double y = (page.Height.Point - drawH) / 2;
                gfx.DrawImage(xImg, x, y, drawW, drawH);
            }

            doc.Save(outputPath);
        }
    }
}
