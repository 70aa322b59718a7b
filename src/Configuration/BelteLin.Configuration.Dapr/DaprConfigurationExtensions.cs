/*
 * Registers a Dapr secret store as a configuration source, taking the store and default secret
 * names from the builder's "Dapr" section and appending any caller-supplied secret descriptors.
 */
using System.Collections.Generic;
using System.Linq;
using Dapr.Client;
using Dapr.Extensions.Configuration;
using Dapr.Extensions.Configuration.DaprSecretStore;
using Microsoft.Extensions.Configuration;

namespace BelteLin.Configuration.Dapr
{
    public static class DaprConfigurationExtensions
    {
        /// <summary>Adds a Dapr Secret Store configuration source to <paramref name="configurationBuilder" />.</summary>
        /// <param name="configurationBuilder">The <see cref="IConfigurationBuilder" />.</param>
        /// <param name="secretDescriptors">The list of secrets to retrieve.</param>
        /// <returns>The <see cref="IConfigurationBuilder" />.</returns>
        public static IConfigurationBuilder AddJyDaprSecretStore(
            this IConfigurationBuilder configurationBuilder,
            IEnumerable<DaprSecretDescriptor>? secretDescriptors = null)
        {
            // Builds the configuration added so far, so the "Dapr" settings must already be on the
            // builder; sources added later are not read here.
            var daprConfiguration = configurationBuilder.Build().GetSection("Dapr");
        
            var daprClient = new DaprClientBuilder().Build();
            // Secret keys containing "." or "__" are split into nested sections, so "Db.Password"
            // becomes "Db:Password".
            var keyDelimiters = new List<string> { ".", "__" };
            
            var configuration = new DaprSecretStoreConfigurationSource
            {
                Store = daprConfiguration.GetValue<string>("SecretStore:Name")!,
                Client = daprClient,
                SecretDescriptors = new List<DaprSecretDescriptor>
                {
                    new DaprSecretDescriptor(daprConfiguration.GetValue<string>("SecretStore:SecretName")!, true, "")
                }
            };
            
            if (keyDelimiters != null)
            {
                configuration.KeyDelimiters = keyDelimiters.ToList();
            }

            // A null or empty sequence leaves only the default descriptor.
            if (secretDescriptors != null && secretDescriptors.Count() > 0)
            {
                configuration.SecretDescriptors.AddRange(secretDescriptors);
            }
        
            configurationBuilder.Add(configuration);
        
            return configurationBuilder;
        }
    }
}
