// Stands in for Windows OCR (Windows.Media.Ocr) and the Windows Runtime types that OcrEngine.cs
// calls, which can't be had off Windows. Recognition is handed to tesseract-ocr.
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Text;
using Windows.Foundation;
using Windows.Globalization;
using Windows.Graphics.Imaging;
using Windows.Storage.Streams;

namespace Windows.Foundation
{
    public struct Rect
    {
        public double X, Y, Width, Height;
    }
}

namespace Windows.Globalization
{
    public sealed class Language
    {
        public Language(string languageTag) => LanguageTag = languageTag;
        public string LanguageTag { get; }
    }
}

namespace Windows.Storage
{
    public enum FileAccessMode { Read }

    public sealed class StorageFile
    {
        private readonly string _path;
        private StorageFile(string path) => _path = path;

        public static Task<StorageFile> GetFileFromPathAsync(string path) =>
            File.Exists(path)
                ? Task.FromResult(new StorageFile(path))
                : Task.FromException<StorageFile>(new FileNotFoundException("Dosya bulunamadı: " + path, path));

        public Task<IRandomAccessStream> OpenAsync(FileAccessMode mode) =>
            Task.FromResult<IRandomAccessStream>(new FileRandomAccessStream(File.OpenRead(_path)));
    }
}

namespace Windows.Storage.Streams
{
    public interface IRandomAccessStream : IDisposable { }

    internal sealed class FileRandomAccessStream : IRandomAccessStream
    {
        internal readonly Stream Stream;
        internal FileRandomAccessStream(Stream stream) => Stream = stream;
        public void Dispose() => Stream.Dispose();
    }
}

namespace Windows.Graphics.Imaging
{
    public sealed class BitmapDecoder
    {
        private readonly Stream _stream;
        private BitmapDecoder(Stream stream) => _stream = stream;

        /// <summary>
        /// Accepts only streams opened by this stub's StorageFile and throws InvalidCastException
        /// for any other, unlike Windows, which decodes any random-access stream.
        /// </summary>
        public static Task<BitmapDecoder> CreateAsync(IRandomAccessStream stream) =>
            Task.FromResult(new BitmapDecoder(((FileRandomAccessStream)stream).Stream));

        public Task<SoftwareBitmap> GetSoftwareBitmapAsync()
        {
            using var image = Image.FromStream(_stream);
            return Task.FromResult(new SoftwareBitmap(new Bitmap(image)));
        }
    }

    public sealed class SoftwareBitmap : IDisposable
    {
        internal readonly Bitmap Bitmap;
        internal SoftwareBitmap(Bitmap bitmap) => Bitmap = bitmap;
        public void Dispose() => Bitmap.Dispose();
    }
}

namespace Windows.Media.Ocr
{
    public sealed class OcrEngine
    {
        private static readonly Dictionary<string, string> TesseractCodes = new() { ["tr"] = "tur", ["en"] = "eng" };
        private static readonly Lazy<string[]> InstalledCodes =
            new(() => Tesseract("--list-langs").Split('\n').Skip(1).Select(l => l.Trim()).ToArray());
        private readonly string _code;
        private OcrEngine(string code) => _code = code;

        /// <summary>
        /// Uses only the current UI culture here, whereas Windows picks the first supported
        /// language from the user profile's language list.
        /// </summary>
        public static OcrEngine? TryCreateFromUserProfileLanguages() =>
            TryCreateFromLanguage(new Language(CultureInfo.CurrentUICulture.Name));

        /// <summary>
        /// Only primary subtags tr and en, with their tesseract data installed, give an engine
        /// here; Windows gives one for any installed OCR language.
        /// </summary>
        public static OcrEngine? TryCreateFromLanguage(Language language)
        {
            var primary = language.LanguageTag.Split('-')[0].ToLowerInvariant();
            if (!TesseractCodes.TryGetValue(primary, out var code)) return null;
            return InstalledCodes.Value.Contains(code) ? new OcrEngine(code) : null;
        }

        public Task<OcrResult> RecognizeAsync(SoftwareBitmap bitmap)
        {
            var png = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            bitmap.Bitmap.Save(png, ImageFormat.Png);
            return Task.Run(() =>
            {
                try { return new OcrResult(ParseTsv(Tesseract($"\"{png}\" stdout -l {_code} tsv"))); }
                finally { File.Delete(png); }
            });
        }

        // TSV columns: level page block par line word left top width height conf text; level 5 is a word.
        private static List<OcrLine> ParseTsv(string tsv)
        {
            var lines = new List<OcrLine>();
            string? lastKey = null;
            foreach (var row in tsv.Split('\n').Skip(1))
            {
                var c = row.TrimEnd('\r').Split('\t');
                if (c.Length < 12 || c[0] != "5" || string.IsNullOrWhiteSpace(c[11])) continue;
                var key = c[2] + "." + c[3] + "." + c[4];
                if (key != lastKey) { lines.Add(new OcrLine()); lastKey = key; }
                var box = new Rect { X = double.Parse(c[6]), Y = double.Parse(c[7]), Width = double.Parse(c[8]), Height = double.Parse(c[9]) };
                lines[lines.Count - 1].WordList.Add(new OcrWord(c[11].Trim(), box));
            }
            return lines;
        }

        private static string Tesseract(string arguments)
        {
            var psi = new ProcessStartInfo("tesseract", arguments)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            using var p = Process.Start(psi)!;
            var error = p.StandardError.ReadToEndAsync();
            var output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0) throw new InvalidOperationException("tesseract: " + error.Result.Trim());
            return output;
        }
    }

    public sealed class OcrResult
    {
        internal OcrResult(IReadOnlyList<OcrLine> lines) => Lines = lines;
        public IReadOnlyList<OcrLine> Lines { get; }
    }

    public sealed class OcrLine
    {
        internal readonly List<OcrWord> WordList = new();
        public IReadOnlyList<OcrWord> Words => WordList;
        public string Text => string.Join(" ", WordList.Select(w => w.Text));
    }

    public sealed class OcrWord
    {
        /// <summary>
        /// Text is an internal field here, whereas Windows exposes it as a public read-only
        /// property.
        /// </summary>
        internal readonly string Text;
        internal OcrWord(string text, Rect boundingRect) { Text = text; BoundingRect = boundingRect; }
        public Rect BoundingRect { get; }
    }
}
