// Stand-in for QuestPDF, written for this project from the calls its report exporters make (see README "stubs/").
// The fluent surface: a document of pages, each with header, content and footer, built from containers
// that hold text, columns, tables or lines. Layout.cs lays it out and writes the PDF.
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace QuestPDF.Fluent;

/// <summary>
/// QuestPDF.Settings.License is never read here, unlike QuestPDF, which throws when a PDF is
/// generated with no licence type set.
/// </summary>
public sealed class Document
{
    private readonly List<PageDescriptor> pages = [];

    public static Document Create(Action<DocumentContainer> handler)
    {
        var document = new Document();
        handler(new DocumentContainer(document.pages));
        return document;
    }

    public byte[] GeneratePdf() => PdfWriter.Write(pages);
}

public sealed class DocumentContainer
{
    private readonly List<PageDescriptor> pages;

    internal DocumentContainer(List<PageDescriptor> pages) => this.pages = pages;

    public void Page(Action<PageDescriptor> handler)
    {
        var page = new PageDescriptor();
        handler(page);
        pages.Add(page);
    }
}

public sealed class PageDescriptor
{
    internal PageSize PageSize { get; private set; } = PageSizes.A4;
    internal float MarginPoints { get; private set; }
    internal Container HeaderContainer { get; } = new();
    internal Container ContentContainer { get; } = new();
    internal Container FooterContainer { get; } = new();

    public void Size(PageSize size) => PageSize = size;

    // Unit holds only Centimetre.
    public void Margin(float value, Unit unit) => MarginPoints = value * 72f / 2.54f;

    public Container Header() => HeaderContainer;
    public Container Content() => ContentContainer;
    public Container Footer() => FooterContainer;
}

internal enum Align { Left, Center, Right }

/// <summary>A box: border and background at its edge, padding inside, then one child.</summary>
public sealed class Container : IElement
{
    /// <summary>
    /// Every setting lands on this one box, so call order is lost: background and borders always
    /// cover the whole box around the padding. In QuestPDF each call wraps a new container, so the
    /// order of calls decides what sits inside what.
    /// </summary>
    internal float PadTop, PadRight, PadBottom, PadLeft, BorderTopWidth, BorderBottomWidth;
    internal string BorderColorValue = Colors.Black;
    internal string? BackgroundColor;
    internal Align? Alignment;
    internal IElement? Child;

    public Container Padding(float value) { PadTop += value; PadRight += value; PadBottom += value; PadLeft += value; return this; }
    public Container PaddingTop(float value) { PadTop += value; return this; }
    public Container PaddingBottom(float value) { PadBottom += value; return this; }
    public Container PaddingVertical(float value) { PadTop += value; PadBottom += value; return this; }
    public Container BorderTop(float width) { BorderTopWidth = width; return this; }
    public Container BorderBottom(float width) { BorderBottomWidth = width; return this; }
    public Container BorderColor(string color) { BorderColorValue = color; return this; }
    public Container Background(string color) { BackgroundColor = color; return this; }
    public Container AlignRight() { Alignment = Align.Right; return this; }
    public Container AlignCenter() { Alignment = Align.Center; return this; }

    /// <summary>
    /// A second content call on the same container silently replaces Child here, whereas QuestPDF
    /// throws when a container is given content twice.
    /// </summary>
    public TextSpanDescriptor Text(string? text)
    {
        var descriptor = new TextDescriptor();
        Child = descriptor;
        return descriptor.Span(text);
    }

    public void Text(Action<TextDescriptor> content)
    {
        var descriptor = new TextDescriptor();
        content(descriptor);
        Child = descriptor;
    }

    public void Column(Action<ColumnDescriptor> content)
    {
        var column = new ColumnDescriptor();
        content(column);
        Child = column;
    }

    public void Table(Action<TableDescriptor> content)
    {
        var table = new TableDescriptor();
        content(table);
        Child = table;
    }

