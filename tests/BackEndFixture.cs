using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using evvaFen.Stubs;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.Testing;

namespace evvaFen.Tests;

/// <summary>
/// Starts the SQL Server and outside-service stand-ins in-process, then the back end through its
/// own Program and appsettings.json.
/// </summary>
public sealed class BackEndFixture : IAsyncLifetime
{
    private SqlServerStandIn? _sqlServer;
    private WebApplication? _outside;

    public StandInDatabase Database { get; } = new();
    public WebApplicationFactory<Program> Factory { get; } = new();

    public async Task InitializeAsync()
    {
        _sqlServer = new SqlServerStandIn(Database, Seed.SqlUser, Seed.SqlPassword);
        _sqlServer.Start(Seed.SqlPort);
        _outside = OutsideServices.Build(Seed.OutsideUrl);
        await _outside.StartAsync();
    }

    public async Task DisposeAsync()
    {
        // The back end is stopped first, while the servers it talks to are still up.
        await Factory.DisposeAsync();
        await _outside!.DisposeAsync();
        _sqlServer!.Stop();
    }

    public List<Dictionary<string, object?>> Table(string name)
    {
        lock (Database.Tables)
            return Database.Tables[name].ToList();
    }

    public static async Task<(HttpStatusCode Status, JsonElement Body)> SendAsync(HttpClient client, string route, object? body = null)
    {
        var response = body == null ? await client.GetAsync(route) : await client.PostAsJsonAsync(route, body);
        return (response.StatusCode, await response.Content.ReadFromJsonAsync<JsonElement>());
    }

    public Task<(HttpStatusCode Status, JsonElement Body)> SendAsync(string route, object? body = null) => SendAsync(Factory.CreateClient(), route, body);
}

[CollectionDefinition("back end")]
public class BackEndCollection : ICollectionFixture<BackEndFixture>
{
}
