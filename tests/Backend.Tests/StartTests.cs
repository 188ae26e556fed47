/*
 * Boots the backend through the shared BackendFactory fixture and checks that a request for the
 * site list made without signing in succeeds and returns a JSON array.
 */
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Backend.Tests
{
    public class StartTests : IClassFixture<BackendFactory>
    {
        private readonly BackendFactory _factory;

        public StartTests(BackendFactory factory)
        {
            _factory = factory;
        }

        [Fact]
        public async Task AnonymousGetOfSitesAnswersAJsonList()
        {
            var response = await _factory.CreateClient().GetAsync("/sites/api/sites");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // Parse throws on a body that is not JSON, so a malformed response fails the test
            // here, before the kind check.
            var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
            Assert.Equal(JsonValueKind.Array, json.RootElement.ValueKind);
        }
    }
}
