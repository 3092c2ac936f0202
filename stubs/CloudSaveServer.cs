// Stand-in for the game's cloud-save server: plain HTTP on a loopback port that keeps the save
// posted for each id (POST /save: id, hash, save) and hands it back (POST /load: id, hash),
// empty when it has none. Started by the test or try that uses it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public class CloudSaveServer : IDisposable
{
    readonly WebApplication app;
    readonly ConcurrentDictionary<string, byte[]> saves = new ConcurrentDictionary<string, byte[]>();

    public string url;

    public CloudSaveServer()
    {
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Logging.ClearProviders();
        app = builder.Build();
        app.MapPost("/save", async (HttpContext context) =>
        {
            IFormCollection form = await context.Request.ReadFormAsync();
            var data = new MemoryStream();
            await form.Files["save"].CopyToAsync(data);
            saves[form["id"]] = data.ToArray();
        });
        app.MapPost("/load", async (HttpContext context) =>
        {
            IFormCollection form = await context.Request.ReadFormAsync();
            await context.Response.Body.WriteAsync(saves.GetValueOrDefault(form["id"].ToString(), Array.Empty<byte>()));
        });
        app.Start();
        url = app.Urls.First();
    }

    public void Dispose()
    {
        app.StopAsync().Wait();
    }
}
