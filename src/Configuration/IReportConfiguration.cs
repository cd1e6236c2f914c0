/*
 * Pairs a report's lookup name with its path on the report server.
 */
namespace Profile.Core.Reports.Jasper.Configuration;

public interface IReportConfiguration
{
    string Name { get; set; }
    string Path { get; set; }
}
