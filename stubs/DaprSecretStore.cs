// Stand-in for the Dapr.Extensions.Configuration package.
using Dapr.Client;
using Microsoft.Extensions.Configuration;

namespace Dapr.Extensions.Configuration
{
    public record DaprSecretDescriptor(string SecretName, bool IsRequired, string SecretKey);
}

namespace Dapr.Extensions.Configuration.DaprSecretStore
{
    public class DaprSecretStoreConfigurationSource : ConfigurationProvider, IConfigurationSource
    {
        public string Store { get; set; } = "";
        public DaprClient Client { get; set; } = null!;
        public List<DaprSecretDescriptor> SecretDescriptors { get; set; } = new();
        public List<string> KeyDelimiters { get; set; } = new();

        public IConfigurationProvider Build(IConfigurationBuilder builder) => this;

        public override void Load()
        {
            // IsRequired is ignored in this stub, so any failed lookup throws; the real provider
            // skips optional secrets.
            foreach (var pair in SecretDescriptors.SelectMany(descriptor => Client.GetSecretAsync(Store, descriptor.SecretName).GetAwaiter().GetResult()))
            {
                Data[KeyDelimiters.Aggregate(pair.Key, (key, delimiter) => key.Replace(delimiter, ":"))] = pair.Value;
            }
        }
    }
}
