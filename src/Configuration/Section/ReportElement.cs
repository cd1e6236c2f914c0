/*
 * One report entry in the section, binding a required lookup name to its server path.
 */
using System.ComponentModel.DataAnnotations;
using System.Configuration;

namespace Profile.Core.Reports.Jasper.Configuration.Section;

public class ReportElement : ConfigurationElement
{
    [Required] public string Name { get; set; } = null!;
    [Required] public string Path { get; set; } = null!;
}
