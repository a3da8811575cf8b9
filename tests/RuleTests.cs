/*
 * Unit tests for LayoutAnalyzer, which groups positioned OCR lines into paragraph and heading
 * blocks, and for TextFixer's corrections. The layout tests build their lines by hand, so the
 * geometry is exact.
 */
using TalbeVo;

public class LayoutAnalyzerTests
{
    /// <summary>
    /// Unless given, a line is 600 wide and 20 high, the size that the gap and heading rules are
    /// measured against.
    /// </summary>
    private static OcrLine Line(string text, double x, double y, double w = 600, double h = 20) =>
        new() { Text = text, X = x, Y = y, W = w, H = h };

    [Fact]
    public void Two_columns_are_merged_side_by_side_row_by_row()
    {
        var lines = new List<OcrLine>();
        for (int i = 0; i < 4; i++)
        {
            // The right column is added before the left, so the merge must sort by X; each pair is
            // joined with four spaces.
            lines.Add(Line("Sağ" + i, 500, i * 30, 400));
            lines.Add(Line("Sol" + i, 0, i * 30, 400));
        }

        var block = Assert.Single(LayoutAnalyzer.Analyze(lines));

        Assert.Equal(new[] { "Sol0    Sağ0", "Sol1    Sağ1", "Sol2    Sağ2", "Sol3    Sağ3" },
            block.Lines.Select(l => l.Text));
    }

    [Fact]
    public void A_tall_line_becomes_its_own_heading_block()
    {
        // The heading is 40 high against 20 for the other lines.
        var lines = new List<OcrLine> { Line("Başlık", 0, 0, h: 40), Line("a", 0, 50), Line("b", 0, 80), Line("c", 0, 110) };

        var blocks = LayoutAnalyzer.Analyze(lines);

        Assert.Equal(2, blocks.Count);
        Assert.True(blocks[0].IsHeading);
        Assert.Equal("Başlık", Assert.Single(blocks[0].Lines).Text);
        Assert.False(blocks[1].IsHeading);
        Assert.Equal(3, blocks[1].Lines.Count);
    }

    [Fact]
    public void A_gap_wider_than_three_quarters_of_a_line_starts_a_new_paragraph()
    {
        // With height 20 the limit is 15: a to b leaves 30 − 20 = 10, b to c leaves 100 − 50 = 50,
        // so c starts a new block.
        var lines = new List<OcrLine> { Line("a", 0, 0), Line("b", 0, 30), Line("c", 0, 100) };

        var blocks = LayoutAnalyzer.Analyze(lines);

        Assert.Equal(new[] { 2, 1 }, blocks.Select(b => b.Lines.Count));
    }
}

public class TextFixerTests
{
    [Theory]
    [InlineData("O\\'nun \\\"adı\\\" var\\...", "O'nun \"adı\" var...")]
    [InlineData("bır gün", "bir gün")]
    [InlineData("kükre sel, kükremiş sel, kükreyen aslan", "kükremiş sel, kükremiş sel, kükreyen aslan")]
    [InlineData("1stanbul ve a1bc", "Istanbul ve a1bc")]
    [InlineData("  a   b\t\t c ", "a b c")]
    public void Fix_applies_the_correction_rules(string input, string expected) =>
        Assert.Equal(expected, TextFixer.Fix(input));
}
