/*
 * Runs the static Web client against the in-memory stub service and checks each call's effect by
 * reading the tag back. xUnit makes a new instance for every test, so each test gets its own empty
 * service on an OS-chosen port and may register "T1" again, and Dispose stops that service. Tests
 * act as stub user "1" through token-ana unless they switch Web.authorization.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Stubs;
using Xunit;

namespace ObreRia.Tests
{
    // One class, so that Web's static fields are never shared by tests running in parallel.
    public class WebTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS pick a free port, and Start returns only after the server has
        /// started.
        /// </summary>
        private readonly WebApplication service = TagService.Start("http://127.0.0.1:0");

        public WebTests()
        {
            Web.base_url = service.Urls.First();
            Web.authorization = "token-ana";
        }

        public void Dispose()
        {
            service.StopAsync().Wait();
        }

        [Fact]
        public async Task RegisterThenInfo()
        {
            await Web.RegisterTag("T1", "org-a", "drill.png", "Red drill");
            TagInfo info = await Web.GetTagInfo("T1");
            Assert.Equal("success", info.Result);
            Assert.Equal("T1", info.Serial);
            // Owner holds the stub's user id for token-ana, not the token itself.
            Assert.Equal("1", info.Owner);
            Assert.Equal("org-a", info.Org);
            Assert.Equal("Red drill", info.Description);
            Assert.Equal(0, info.Lost);
        }

        [Fact]
        public async Task LostThenFound()
        {
            await Web.RegisterTag("T1", "org-a", "drill.png", "Red drill");
            await Web.MarkLost("T1");
            Assert.Equal(1, (await Web.GetTagInfo("T1")).Lost);
            await Web.MarkFound("T1");
            Assert.Equal(0, (await Web.GetTagInfo("T1")).Lost);
        }

        [Fact]
        public async Task Contact()
        {
            ContactInfo contact = await Web.GetContactInfo("2");
            Assert.Equal("success", contact.Result);
            Assert.Equal("Ben", contact.f_name);
            Assert.Equal("Okafor", contact.l_name);
            Assert.Equal("ben@example.com", contact.contact_email);
            Assert.Equal("555-0102", contact.contact_phone);
        }

        [Fact]
        public async Task Edit()
        {
            await Web.RegisterTag("T1", "org-a", "drill.png", "Red drill");
            await Web.EditTag("T1", "description", "Blue drill");
            Assert.Equal("Blue drill", (await Web.GetTagInfo("T1")).Description);
        }

        [Fact]
        public async Task Transfer()
        {
            await Web.RegisterTag("T1", "org-a", "drill.png", "Red drill");
            await Web.TransferTag("T1", "ben@example.com");
            Assert.Equal("2", (await Web.GetTagInfo("T1")).Owner);
        }

        [Fact]
        public async Task StartRegistersWithSettings()
        {
            string home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(home, "ObreRia"));
            File.WriteAllText(Path.Combine(home, "ObreRia", "config.json"), "{\"AuthToken\": \"token-ben\", \"OrgID\": \"org-b\"}");
            // On Linux this makes Main's ApplicationData lookup land in home, so it reads the file
            // written above.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Environment.SetEnvironmentVariable("TAGSERVICE_URL", service.Urls.First());
            // Cleared so that only TAGSERVICE_URL can give Main the address.
            Web.base_url = null;

            Assert.Equal(0, await Program.Main(new[] { "register", "T2", "saw.png", "Saw" }));
            TagInfo info = await Web.GetTagInfo("T2");
            // Owner "2" and org "org-b" show that Main used the token and organisation from the
            // file.
            Assert.Equal("2", info.Owner);
            Assert.Equal("org-b", info.Org);
        }

        [Fact]
        public async Task Errors()
        {
            await Web.RegisterTag("T1", "org-a", "drill.png", "Red drill");
            // A refused register is expected to throw with the service's own error type as its
            // message.
            Assert.Equal("tag exists", (await Assert.ThrowsAsync<Exception>(() => Web.RegisterTag("T1", "org-a", "drill.png", "Red drill"))).Message);
            // An unknown serial does not throw, and the error shows only in Result.
            Assert.Equal("error", (await Web.GetTagInfo("T9")).Result);

            Web.authorization = "token-ben";
            // Ben is not T1's owner, and the expected message is a fixed one, not the service's
            // "not the owner".
            Assert.Equal("Failed to mark tag as lost", (await Assert.ThrowsAsync<Exception>(() => Web.MarkLost("T1"))).Message);

            Web.authorization = "no-such-token";
            // The stub answers an unknown token with status 401, and registering is expected to
            // fail with a fixed message.
            Assert.Equal("Failed to register tag", (await Assert.ThrowsAsync<Exception>(() => Web.RegisterTag("T3", "org-a", "drill.png", "Red drill"))).Message);
        }
    }
}
