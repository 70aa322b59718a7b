/*
 * Checks that secrets served by the fake sidecar reach configuration under colon-separated keys.
 */
using Xunit;

namespace BelteLin.Configuration.Dapr.Tests
{
    public class DaprConfigurationExtensionsTests
    {
        [Fact]
        public void AddsTheSecretAtColonPaths()
        {
            using var sidecar = DaprSidecar.Start(new() { ["store"] = new() { ["app"] = new() { ["Orders__Url"] = "a" }, ["log"] = new() { ["Logging.Level"] = "b" } } });
            // The "app" secret is named only through Dapr:SecretStore:SecretName, while "log"
            // comes as a descriptor; the assertions expect both loaded, with "__" and "." turned
            // into colons.
            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection([new("Dapr:SecretStore:Name", "store"), new("Dapr:SecretStore:SecretName", "app")])
                .AddJyDaprSecretStore([new("log", true, "")]).Build();
            Assert.Equal("a", configuration["Orders:Url"]);
            Assert.Equal("b", configuration["Logging:Level"]);
        }
    }
}
