/*
 * Turns a bound Jasper configuration section into a JasperReportsConfiguration: it parses the base
 * URI, deciphers the password with AesDecipher when useCipher is true, and registers every report
 * element by its name and path.
 */
using Profile.Core.Encryption;
using Profile.Core.Reports.Jasper.Configuration.Section;

namespace Profile.Core.Reports.Jasper.Configuration;

public static class ConfigurationExtension
{
    public static JasperReportsConfiguration Apply(this JasperSection section, bool useCipher)
    {
        // new Uri throws UriFormatException when BaseUri is not a valid absolute URI.
        var configuration = new JasperReportsConfiguration
                            {
                                BaseUri = new Uri(section.BaseUri),
                                Username = section.Username,
                                Password = useCipher ? section.Password.AesDecipher() : section.Password
                            };
        foreach (var report in section.Reports)
        {
            configuration.AddReport(report.Name, report.Path);
        }

        return configuration;
    }
}
