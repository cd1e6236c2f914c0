/*
 * Settable implementation of a report entry, pairing a name with its server path.
 */
namespace Profile.Core.Reports.Jasper.Configuration;

public class ReportConfiguration : IReportConfiguration
{
    public string Name { get; set; } = null!;
    public string Path { get; set; } = null!;
}
