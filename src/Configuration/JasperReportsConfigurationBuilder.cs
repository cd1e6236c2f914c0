/*
 * Mutable holder whose Configuration the AddJasperReports callback fills in before it is
 * registered.
 */
namespace Profile.Core.Reports.Jasper.Configuration;

public class JasperReportsConfigurationBuilder
{
    public JasperReportsConfiguration Configuration { get; set; } = new();
}
