// Stand-in for QuestPDF, written for this project from the calls its report exporters make (see README "stubs/").
// Lays the pages out and writes them with PDFsharp: text wraps to its box, content runs onto further pages with
// the page's header and footer (and a table's header) repeated, and page numbers are filled in last.
// Fonts: DejaVu Sans from Debian's fonts-dejavu-core (/usr/share/fonts/truetype/dejavu).
using System.Text.RegularExpressions;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace QuestPDF.Fluent;

internal interface IElement
{
    float Measure(Canvas canvas, float width);
    void Draw(Canvas canvas, float x, float y, float width, float height, Align align);
}

/// <summary>A piece of content that is never split over two pages.</summary>
internal sealed record Block(float Height, Action<Canvas, float, float> Draw, Block? RepeatedHeader)
{
    public static Block Of(IElement element, Canvas canvas, float width) =>
        new(element.Measure(canvas, width), (c, x, y) => element.Draw(c, x, y, width, element.Measure(c, width), Align.Left), null);
}

/// <summary>Where measuring and drawing happen, with the page number and total of the page being drawn.</summary>
internal sealed class Canvas(XGraphics graphics, int pageNumber, int totalPages)
{
    public XGraphics Graphics { get; } = graphics;
    public int PageNumber { get; } = pageNumber;
    public int TotalPages { get; } = totalPages;

    private static XColor ToColor(string hex) => XColor.FromArgb(Convert.ToInt32(hex.TrimStart('#'), 16) | unchecked((int)0xFF000000));

    public void FillRectangle(string color, float x, float y, float width, float height) =>
        Graphics.DrawRectangle(new XSolidBrush(ToColor(color)), x, y, width, height);

    public void DrawText(TextRun run, float x, float baseline) =>
        Graphics.DrawString(run.Text, run.Font, new XSolidBrush(ToColor(run.Color)), x, baseline, XStringFormats.BaseLineLeft);
}

internal sealed record TextRun(string Text, XFont Font, string Color, float Width);

internal sealed class TextLine
{
    public List<TextRun> Runs { get; } = [];
    public float Width => Runs.Sum(r => r.Width);
    public float FontSize { get; set; }
    public float Height => FontSize * 1.25f;
    public float Descent => FontSize * 0.25f;
}

internal static partial class TextLayout
{
    [GeneratedRegex(@"\n|[^\S\n]+|\S+")]
    private static partial Regex Tokens();

    /// <summary>Breaks the spans into lines no wider than width: at spaces, or inside a word longer than a line.</summary>
    public static List<TextLine> Lines(Canvas canvas, List<TextSpanDescriptor> spans, float width)
    {
        var lines = new List<TextLine>();
        if (spans.Count == 0)
            return lines;
        var line = new TextLine();
        lines.Add(line);

        void Add(string text, float textWidth, XFont font, string color, float size)
        {
            line.FontSize = Math.Max(line.FontSize, size);
            if (line.Runs.Count > 0 && line.Runs[^1] is var last && last.Font == font && last.Color == color)
                line.Runs[^1] = last with { Text = last.Text + text, Width = last.Width + textWidth };
            else
                line.Runs.Add(new TextRun(text, font, color, textWidth));
        }

        void NewLine(float size)
        {
            line = new TextLine { FontSize = size };
            lines.Add(line);
        }

        foreach (var span in spans)
        {
            var font = PdfWriter.Font(span.Size, span.IsBold);
            line.FontSize = Math.Max(line.FontSize, span.Size);
            var text = span.Kind switch
            {
                SpanKind.PageNumber => canvas.PageNumber.ToString(),
                SpanKind.TotalPages => canvas.TotalPages.ToString(),
                _ => span.Value
            };
            foreach (Match token in Tokens().Matches(text))
            {
                var value = token.Value;
                var tokenWidth = (float)canvas.Graphics.MeasureString(value, font).Width;
                var fits = line.Width + tokenWidth <= width;
                if (value == "\n")
                    NewLine(span.Size);
                else if (string.IsNullOrWhiteSpace(value))
                {
                    if (fits || line.Runs.Count == 0)
                        Add(value, tokenWidth, font, span.Color, span.Size);
                    else
                        NewLine(span.Size);
                }
                else
                {
                    if (!fits && line.Runs.Count > 0)
                        NewLine(span.Size);
                    if (tokenWidth <= width)
                        Add(value, tokenWidth, font, span.Color, span.Size);
                    else
                        foreach (var character in value)
                        {
                            var characterWidth = (float)canvas.Graphics.MeasureString(character.ToString(), font).Width;
                            if (line.Width + characterWidth > width && line.Runs.Count > 0)
                                NewLine(span.Size);
                            Add(character.ToString(), characterWidth, font, span.Color, span.Size);
                        }
                }
            }
        }
        return lines;
    }
}

