/*
 * Client contract for configured reports looked up by name. RenderAsync returns the report as HTML
 * text, and FetchAsync returns the bytes of a chosen export format. Both accept optional query
 * parameters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Profile.Core.Reports.Jasper;

public interface IJasperReportsClient
{
    Task<string> RenderAsync(string reportName);
    Task<string> RenderAsync(string reportName, Dictionary<string, string>? parameters);
    Task<byte[]> FetchAsync(string reportName, ReportOutputFormat outputFormat);
    Task<byte[]> FetchAsync(string reportName, Dictionary<string, string>? parameters, ReportOutputFormat outputFormat);
}
