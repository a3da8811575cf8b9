/*
 * Turns OCR lines into ordered layout blocks. Analyze takes the rightmost line edge as the page
 * width. DetectColumns sorts the lines top to bottom, and when a vertical gap splits the page it
 * pairs left and right lines through MergeTwoColumns. GroupIntoBlocks then cuts that sequence into
 * paragraph and heading blocks using line heights and vertical gaps. Grouping depends on the Y
 * order produced by the earlier steps.
 */
namespace TalbeVo
{
    /// <summary>OCR satırlarından düzen (layout) blokları çıkarır.</summary>
    internal static class LayoutAnalyzer
    {
        public static List<OcrBlock> Analyze(List<OcrLine> lines)
        {
            // Returning early also keeps Max from throwing on an empty sequence.
            if (lines.Count == 0) return new List<OcrBlock>();

            double pageWidth = lines.Max(l => l.Right);
            var ordered = DetectColumns(lines, pageWidth);
            return GroupIntoBlocks(ordered);
        }

        /// <summary>Tahmini orta boşluğu bulup varsa çift sütun birleştirmesi yapar;
        /// değilse satırları sırayla (Y) dizer.</summary>
        private static List<OcrLine> DetectColumns(List<OcrLine> lines, double pageWidth)
        {
            // Builds a coverage histogram in which each line increments every bin its span
            // touches. For example, a width of 600 gives a step of 20, so a line from X 50 to
            // Right 130 raises bins 2 through 6.
            int bins = 30;
            double step = pageWidth / bins;
            var cover = new int[bins];
            foreach (var l in lines)
            {
                int from = Math.Max(0, (int)(l.X / step));
                int to = Math.Min(bins - 1, (int)(l.Right / step));
                for (int i = from; i <= to; i++) cover[i]++;
            }
            // Orta %30 içindeki en boş bölgeyi ara (35% - 65%).
            int start = (int)(bins * 0.35);
            // With 30 bins the search runs over bins 10 to 19. Only a strictly smaller count
            // replaces the current choice, so ties keep the leftmost bin.
            int end = (int)(bins * 0.65);
            int splitBin = -1;
            int minCover = int.MaxValue;
            for (int i = start; i <= end; i++)
            {
                if (cover[i] < minCover)
                {
                    minCover = cover[i];
                    splitBin = i;
                }
            }
            // Anlamlı bir boşluk bulunduysa (kapama azsa) sütun olarak ayır.
            const double covThreshold = 0.2;
            // Fewer than 20% of all lines may cross the emptiest bin. With 50 lines, a cover of 9
            // splits the page but a cover of 10 does not.
            if (minCover < lines.Count * covThreshold)
            {
                // The split sits at the chosen bin's left edge, and each line is assigned to a
                // side by its horizontal center.
                double splitX = splitBin * step;
                var left = lines.Where(l => l.X + l.W / 2 < splitX).OrderBy(l => l.Y).ToList();
                var right = lines.Where(l => l.X + l.W / 2 >= splitX).OrderBy(l => l.Y).ToList();
                // Each side needs at least four lines. Otherwise the page falls through to the
                // single-column order.
                if (left.Count > 3 && right.Count > 3)
                    return MergeTwoColumns(left, right);
            }
            // Tek sütun (veya belirsiz sayfa): tüm satırlar üstten alta sırayla.
            return lines.OrderBy(l => l.Y).ToList();
        }

        /// <summary>Sol ve sağ sütunu satır bazında birleştirir; yaklaşık aynı hizada
        /// olanları tek satırda gösterir.</summary>
        private static List<OcrLine> MergeTwoColumns(List<OcrLine> left, List<OcrLine> right)
        {
            var avgH = left.Concat(right).Average(l => l.H);
            // Lines pair only when their tops differ by less than 0.8 of the average height. With
            // an average of 20, the tops must be within 16.
            double tol = avgH * 0.8;
            var result = new List<OcrLine>();
            var usedR = new HashSet<int>();

            // Matching is greedy in Y order: each left line takes the nearest unused right line,
            // so an earlier left line can claim a match a later one was closer to.
            foreach (var l in left.OrderBy(x => x.Y))
            {
                int best = -1;
                double bestDist = double.MaxValue;
                for (int i = 0; i < right.Count; i++)
                {
                    if (usedR.Contains(i)) continue;
                    double d = Math.Abs(right[i].Y - l.Y);
                    if (d < bestDist && d < tol) { bestDist = d; best = i; }
                }
                if (best >= 0)
                {
                    usedR.Add(best);
                    // The merged line keeps only the left line's X and W, so its width does not
                    // span the right part.
                    result.Add(new OcrLine
                    {
                        // Sol ve sağ aynı satırda: aralarına geniş boşluk ekle.
                        Text = l.Text + "    " + right[best].Text,
                        X = l.X,
                        Y = l.Y,
                        W = l.W,
                        H = Math.Max(l.H, right[best].H)
                    });
                }
                else
                {
                    result.Add(l);
                }
            }
            // Eşleşmeyen sağ satırları da ekle.
            for (int i = 0; i < right.Count; i++)
                if (!usedR.Contains(i)) result.Add(right[i]);

            // Re-sorting by Y places unmatched right lines among the merged ones.
            return result.OrderBy(l => l.Y).ToList();
        }

        /// <summary>Sıralı satırları paragraflara / başlıklara böler.</summary>
        private static List<OcrBlock> GroupIntoBlocks(List<OcrLine> ordered)
        {
            var blocks = new List<OcrBlock>();
            if (ordered.Count == 0) return blocks;

            // Medyan satır yüksekliği; büyük font = başlık.
            var heights = ordered.Select(l => l.H).ToList();
            // For an even count this takes the upper middle value: heights 10, 12, 14 and 16 give
            // index 2, which is 14.
            double medianH = heights.OrderBy(h => h).ToList()[heights.Count / 2];
            // Geçersiz yükseklikte varsayılan değer kullan.
            if (medianH < 1) medianH = 12;

            var current = new OcrBlock();
            double prevBottom = double.NaN;

            foreach (var l in ordered)
            {
                // With a median of 14, a heading needs a height above 18.9 and fewer than 80
                // characters.
                bool isHeading = l.H > (medianH * 1.35) && l.Text.Length < 80;
                bool newPara = false;

                if (!double.IsNaN(prevBottom))
                {
                    // Satır aralığı medyan yüksekliğin 0.75 katından büyükse yeni paragraf.
                    double gap = l.Y - prevBottom;
                    // The gap is measured from the previous line's bottom, so overlapping lines
                    // give a negative gap and never split. With a median of 14, a gap over 10.5
                    // starts a new block.
                    if (gap > medianH * 0.75) newPara = true;
                }

                if (isHeading && current.Lines.Count > 0) newPara = true;

                if (newPara && current.Lines.Count > 0)
                {
                    blocks.Add(current);
                    current = new OcrBlock();
                }

                current.Lines.Add(l);
                prevBottom = l.Bottom;

                if (isHeading)
                {
                    // A heading is flushed at once as its own block, after any open block was
                    // flushed above. Clearing prevBottom means the next line starts fresh without
                    // a gap test.
                    current.IsHeading = true;
                    blocks.Add(current);
                    current = new OcrBlock();
                    prevBottom = double.NaN;
                }
            }
            // Only a non-empty trailing block is kept.
            if (current.Lines.Count > 0) blocks.Add(current);

            return blocks;
        }
    }
}