internal static class PdfWriter
{
    private const string FontFamily = "DejaVu Sans";

    static PdfWriter() => GlobalFontSettings.FontResolver ??= new DejaVuFontResolver();

    public static XFont Font(float size, bool bold) => new(FontFamily, size, bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);

    private sealed record PlacedPage(PageDescriptor Descriptor, List<(Block Block, float Y)> Blocks);

    public static byte[] Write(List<PageDescriptor> descriptors)
    {
        var measure = new Canvas(XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards), 1, 1);
        var pages = new List<PlacedPage>();
        foreach (var descriptor in descriptors)
        {
            var (width, top, bottom) = Frame(measure, descriptor);
            var available = bottom - top;
            var page = new PlacedPage(descriptor, []);
            pages.Add(page);
            var y = 0f;
            foreach (var block in descriptor.ContentContainer.Blocks(measure, width))
            {
                // A block is never split. One taller than the space left is moved to a fresh page,
                // and if it is taller than a whole page it runs past the footer. QuestPDF instead
                // splits text, columns and tables over pages, and throws a layout exception for
                // content that can never fit.
                if (y + block.Height > available && page.Blocks.Count > 0)
                {
                    page = new PlacedPage(descriptor, []);
                    pages.Add(page);
                    y = 0;
                    if (block.RepeatedHeader != null)
                    {
                        page.Blocks.Add((block.RepeatedHeader, y));
                        y += block.RepeatedHeader.Height;
                    }
                }
                page.Blocks.Add((block, y));
                y += block.Height;
            }
        }

        using var document = new PdfDocument();
        for (var i = 0; i < pages.Count; i++)
        {
            var descriptor = pages[i].Descriptor;
            var pdfPage = document.AddPage();
            pdfPage.Width = XUnit.FromPoint(descriptor.PageSize.Width);
            pdfPage.Height = XUnit.FromPoint(descriptor.PageSize.Height);
            using var graphics = XGraphics.FromPdfPage(pdfPage);
            var canvas = new Canvas(graphics, i + 1, pages.Count);
            var (width, top, bottom) = Frame(canvas, descriptor);
            var margin = descriptor.MarginPoints;
            IElement header = descriptor.HeaderContainer, footer = descriptor.FooterContainer;
            header.Draw(canvas, margin, margin, width, top - margin, Align.Left);
            foreach (var (block, y) in pages[i].Blocks)
                block.Draw(canvas, margin, top + y);
            footer.Draw(canvas, margin, bottom, width, descriptor.PageSize.Height - margin - bottom, Align.Left);
        }
        using var stream = new MemoryStream();
        document.Save(stream);
        return stream.ToArray();
    }

    /// <summary>The content's width, and where it starts and ends below the header and above the footer.</summary>
    private static (float Width, float Top, float Bottom) Frame(Canvas canvas, PageDescriptor page)
    {
        var margin = page.MarginPoints;
        var width = page.PageSize.Width - 2 * margin;
        var top = margin + ((IElement)page.HeaderContainer).Measure(canvas, width);
        var bottom = page.PageSize.Height - margin - ((IElement)page.FooterContainer).Measure(canvas, width);
        return (width, top, bottom);
    }

    /// <summary>PDFsharp finds no system fonts on Linux: this hands it DejaVu Sans and DejaVu Sans Bold.</summary>
    private sealed class DejaVuFontResolver : IFontResolver
    {
        private const string Folder = "/usr/share/fonts/truetype/dejavu/";

        /// <summary>
        /// The family name and the italic flag are ignored, so all text comes out as DejaVu Sans
        /// regular or bold. QuestPDF's own default font is Lato. A missing .ttf file makes GetFont
        /// throw.
        /// </summary>
        public FontResolverInfo? ResolveTypeface(string familyName, bool bold, bool italic) =>
            new(bold ? "DejaVuSans-Bold" : "DejaVuSans");

        public byte[]? GetFont(string faceName) => File.ReadAllBytes(Folder + faceName + ".ttf");
    }
}
