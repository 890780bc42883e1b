// Stand-in for QuestPDF, written for this project from the calls its report exporters make (see README "stubs/").
// Settings, licence types and units.
namespace QuestPDF
{
    public static class Settings
    {
        // The exporters set this before each GeneratePdf.
        public static Infrastructure.LicenseType? License { get; set; }
    }
}

namespace QuestPDF.Infrastructure
{
    public enum LicenseType { Community, Professional }

    public enum Unit { Centimetre }
}
