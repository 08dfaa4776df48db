using System.Net;
using evvaFen.Stubs;
using evvaFen.Utility.Helperr;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace evvaFen.Tests;

/// <summary>
/// The database jobs through the HTTP routes, against the SQL Server stand-in.
/// </summary>
[Collection("back end")]
public class DatabaseJobTests(BackEndFixture backEnd)
{
    private const string Connection = "Server=127.0.0.1,14330;Database=evvaFen;User Id=evvafen;Encrypt=False;Pooling=False;Password=";

    [Fact]
    public async Task HostDecryptsTheConfiguredPasswordAndReadsTheTestRow()
    {
        // The host's own password must be encrypted as CryptoHelper judges it, so the OK answer
        // below shows that the host logged in with it.
        var configured = backEnd.Factory.Services.GetRequiredService<IConfiguration>().GetConnectionString("DefaultConnection");
        Assert.True(CryptoHelper.IsEncrypted(new SqlConnectionStringBuilder(configured).Password));

        // The route reaches TESTDAPPER, which selects the Applications row whose ID equals
        // pApplicationid; the seeded row has ID 1 and the name checked below.
        var (status, body) = await backEnd.SendAsync("/api/test");

        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal(1, body.GetProperty("data").GetProperty("id").GetInt32());
        Assert.Equal("evvaFen Weighbridge", body.GetProperty("data").GetProperty("names").GetString());
    }

    [Fact]
    public async Task WrongDatabasePasswordIsRefusedAndAnsweredByTheErrorPath()
    {
        // The override host is disposed by using at the end of the test, leaving the fixture's
        // host as it was.
        using var factory = backEnd.Factory.WithWebHostBuilder(b => b.UseSetting("ConnectionStrings:DefaultConnection", Connection + "not-the-password"));

        var (status, body) = await BackEndFixture.SendAsync(factory.CreateClient(), "/api/test");

        Assert.Equal(HttpStatusCode.InternalServerError, status);
        Assert.False(body.GetProperty("success").GetBoolean());
        Assert.Contains("Login failed for user 'evvafen'", body.GetProperty("messages").GetString());
    }

    [Fact]
    public async Task PlainPasswordIsUsedAsItIs()
    {
        using var factory = backEnd.Factory.WithWebHostBuilder(b => b.UseSetting("ConnectionStrings:DefaultConnection", Connection + Seed.SqlPassword));

        var (status, _) = await BackEndFixture.SendAsync(factory.CreateClient(), "/api/test");

        Assert.Equal(HttpStatusCode.OK, status);
    }

    [Fact]
    public async Task FailingCallIsLoggedAndAnswered500()
    {
        var (status, body) = await backEnd.SendAsync("/api/weighbridge/weight", new { RFID = "E2801160600004", AccessCode = "AC-1001", C_Weight = "heavy" });

        Assert.Equal(HttpStatusCode.InternalServerError, status);
        Assert.False(body.GetProperty("success").GetBoolean());
        Assert.Equal("Error converting data type nvarchar to numeric.", body.GetProperty("messages").GetString());
        // The error procedure stores its parameters as the row, so columns bear parameter names;
        // Last picks this call's row among those other tests add.
        var logged = backEnd.Table("ErrorLog").Last(r => (string?)r["pErrorPage"] == "/api/weighbridge/weight");
        Assert.Equal("InvalidOperationException", logged["pErrorType"]);
        Assert.Equal("Error converting data type nvarchar to numeric.", logged["pErrorMsg"]);
    }

    [Fact]
    public async Task WeighbridgesByMachineId()
    {
        // Select keeps table order, so the access codes come back in seed order.
        var (_, body) = await backEnd.SendAsync("/api/weighbridge/by-machine", new { MachineId = "MAC-02" });

        var rows = body.GetProperty("data").EnumerateArray().Select(r => r.GetProperty("accessCode").GetString()).ToArray();
        Assert.Equal(["AC-1002", "AC-1003"], rows);
    }

    [Fact]
    public async Task WeighbridgeDetailsByNumberAndSsoId()
    {
        // The details procedure matches WeighbridgeNo and, when SSOID is not empty, SSOId as well,
        // so only the query's SSO id decides whether WB1002 is found.
        var (_, body) = await backEnd.SendAsync("/api/weighbridge/details?ssoid=SSO.UDAIPUR", new { WeighbridgeNo = "WB1002" });
        var (_, other) = await backEnd.SendAsync("/api/weighbridge/details?ssoid=SSO.JAIPUR", new { WeighbridgeNo = "WB1002" });

        var row = Assert.Single(body.GetProperty("data").EnumerateArray());
        Assert.Equal("k2-Hc5vT8nR1w", row.GetProperty("encKey").GetString());
        Assert.Equal("P102", row.GetProperty("providerId").GetString());
        Assert.Empty(other.GetProperty("data").EnumerateArray());
    }

    [Fact]
    public async Task RfidValidationOpensATrip()
    {
        // With a known access code and a tag registered to this vehicle, Action A stores all
        // parameters as a Trips row and returns its Id as RFIDData, which finds the row below.
        var (_, body) = await backEnd.SendAsync("/api/weighbridge/validate-rfid",
            new { RFID = "E2801160600002", VehicleNo = "RJ14GA1234", Device_Mac = "00:1B:44:11:3A:B7", AccessCode = "AC-1001" });

        var data = body.GetProperty("data");
        Assert.Equal("1", data.GetProperty("status").GetString());
        var trip = backEnd.Table("Trips").Single(t => t["Id"]!.ToString() == data.GetProperty("rfidData").GetString());
        Assert.Equal("00:1B:44:11:3A:B7", trip["MAC_ADDRESS"]);
    }

