/*
 * Registers Jasper reporting with dependency injection. The callback fills a builder's
 * configuration immediately, and that instance is registered as a singleton. The client is also
 * registered as a singleton, so it receives the same configuration.
 */
using Microsoft.Extensions.DependencyInjection;
using Profile.Core.Reports.Jasper.Configuration;

namespace Profile.Core.Reports.Jasper;

public static class ServiceExtensions
{
    public static IServiceCollection AddJasperReports(this IServiceCollection services,
                                                      Action<JasperReportsConfigurationBuilder> configure)
    {
        var builder = new JasperReportsConfigurationBuilder();
        configure.Invoke(builder);

        services.AddSingleton<IJasperReportsConfiguration>(builder.Configuration);
        services.AddSingleton<IJasperReportsClient, JasperReportsClient>();

        return services;
    }
}
