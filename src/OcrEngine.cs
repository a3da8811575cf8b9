/*
 * Runs Windows OCR on one image file and turns the result into laid-out blocks. The file is
 * decoded to a SoftwareBitmap and recognised by the first OCR engine that can be created from a
 * chain of languages. Each recognised line is reduced to cleaned text and a bounding box. The
 * lines then go to LayoutAnalyzer.Analyze, which returns OcrBlock values carrying a heading flag;
 * OcrLine and OcrBlock are the plain data passed between these steps.
 */
using Windows.Globalization;
using Windows.Graphics.Imaging;
using Windows.Media.Ocr;
using Windows.Storage;
using Windows.Storage.Streams;

namespace TalbeVo
{
    /// <summary>
    /// Bir OCR satırı — metni ve görseldeki sınırlayıcı kutusu.
    /// </summary>
    class OcrLine
    {
        public double X, Y, W, H;
        public string Text = "";
        public double Bottom => Y + H;
        public double Right => X + W;
    }

    class OcrBlock
    {
        // false = normal satır, true = başlık
        public bool IsHeading;
        public List<OcrLine> Lines = new();
    }

    /// <summary>
    /// Windows OCR (Windows.Media.Ocr) ile görseldeki satırları çıkarır
    /// ve bloklara ayrılması için düzen analizine verir.
    /// </summary>
    static class OcrEngine
    {
        public static async Task<List<OcrBlock>> ExtractBlocksAsync(string imagePath)
        {
            var file = await StorageFile.GetFileFromPathAsync(imagePath);
            using IRandomAccessStream stream = await file.OpenAsync(FileAccessMode.Read);

            var decoder = await BitmapDecoder.CreateAsync(stream);
            using SoftwareBitmap bitmap = await decoder.GetSoftwareBitmapAsync();

            // Önce kullanıcının dil paketlerinde gerçekten kurulu olanı dene, sonra alternatifler
            var engine = Windows.Media.Ocr.OcrEngine.TryCreateFromUserProfileLanguages()
                      ?? Windows.Media.Ocr.OcrEngine.TryCreateFromLanguage(new Language("tr-TR"))
                      ?? Windows.Media.Ocr.OcrEngine.TryCreateFromLanguage(new Language("tr"))
                      ?? Windows.Media.Ocr.OcrEngine.TryCreateFromLanguage(new Language("en-US"));
            // Reached only when all four creation attempts return null. ExcelConverter catches
            // this per image and writes the message as a row.
            if (engine is null)
                throw new Exception("Windows OCR motoru başlatılamadı. Ayarlar → Zaman ve Dil → Türkçe dil paketini yükleyin.");

            var result = await engine.RecognizeAsync(bitmap);

            var lines = new List<OcrLine>();
            foreach (var line in result.Lines)
            {
                // The box is seeded from the first word, so a line without words has no box and is
                // skipped.
                if (line.Words.Count == 0) continue;
                var first = line.Words[0].BoundingRect;
                // Left and top come from the first word only, while right and bottom are the
                // maximum over all words. Words spanning 10–50 and 60–120 give X 10, W 110.
                double x = first.X, y = first.Y, right = first.X + first.Width, bottom = first.Y + first.Height;
                foreach (var w in line.Words)
                {
                    right = Math.Max(right, w.BoundingRect.X + w.BoundingRect.Width);
                    bottom = Math.Max(bottom, w.BoundingRect.Y + w.BoundingRect.Height);
                }
                lines.Add(new OcrLine
                {
                    Text = TextFixer.Fix(line.Text),
                    X = x, Y = y, W = right - x, H = bottom - y
                });
            }
            return LayoutAnalyzer.Analyze(lines);
        }
    }
}
