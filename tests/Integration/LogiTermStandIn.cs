/*
 * Hosts the server program from the stubs project inside the test process, so integration tests
 * can reach it over HTTP. The static constructor makes one AES key and IV and publishes them
 * through the environment variables that Encryption names, before any instance starts. Server and
 * client in this process therefore share the same values. Dispose stops the host and releases it.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using Dorvevex.Security;
using Microsoft.AspNetCore.Builder;

namespace Dorvevex.Tests.Integration
{
    /// <summary>
    /// Starts the stubs/LogiTermServer stand-in on a free loopback port, sharing this process's
    /// AES key and IV with the client.
    /// </summary>
    internal sealed class LogiTermStandIn : IDisposable
    {
        public readonly string BaseUrl;
        private readonly WebApplication _app;

        static LogiTermStandIn()
        {
            // Aes.Create fills Key and IV with random values; only their Base64 text is kept after
            // the using block.
            using (var aes = Aes.Create())
            {
                Environment.SetEnvironmentVariable(Encryption.KeySetting, Convert.ToBase64String(aes.Key));
                Environment.SetEnvironmentVariable(Encryption.IVSetting, Convert.ToBase64String(aes.IV));
            }
        }

        public LogiTermStandIn(params string[] settings)
        {
            // Port 0 lets the system pick a free port, and the URL setting is appended after the
            // caller's settings.
            _app = LogiTermServer.Program.Build(settings.Append("--urls=http://127.0.0.1:0").ToArray());
            _app.StartAsync().Wait();
            // Urls is read after startup, when it holds the real bound port. The trailing slash
            // lets tests add relative paths.
            BaseUrl = _app.Urls.First() + "/";
        }

        public void Dispose()
        {
            _app.StopAsync().Wait();
            ((IDisposable)_app).Dispose();
        }
    }
}
