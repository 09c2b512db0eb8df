/*
 * Wraps the API service's login call and reduces its result to a bool that is true when the result
 * carries no error.
 */
using System;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.RestApiClient;

namespace MelviNor.Client.Desktop.Application.TestClient
{
    class TestLoginModel
    {
        private IAPIService apiService;

        public TestLoginModel(IAPIService apiService)
        {
            this.apiService = apiService;
        }

        public async Task<bool> Login(string userName, string password, string deviceType, string credentialType)
        {
            // Uses the server name already set on the service, so ServerName must be assigned
            // first.
            var loginResult = await apiService.Login(apiService.ServerName, userName, password, deviceType, credentialType);

            if (loginResult.HasError)
            {
                // Incorrect username and/or password.
                return false;
            }

            return true;
        }
    }
}