    [Fact]
    public async Task AnprValidationRefusesAnotherVehiclesTagAndSendsTheAnprFields()
    {
        // The first call names a vehicle other than the tag's own, so Action A refuses it before
        // storing a trip.
        var (_, refused) = await backEnd.SendAsync("/api/weighbridge/validate", new { RFID = "E2801160600003", VehicleNo = "RJ14GA1234", AccessCode = "AC-1002" });
        var (_, accepted) = await backEnd.SendAsync("/api/weighbridge/validate",
            new { RFID = "E2801160600003", VehicleNo = "RJ27CB5678", AccessCode = "AC-1002", AnprStatus = "MISMATCH", Directional = "IN" });

        Assert.Equal("0", refused.GetProperty("data").GetProperty("status").GetString());
        Assert.Contains("registered to RJ27CB5678", refused.GetProperty("data").GetProperty("messages").GetString());
        var trip = backEnd.Table("Trips").Single(t => t["Id"]!.ToString() == accepted.GetProperty("data").GetProperty("rfidData").GetString());
        Assert.Equal("MISMATCH", trip["Anpr_Status"]);
        Assert.Equal("0", trip["isOcrMatch"]);
    }

    [Fact]
    public async Task CapturedWeightClosesTheOpenTrip()
    {
        // Opening with no vehicle number skips the vehicle check; the weight call then closes the
        // newest open trip for this tag and access code, the one just opened, storing the weight
        // as a decimal.
        var (_, opened) = await backEnd.SendAsync("/api/weighbridge/validate", new { RFID = "E2801160600004", AccessCode = "AC-1003" });
        var (_, body) = await backEnd.SendAsync("/api/weighbridge/weight", new { RFID = "E2801160600004", AccessCode = "AC-1003", C_Weight = "32.5", TripType = "2" });

        Assert.Equal("1", body.GetProperty("data").GetProperty("status").GetString());
        var trip = backEnd.Table("Trips").Single(t => t["Id"]!.ToString() == opened.GetProperty("data").GetProperty("rfidData").GetString());
        Assert.Equal(32.5m, trip["C_WEIGHT"]);
        Assert.Equal(false, trip["Open"]);
    }

    [Fact]
    public async Task RfidIsRegisteredOnceAndRefusedForAnotherVehicle()
    {
        // Action A stores the free tag for the first vehicle; the second call finds it held by
        // another vehicle and answers status 0 without storing.
        var (_, registered) = await backEnd.SendAsync("/api/weighbridge/rfid-vehicle", new { Action = "A", RFIDS = "E2801160600090", VehicleNo = "RJ14GA1234" });
        var (_, refused) = await backEnd.SendAsync("/api/weighbridge/rfid-vehicle", new { Action = "A", RFIDS = "E2801160600090", VehicleNo = "RJ27CB5678" });

        Assert.Equal("1", registered.GetProperty("data").GetProperty("status").GetString());
        Assert.Equal("0", refused.GetProperty("data").GetProperty("status").GetString());
    }

    [Fact]
    public async Task ExternalUrls()
    {
        // USP_GetUrls returns every Urls row, active or not; keys are sorted before comparing.
        var (_, body) = await backEnd.SendAsync("/api/urls");

        var urls = body.GetProperty("data").EnumerateArray().ToDictionary(u => u.GetProperty("urlFor").GetString()!, u => u.GetProperty("baseUrl").GetString());
        Assert.Equal(["ANPR", "CSM", "DMG", "VTS"], urls.Keys.Order());
        Assert.Equal(Seed.OutsideUrl + "/dmg", urls["DMG"]);
    }

    [Fact]
    public async Task ResetAppAnswersTheProceduresOutputFlag()
    {
        // The reset procedure stores a row only when pWbNo matches a weighbridge access code, and
        // reports this through PMSG_OUT, which the route returns as 1 or 0.
        var (_, reset) = await backEnd.SendAsync("/api/weighbridge/reset-app", new { AccessCode = "AC-1001" });
        var (_, unknown) = await backEnd.SendAsync("/api/weighbridge/reset-app", new { AccessCode = "AC-9999" });

        Assert.Equal(1, reset.GetProperty("data").GetInt32());
        Assert.Equal(0, unknown.GetProperty("data").GetInt32());
        Assert.Contains(backEnd.Table("ResetRawanaApp"), r => (string?)r["VCH_WbNo"] == "AC-1001");
    }

    [Fact]
    public async Task TriggerIsStoredWithTheTidAsUid()
    {
        // The trigger procedure needs a known access code and a non-empty pUID and stores every
        // parameter, so the row shows TID was sent as pUID.
        var (_, body) = await backEnd.SendAsync("/api/weighbridge/trigger", new { TID = "TID-77", AccessCode = "AC-1002", Directional = "OUT" });

        Assert.Equal(1, body.GetProperty("data").GetInt32());
        Assert.Contains(backEnd.Table("TriggerVehicleClass"), r => (string?)r["pUID"] == "TID-77" && (string?)r["pDirectional"] == "OUT");
    }
}
