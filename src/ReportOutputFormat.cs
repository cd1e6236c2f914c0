/*
 * Export formats for FetchAsync, turned into URI extensions by ToFileExtension.
 */
namespace Profile.Core.Reports.Jasper;

public enum ReportOutputFormat
{
    Xlsx,
    Docx,
    Odt,
    Ods,
    Csv,
    Pdf
}
