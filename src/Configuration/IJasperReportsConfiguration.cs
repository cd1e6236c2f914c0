/*
 * Contract for the server address, login credentials and named report paths that the client reads.
 */
namespace Profile.Core.Reports.Jasper.Configuration;

public interface IJasperReportsConfiguration
{
    public Uri BaseUri { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
    IList<IReportConfiguration> Reports { get; }
    void AddReport(string name, string path);
}
