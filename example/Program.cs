// Prints a configured report as HTML and writes it to a file in the given format.
// Usage: dotnet run --project example -- [--cipher] <report> <format> [NAME=VALUE ...]
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Profile.Core.Reports.Jasper;
using Profile.Core.Reports.Jasper.Configuration;
using Profile.Core.Reports.Jasper.Configuration.Section;

// The "--cipher" flag may appear anywhere among the arguments. It is removed before the length
// check so that the report and format are always args[0] and args[1].
var useCipher = args.Contains("--cipher");
args = args.Where(a => a != "--cipher").ToArray();
if (args.Length < 2)
{
    Console.Error.WriteLine("Usage: example [--cipher] <report> <format> [NAME=VALUE ...]");
    return 1;
}

var settings = new ConfigurationBuilder()
               .SetBasePath(AppContext.BaseDirectory)
               .AddJsonFile("appsettings.json")
               .AddEnvironmentVariables()
               .Build();
var section = settings.GetSection("Jasper").Get<JasperSection>()!;
// Validation attributes on the section are checked here. A bad setting then fails at startup with
// a ValidationException, before any client is built.
Validator.ValidateObject(section, new ValidationContext(section), validateAllProperties: true);

var client = new ServiceCollection()
             .AddJasperReports(b => b.Configuration = section.Apply(useCipher))
             .BuildServiceProvider()
             .GetRequiredService<IJasperReportsClient>();

var report = args[0];
var format = Enum.Parse<ReportOutputFormat>(args[1], ignoreCase: true);
// Each extra argument is split at its first '=' only, so "note=a=b" gives note with value "a=b". A
// NAME given twice makes ToDictionary throw.
var parameters = args.Skip(2).Select(a => a.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);

// The report is requested twice: once as HTML text for the console, then again in the chosen
// format for the file.
Console.WriteLine(await client.RenderAsync(report, parameters));
// For example, report "accounts" with Pdf gives "accounts.pdf" in the working directory.
var file = $"{report}{format.ToFileExtension()}";
await File.WriteAllBytesAsync(file, await client.FetchAsync(report, parameters, format));
Console.WriteLine($"Wrote {file}");
return 0;