    public LineDescriptor LineHorizontal(float thickness)
    {
        var line = new LineDescriptor(thickness);
        Child = line;
        return line;
    }

    float IElement.Measure(Canvas canvas, float width) =>
        PadTop + PadBottom + (Child?.Measure(canvas, width - PadLeft - PadRight) ?? 0);

    void IElement.Draw(Canvas canvas, float x, float y, float width, float height, Align align)
    {
        if (BackgroundColor != null)
            canvas.FillRectangle(BackgroundColor, x, y, width, height);
        Child?.Draw(canvas, x + PadLeft, y + PadTop, width - PadLeft - PadRight, height - PadTop - PadBottom, Alignment ?? align);
        if (BorderTopWidth > 0)
            canvas.FillRectangle(BorderColorValue, x, y, width, BorderTopWidth);
        if (BorderBottomWidth > 0)
            canvas.FillRectangle(BorderColorValue, x, y + height - BorderBottomWidth, width, BorderBottomWidth);
    }

    /// <summary>A plain container hands on its column's items or its table's rows so they can run over pages.</summary>
    internal IEnumerable<Block> Blocks(Canvas canvas, float width)
    {
        var plain = PadTop + PadRight + PadBottom + PadLeft + BorderTopWidth + BorderBottomWidth == 0
            && BackgroundColor == null && Alignment == null;
        return plain && Child is ColumnDescriptor column ? column.Blocks(canvas, width)
            : plain && Child is TableDescriptor table ? table.Blocks(canvas, width)
            : [Block.Of(this, canvas, width)];
    }
}

public sealed class ColumnDescriptor : IElement
{
    private readonly List<Container> items = [];

    public Container Item()
    {
        var item = new Container();
        items.Add(item);
        return item;
    }

    float IElement.Measure(Canvas canvas, float width) => items.Sum(i => ((IElement)i).Measure(canvas, width));

    void IElement.Draw(Canvas canvas, float x, float y, float width, float height, Align align)
    {
        foreach (IElement item in items)
        {
            var itemHeight = item.Measure(canvas, width);
            item.Draw(canvas, x, y, width, itemHeight, align);
            y += itemHeight;
        }
    }

    internal IEnumerable<Block> Blocks(Canvas canvas, float width) => items.SelectMany(i => i.Blocks(canvas, width));
}

public sealed class ColumnsDefinitionDescriptor
{
    internal List<float> Weights { get; } = [];

    public void RelativeColumn(float weight) => Weights.Add(weight);
}

public sealed class TableHeaderDescriptor
{
    internal List<Container> Cells { get; } = [];

    public Container Cell()
    {
        var cell = new Container();
        Cells.Add(cell);
        return cell;
    }
}

/// <summary>Cells fill the columns left to right, a new row each time the columns are full.</summary>
public sealed class TableDescriptor : IElement
{
    private readonly ColumnsDefinitionDescriptor columns = new();
    private readonly TableHeaderDescriptor header = new();
    private readonly List<Container> cells = [];

    public void ColumnsDefinition(Action<ColumnsDefinitionDescriptor> handler) => handler(columns);
    public void Header(Action<TableHeaderDescriptor> handler) => handler(header);

    public Container Cell()
    {
        var cell = new Container();
        cells.Add(cell);
        return cell;
    }

    private float[] Widths(float width)
    {
        var total = columns.Weights.Sum();
        return columns.Weights.Select(w => width * w / total).ToArray();
    }

    private IEnumerable<Container[]> Rows(List<Container> list) =>
        list.Chunk(Math.Max(columns.Weights.Count, 1));

    private static float RowHeight(Canvas canvas, Container[] row, float[] widths) =>
        row.Select((cell, i) => ((IElement)cell).Measure(canvas, widths[i])).DefaultIfEmpty(0).Max();

    private static void DrawRow(Canvas canvas, Container[] row, float[] widths, float x, float y, float height, Align align)
    {
        for (var i = 0; i < row.Length; i++)
        {
            ((IElement)row[i]).Draw(canvas, x, y, widths[i], height, align);
            x += widths[i];
        }
    }

