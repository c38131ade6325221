// Stands in for the LogiTerm web server, which is not available. Written from the client's calls
// (001_Dorvevex/src/Net/ServerApiRequestManager.cs, 001_Dorvevex/src/Integration): it answers
// POST api.php, and refuses the Windows login at WALogin/index.php, which it can't do.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace LogiTermServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// Settings (command line --name=value or environment): urls (default
        /// http://127.0.0.1:5080), LOGITERM_AES_KEY and LOGITERM_AES_IV (Base64, the same as the
        /// client's), Modules (terminology module names split by ';', default "Terminology") and
        /// ChallengeKey (default the client's key).
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5080");
            var app = builder.Build();
            var api = new ApiHandler(app.Configuration);
            app.MapPost("/api.php", api.HandleAsync);
            app.MapPost("/WALogin/index.php", () => Results.Unauthorized());
            return app;
        }
    }
}
