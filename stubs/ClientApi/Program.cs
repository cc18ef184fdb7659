// Stand-in for the company's ClientApi server, which can't be had here: it serves the products
// and dealers of data.json beside it and keeps the carts that the app saves, on loopback only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;

ClientApiServer.Create(args).Run();

public static class ClientApiServer
{
    // Every cart row saved so far.
    public static readonly List<JsonElement> SavedRows = new List<JsonElement>();

    public static WebApplication Create(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var data = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))).RootElement;
        app.MapGet("api/Product/GetProducts", () => data.GetProperty("products"));
        app.MapGet("api/Dealer/GetDealers", () => data.GetProperty("dealers"));
        app.MapPost("api/Product/PostCartdata", (List<JsonElement> rows) =>
        {
            lock (SavedRows)
            {
                foreach (var row in rows)
                    Console.WriteLine($"Saved cart row: {row}");
                SavedRows.AddRange(rows);
            }
            return rows.Count;
        });
        return app;
    }
}
