/*
 * Maps each ReportOutputFormat to the extension FetchAsync appends to a report path, which picks
 * the server's export format. Values outside the six members map to null.
 */
namespace Profile.Core.Reports.Jasper;

public static class OutputFormatExtensions
{
    public static string? ToFileExtension(this ReportOutputFormat format)
    {
        return format switch
        {
            ReportOutputFormat.Csv  => ".csv",
            ReportOutputFormat.Docx => ".docx",
            ReportOutputFormat.Ods  => ".ods",
            ReportOutputFormat.Odt  => ".odt",
            ReportOutputFormat.Pdf  => ".pdf",
            ReportOutputFormat.Xlsx => ".xlsx",
            _ => null
        };
    }
}
