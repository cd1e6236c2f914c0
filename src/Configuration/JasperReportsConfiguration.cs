/*
 * Holds the server address, credentials and a private list of report entries. AddReport appends
 * entries, and Reports returns a fresh copy of that list.
 */
using Profile.Core.Abstractions;

namespace Profile.Core.Reports.Jasper.Configuration;

public class JasperReportsConfiguration : IJasperReportsConfiguration
{
    public Uri BaseUri { get; set; } = null!;
    public string Username { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;

    /// <summary>
    /// Each read builds a new list, so adding to it leaves the stored entries unchanged. Use
    /// AddReport instead.
    /// </summary>
    public IList<IReportConfiguration> Reports => new List<IReportConfiguration>(_reports);

    private readonly List<IReportConfiguration> _reports = new();

    public void AddReport(string name, string path)
    {
        name.AgainstNull(nameof(name));
        path.AgainstNull(nameof(path));

        _reports.Add(new ReportConfiguration
                     {
                         Name = name,
                         Path = path
                     });
    }
}