    private Block RowsBlock(Canvas canvas, IEnumerable<Container[]> rows, float width, Block? repeatedHeader)
    {
        var widths = Widths(width);
        var list = rows.ToList();
        var heights = list.Select(r => RowHeight(canvas, r, widths)).ToList();
        return new Block(heights.Sum(), (c, x, y) =>
        {
            for (var i = 0; i < list.Count; i++)
            {
                DrawRow(c, list[i], widths, x, y, heights[i], Align.Left);
                y += heights[i];
            }
        }, repeatedHeader);
    }

    float IElement.Measure(Canvas canvas, float width) => Blocks(canvas, width).Sum(b => b.Height);

    void IElement.Draw(Canvas canvas, float x, float y, float width, float height, Align align)
    {
        foreach (var block in Blocks(canvas, width))
        {
            block.Draw(canvas, x, y);
            y += block.Height;
        }
    }

    /// <summary>The header, then each row; a row that starts a new page brings the header with it.</summary>
    internal IEnumerable<Block> Blocks(Canvas canvas, float width)
    {
        Block? headerBlock = null;
        if (header.Cells.Count > 0)
        {
            headerBlock = RowsBlock(canvas, Rows(header.Cells), width, null);
            yield return headerBlock;
        }
        foreach (var row in Rows(cells))
            yield return RowsBlock(canvas, [row], width, headerBlock);
    }
}

public sealed class LineDescriptor(float thickness) : IElement
{
    private string color = Colors.Black;

    public LineDescriptor LineColor(string value)
    {
        color = value;
        return this;
    }

    float IElement.Measure(Canvas canvas, float width) => thickness;

    void IElement.Draw(Canvas canvas, float x, float y, float width, float height, Align align) =>
        canvas.FillRectangle(color, x, y, width, thickness);
}

public sealed class TextDescriptor : IElement
{
    internal List<TextSpanDescriptor> Spans { get; } = [];

    public TextSpanDescriptor Span(string? text) => Add(new TextSpanDescriptor(text ?? "", SpanKind.Plain));
    public TextSpanDescriptor CurrentPageNumber() => Add(new TextSpanDescriptor("", SpanKind.PageNumber));
    public TextSpanDescriptor TotalPages() => Add(new TextSpanDescriptor("", SpanKind.TotalPages));

    private TextSpanDescriptor Add(TextSpanDescriptor span)
    {
        Spans.Add(span);
        return span;
    }

    float IElement.Measure(Canvas canvas, float width) => TextLayout.Lines(canvas, Spans, width).Sum(l => l.Height);

    void IElement.Draw(Canvas canvas, float x, float y, float width, float height, Align align)
    {
        foreach (var line in TextLayout.Lines(canvas, Spans, width))
        {
            var left = x + align switch
            {
                Align.Right => width - line.Width,
                Align.Center => (width - line.Width) / 2,
                _ => 0
            };
            foreach (var run in line.Runs)
            {
                canvas.DrawText(run, left, y + line.Height - line.Descent);
                left += run.Width;
            }
            y += line.Height;
        }
    }
}

internal enum SpanKind { Plain, PageNumber, TotalPages }

public sealed class TextSpanDescriptor
{
    internal string Value { get; }
    internal SpanKind Kind { get; }
    internal float Size { get; private set; } = 12;
    internal bool IsBold { get; private set; }
    internal string Color { get; private set; } = Colors.Black;

    internal TextSpanDescriptor(string value, SpanKind kind)
    {
        Value = value;
        Kind = kind;
    }

    public TextSpanDescriptor FontSize(float size) { Size = size; return this; }
    public TextSpanDescriptor Bold() { IsBold = true; return this; }

    // The font has no semibold face: semibold prints bold.
    public TextSpanDescriptor SemiBold() => Bold();

    public TextSpanDescriptor FontColor(string color) { Color = color; return this; }
}
