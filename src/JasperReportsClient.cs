/*
 * Reports come from the Jasper REST v2 API through one HttpClient built on the configured base
 * URI. Each render or fetch first posts the credentials to the login endpoint, then finds the
 * report's path by name. It builds the report URI with the format's extension, appends escaped
 * query parameters, and returns the body as text or bytes. The default cookie handling of
 * HttpClient carries the login session to the report request.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Security;
using System.Threading.Tasks;
using Profile.Core.Reports.Jasper.Configuration;

namespace Profile.Core.Reports.Jasper;

public class JasperReportsClient : IJasperReportsClient
{
    private readonly HttpClient _httpClient;
    private readonly IJasperReportsConfiguration _configuration;

    public JasperReportsClient(IJasperReportsConfiguration configuration)
    {
        _configuration = configuration;
        // One HttpClient is created per client instance and reused for all login and report
        // requests.
        _httpClient = new HttpClient
                      {
                          BaseAddress = configuration.BaseUri
                      };
    }

    public async Task<string> RenderAsync(string reportName)
    {
        return await RenderAsync(reportName, null);
    }

    public async Task<string> RenderAsync(string reportName, Dictionary<string, string>? parameters)
    {
        // Login runs again before every request, and a failed login surfaces as SecurityException.
        if (!await Login())
        {
            throw new SecurityException($"Unable to login to Jasper reports server: {_configuration.BaseUri}");
        }
        
        // SingleOrDefault returns null when no entry matches. Because AddReport accepts duplicate
        // names, it throws InvalidOperationException when two entries share the name.
        var report = _configuration.Reports.Where(rc => rc.Name == reportName).SingleOrDefault();
        if (report == null)
        {
            throw new ConfigurationErrorsException("Unable to locate configuration for report: " + reportName);
        }
        
        // The absolute base is written into the string, so BaseUri must end with a slash. For
        // example, a base ending in /jasperserver/ and path sales give
        // .../jasperserver/rest_v2/reports/sales.html.
        var uri = $"{_configuration.BaseUri}rest_v2/reports/{report.Path}.html";

        if (parameters != null)
        {
            AddParameters(ref uri, parameters);
        }

        var response = await _httpClient.GetAsync(uri);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync();
    }

    public async Task<byte[]> FetchAsync(string reportName, ReportOutputFormat outputFormat)
    {
        return await FetchAsync(reportName, null, outputFormat);
    }

    public async Task<byte[]> FetchAsync(string reportName, Dictionary<string, string>? parameters, ReportOutputFormat outputFormat)
    {
        if (!await Login())
        {
            throw new SecurityException($"Unable to login to Jasper reports server: {_configuration.BaseUri}");
        }
        var report = _configuration.Reports.Where(rc => rc.Name == reportName).SingleOrDefault();
        if (report == null)
        {
            throw new ConfigurationErrorsException("Unable to locate configuration for report: " + reportName);
        }
        // The relative URI is resolved against BaseAddress. For example, Pdf gives
        // rest_v2/reports/{path}.pdf, while a format with no extension interpolates its null as
        // empty.
        var uri = $"rest_v2/reports/{report.Path}{outputFormat.ToFileExtension()}";
        
        if (parameters != null)
        {
            AddParameters(ref uri, parameters);
        }

        var response = await _httpClient.GetAsync(uri);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsByteArrayAsync();
    }

    /// <summary>
    /// Returns true only for a 2xx response and never throws on rejection, leaving the callers to
    /// raise the error.
    /// </summary>
    private async Task<bool> Login()
    {
        // Credentials travel form-encoded in the body of the login request, not in its URI.
        var response = await _httpClient.PostAsync("rest_v2/login", new FormUrlEncodedContent(new Dictionary<string, string>
                                                                    {
                                                                        ["j_username"] = _configuration.Username ?? string.Empty,
                                                                        ["j_password"] = _configuration.Password ?? string.Empty
                                                                    }));
        return response.IsSuccessStatusCode;
    }
    
    /// <summary>
    /// The first parameter is joined with "?" and the rest with "&amp;", so the URI must not
    /// already carry a query. Keys and values are escaped.
    /// </summary>
    private void AddParameters(ref string uri, Dictionary<string, string> parameters)
    {
        // An empty dictionary leaves the URI untouched, with no trailing question mark.
        if (!parameters.Any())
        {
            return;
        }

        var sep = "?";
        foreach(var parameter in parameters)
        {
            // Pairs are added in dictionary order. For example, from="a b" and id="7" append
            // ?from=a%20b&id=7.
            uri += $"{sep}{Uri.EscapeDataString(parameter.Key)}={Uri.EscapeDataString(parameter.Value)}";
            sep = "&";
        }
    }
}
