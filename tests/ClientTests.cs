/*
 * These tests exercise the report client over loopback HTTP against the server from
 * stubs/JasperServer. xUnit starts that server once for the class through JasperServerFixture.
 * Each test then builds its own client through AddJasperReports, from a section that lists the
 * named reports. The tests check the bodies returned for HTML and other formats and that parameter
 * values arrive whole. They also check which exception each failure raises: a report the server
 * lacks, a refused login, a name absent from the configuration, and a name configured twice.
 */
using System.Configuration;
using System.Security;
using System.Text;
using JasperServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Profile.Core.Reports.Jasper.Configuration;
using Profile.Core.Reports.Jasper.Configuration.Section;
using Xunit;

namespace Profile.Core.Reports.Jasper.Tests;

/// <summary>
/// Starts the report server stand-in from stubs/JasperServer on a free loopback port.
/// </summary>
public sealed class JasperServerFixture : IAsyncLifetime
{
    /// <summary>
    /// Port 0 lets the operating system choose a free port. The address actually bound is known
    /// only once the server has started.
    /// </summary>
    private readonly WebApplication _server = Program.Build(["--urls", "http://127.0.0.1:0"]);

    /// <summary>
    /// This is read after InitializeAsync, so Urls holds the assigned port. Single expects exactly
    /// one bound address.
    /// </summary>
    public string BaseUri => _server.Urls.Single() + "/jasperserver/";

    public Task InitializeAsync() => _server.StartAsync();

    public Task DisposeAsync() => _server.DisposeAsync().AsTask();
}

public class ClientTests(JasperServerFixture server) : IClassFixture<JasperServerFixture>
{
    /// <summary>
    /// The '&amp;' separates fields in a form body, so a successful login with this password shows
    /// it was sent encoded.
    /// </summary>
    private const string Password = "p@ss&word";

    private IJasperReportsClient Client(string password, params string[] names)
    {
        // Each name n is configured at path "reports/n", so "accounts" maps to "reports/accounts",
        // the path the server echoes back.
        var section = new JasperSection
        {
            BaseUri = server.BaseUri,
            Username = "report-user",
            Password = password,
            Reports = [..names.Select(n => new ReportElement { Name = n, Path = "reports/" + n })]
        };
        // Every call builds a new service provider, so each test's client comes from its own
        // section. Passing false keeps the password as plain text.
        return new ServiceCollection()
               .AddJasperReports(b => b.Configuration = section.Apply(false))
               .BuildServiceProvider()
               .GetRequiredService<IJasperReportsClient>();
    }

    [Fact]
    public async Task RenderAsync_returns_the_report_as_HTML_with_and_without_parameters()
    {
        var client = Client(Password, "accounts");

        // With no parameters the list is empty. The heading shows the configured path, not the
        // report name.
        Assert.Equal("<html><body><h1>reports/accounts</h1><p>Format: html</p><ul></ul></body></html>",
                     await client.RenderAsync("accounts"));
        // Parameters appear in the order they were added to the dictionary.
        Assert.Contains("<ul><li>city=Oslo</li><li>year=2026</li></ul>",
                        await client.RenderAsync("accounts", new() { ["city"] = "Oslo", ["year"] = "2026" }));
    }

    [Fact]
    public async Task FetchAsync_returns_the_report_in_the_requested_format()
    {
        var bytes = await Client(Password, "accounts").FetchAsync("accounts", new() { ["city"] = "Oslo" }, ReportOutputFormat.Pdf);

        // For non-HTML formats the server replies with plain lines, so the bytes decode to
        // readable text.
        Assert.Equal("Report: reports/accounts\nFormat: pdf\ncity=Oslo\n", Encoding.UTF8.GetString(bytes));
    }

    [Fact]
    public async Task Parameter_values_reach_the_server_whole()
    {
        // The value holds '&', '=' and a space, each of which would split or alter the query if
        // sent unencoded.
        var bytes = await Client(Password, "accounts").FetchAsync("accounts", new() { ["note"] = "a&b=c d" }, ReportOutputFormat.Csv);

        Assert.EndsWith("\nnote=a&b=c d\n", Encoding.UTF8.GetString(bytes));
    }

    [Fact]
    public async Task A_report_the_server_lacks_throws_instead_of_returning_the_error_body()
    {
        // The name is configured here, but the server has no "reports/missing" and answers 404.
        // That reply must surface as an exception, not as a body.
        var client = Client(Password, "missing");

        await Assert.ThrowsAsync<HttpRequestException>(() => client.RenderAsync("missing"));
        await Assert.ThrowsAsync<HttpRequestException>(() => client.FetchAsync("missing", ReportOutputFormat.Pdf));
    }

    [Fact]
    public async Task A_refused_login_throws_SecurityException()
    {
        // The server answers this login with 401 Unauthorized, which the client is expected to
        // raise as SecurityException.
        var client = Client("wrong", "accounts");

        await Assert.ThrowsAsync<SecurityException>(() => client.RenderAsync("accounts"));
        await Assert.ThrowsAsync<SecurityException>(() => client.FetchAsync("accounts", ReportOutputFormat.Csv));
    }

    [Fact]
    public async Task An_unconfigured_report_name_throws_ConfigurationErrorsException()
    {
        var client = Client(Password, "accounts");

        await Assert.ThrowsAsync<ConfigurationErrorsException>(() => client.RenderAsync("sales"));
        await Assert.ThrowsAsync<ConfigurationErrorsException>(() => client.FetchAsync("sales", ReportOutputFormat.Csv));
    }

    [Fact]
    public async Task Two_reports_under_one_name_make_the_lookup_throw()
    {
        // The same name is configured twice, so no single report matches "accounts".
        var client = Client(Password, "accounts", "accounts");

        await Assert.ThrowsAsync<InvalidOperationException>(() => client.RenderAsync("accounts"));
        await Assert.ThrowsAsync<InvalidOperationException>(() => client.FetchAsync("accounts", ReportOutputFormat.Csv));
    }
}
