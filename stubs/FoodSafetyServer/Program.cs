// Stands in for the food-safety JSON server the core (FoodSafety.Core DataConnection) posts to:
// one JSON request POSTed at the root, answered as {response PASS/FAIL, responseMessage,
// responseData}. Its data comes from seed.json and what it is sent is kept in the data folder.
using System;
using System.IO;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace FoodSafetyServer
{
    public static class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        public static void Main(string[] args)
        {
            Build(args, null).Run();
        }

        /// <summary>
        /// Builds and starts the server on url, keeping its data under dataFolder (else
        /// FOODSAFETY_DATA, else ./data). Disposing the returned app stops it.
        /// </summary>
        public static WebApplication Start(string url, string dataFolder = null)
        {
            var app = Build(new[] { "--urls", url }, dataFolder);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        static WebApplication Build(string[] args, string dataFolder)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls(DefaultUrl);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

            dataFolder = dataFolder ?? Environment.GetEnvironmentVariable("FOODSAFETY_DATA") ?? "data";
            var server = new ServerData(Path.Combine(dataFolder, "FoodSafetyServer"),
                Path.Combine(AppContext.BaseDirectory, "seed.json"));

            var app = builder.Build();
            app.MapPost("/", async (HttpContext context) =>
            {
                string body;
                using (var reader = new StreamReader(context.Request.Body))
                    body = await reader.ReadToEndAsync();
                return Results.Text(server.Handle(body), "application/json");
            });
            return app;
        }
    }
}
