// Stand-in for QuestPDF, written for this project from the calls its report exporters make (see README "stubs/").
// Page sizes and the colours the exporters name (Material Design palette, as "#RRGGBB").
namespace QuestPDF.Helpers;

public sealed class PageSize(float width, float height)
{
    public float Width { get; } = width;
    public float Height { get; } = height;

    public PageSize Portrait() => new(Math.Min(Width, Height), Math.Max(Width, Height));
    public PageSize Landscape() => new(Math.Max(Width, Height), Math.Min(Width, Height));
}

public static class PageSizes
{
    // 210 x 297 mm in points.
    public static PageSize A4 => new(595.28f, 841.89f);
}

public static class Colors
{
    public const string Black = "#000000";

    public static class Grey
    {
        public const string Medium = "#9E9E9E";
        public const string Lighten2 = "#E0E0E0";
        public const string Lighten3 = "#EEEEEE";
        public const string Lighten4 = "#F5F5F5";
    }

    public static class Green
    {
        public const string Darken2 = "#388E3C";
    }

    public static class Red
    {
        public const string Darken2 = "#D32F2F";
    }
}
