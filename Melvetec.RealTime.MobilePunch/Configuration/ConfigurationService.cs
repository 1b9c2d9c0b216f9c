/*
 * Fetches the employee's configuration from the API: GetConfiguration requests the "Configuration"
 * resource through the injected ApiConnection, typed as EmployeeConfiguration, and returns the
 * reply's Result.
 */
using System;
using System.Threading.Tasks;

using Melvetec.RealTime.MobilePunch.Communications;

namespace Melvetec.RealTime.MobilePunch.Configuration
{
    public sealed class ConfigurationService
    {
        private readonly ApiConnection apiConnection;

        public ConfigurationService(ApiConnection apiConnection)
        {
            this.apiConnection = apiConnection;
        }

        public async Task<EmployeeConfiguration> GetConfiguration()
        {
            var result = await this.apiConnection.Get<EmployeeConfiguration>("Configuration");
            return result.Result;
        }
    }
}
