/*
 * Configuration section for the Jasper server: address, credentials and report list, all marked
 * Required. Apply deciphers the password only when useCipher is set.
 */
using System.ComponentModel.DataAnnotations;
using System.Configuration;

namespace Profile.Core.Reports.Jasper.Configuration.Section;

public class JasperSection : ConfigurationSection
{
    [Required] public string BaseUri { get; set; } = null!;
    [Required] public string Username { get; set; } = null!;
    [Required] public string Password { get; set; } = null!;
    [Required] public List<ReportElement> Reports { get; set; } = null!;
}
