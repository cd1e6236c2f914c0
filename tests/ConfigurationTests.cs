/*
 * These tests check, without any server, how JasperSection.Apply builds a
 * JasperReportsConfiguration, with and without deciphering the password. They also check that
 * AddReport rejects null arguments and that Reports cannot be changed from outside. Finally they
 * check how ToFileExtension maps each ReportOutputFormat.
 */
using System.Security.Cryptography;
using System.Text;
using Profile.Core.Reports.Jasper.Configuration;
using Profile.Core.Reports.Jasper.Configuration.Section;
using Xunit;

namespace Profile.Core.Reports.Jasper.Tests;

public class ConfigurationTests
{
    /// <summary>
    /// Two reports are listed so that their order can be checked after Apply.
    /// </summary>
    private static JasperSection Section(string password) => new()
    {
        BaseUri = "http://127.0.0.1:5080/jasperserver/",
        Username = "report-user",
        Password = password,
        Reports = [new ReportElement { Name = "accounts", Path = "reports/accounts" },
                   new ReportElement { Name = "sales", Path = "reports/sales" }]
    };

    [Fact]
    public void Apply_builds_the_configuration_from_a_plain_password()
    {
        var configuration = Section("p@ss&word").Apply(false);

        Assert.Equal(new Uri("http://127.0.0.1:5080/jasperserver/"), configuration.BaseUri);
        Assert.Equal("report-user", configuration.Username);
        Assert.Equal("p@ss&word", configuration.Password);
        Assert.Equal(["accounts:reports/accounts", "sales:reports/sales"],
                     configuration.Reports.Select(r => $"{r.Name}:{r.Path}"));
    }

    [Fact]
    public void Apply_deciphers_an_AES_ciphered_password()
    {
        using var aes = Aes.Create();
        aes.GenerateKey();
        aes.GenerateIV();
        // This builds the layout AesDecipher reads: the IV followed by the CBC cipher text, all in
        // Base64. The 'ö' checks that the bytes are decoded as UTF-8.
        var cipherText = Convert.ToBase64String(
            [..aes.IV, ..aes.EncryptCbc(Encoding.UTF8.GetBytes("p@ss&wörd"), aes.IV)]);
        // Environment variables are process-wide, so this key stays set for any test that runs
        // later.
        Environment.SetEnvironmentVariable("PROFILE_AES_KEY", Convert.ToBase64String(aes.Key));

        Assert.Equal("p@ss&wörd", Section(cipherText).Apply(true).Password);
    }

    [Fact]
    public void AddReport_rejects_a_null_name_or_path()
    {
        var configuration = new JasperReportsConfiguration();

        Assert.Equal("name", Assert.Throws<ArgumentNullException>(() => configuration.AddReport(null!, "p")).ParamName);
        Assert.Equal("path", Assert.Throws<ArgumentNullException>(() => configuration.AddReport("n", null!)).ParamName);
        // Empty shows that a rejected call leaves no partial entry behind.
        Assert.Empty(configuration.Reports);
    }

    [Fact]
    public void Changing_the_list_that_Reports_returns_changes_nothing()
    {
        var configuration = new JasperReportsConfiguration();
        configuration.AddReport("accounts", "reports/accounts");

        // Reports hands out a list whose changes never reach the configuration, so clearing it and
        // adding to it leaves only "accounts".
        configuration.Reports.Clear();
        configuration.Reports.Add(new ReportConfiguration { Name = "x", Path = "y" });

        Assert.Equal("accounts", Assert.Single(configuration.Reports).Name);
    }

    [Fact]
    public void ToFileExtension_maps_each_format_and_gives_null_outside_the_enum()
    {
        // GetValues yields the members in order of their values, which fixes the order of the
        // expected extensions.
        Assert.Equal([".xlsx", ".docx", ".odt", ".ods", ".csv", ".pdf"],
                     Enum.GetValues<ReportOutputFormat>().Select(f => f.ToFileExtension()));
        // 99 matches no member of the enum, so the result is null instead of an exception.
        Assert.Null(((ReportOutputFormat)99).ToFileExtension());
    }
}
