// Stand-in for a JasperReports Server, which can't be had here: it renders nothing. It serves only
// the REST v2 calls that the client makes, under /jasperserver/: a login that checks the user and
// password posted as a form against appsettings.json and sets a session cookie, and the reports
// listed there, whose body repeats the report path, the format taken from the extension and every
// query parameter.
using System.Collections.Concurrent;
using System.Net;
using Microsoft.AspNetCore.Mvc;

namespace JasperServer;

public static class Program
{
    private const string SessionCookie = "JSESSIONID";

    private static readonly Dictionary<string, string> ContentTypes = new()
    {
        ["html"] = "text/html",
        ["csv"] = "text/csv",
        ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
        ["ods"] = "application/vnd.oasis.opendocument.spreadsheet",
        ["odt"] = "application/vnd.oasis.opendocument.text",
        ["pdf"] = "application/pdf",
        ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"
    };

    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ContentRootPath = AppContext.BaseDirectory
        });
        var app = builder.Build();
        var login = app.Configuration.GetSection("Login");
        var reports = app.Configuration.GetSection("Reports").Get<string[]>() ?? [];
        var sessions = new ConcurrentDictionary<string, bool>();

        app.MapPost("/jasperserver/rest_v2/login", (HttpContext context, [FromForm] string? j_username, [FromForm] string? j_password) =>
        {
            if (j_username != login["Username"] || j_password != login["Password"])
            {
                return Results.Unauthorized();
            }

            var session = Guid.NewGuid().ToString("N");
            sessions[session] = true;
            context.Response.Cookies.Append(SessionCookie, session, new CookieOptions { Path = "/jasperserver" });
            return Results.Ok();
        }).DisableAntiforgery();

        app.MapGet("/jasperserver/rest_v2/reports/{**file}", (HttpContext context, string file) =>
        {
            if (!context.Request.Cookies.TryGetValue(SessionCookie, out var session) || !sessions.ContainsKey(session))
            {
                return Results.Unauthorized();
            }

            var format = Path.GetExtension(file).TrimStart('.');
            if (!ContentTypes.TryGetValue(format, out var contentType))
            {
                return Results.BadRequest($"Unknown output format: {file}");
            }

            var path = file[..^(format.Length + 1)];
            if (!reports.Contains(path))
            {
                return Results.NotFound($"Unknown report: {path}");
            }

            var parameters = context.Request.Query.Select(q => $"{q.Key}={q.Value}").ToList();
            if (format != "html")
            {
                return Results.Text($"Report: {path}\nFormat: {format}\n{string.Join("\n", parameters)}\n", contentType);
            }

            var items = string.Concat(parameters.Select(p => $"<li>{WebUtility.HtmlEncode(p)}</li>"));
            return Results.Text($"<html><body><h1>{WebUtility.HtmlEncode(path)}</h1><p>Format: html</p><ul>{items}</ul></body></html>",
                                contentType);
        });

        return app;
    }
}
