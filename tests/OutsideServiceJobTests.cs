using System.Net;

namespace evvaFen.Tests;

/// <summary>
/// The outside-service jobs through the HTTP routes, against the stand-ins.
/// </summary>
[Collection("back end")]
public class OutsideServiceJobTests(BackEndFixture backEnd)
{
    /// <summary>
    /// Builds a rawanna request with one item; the tare defaults to 12, so the default gross of 42
    /// asks for the 30 t that the refusal message in a later test names.
    /// </summary>
    private static object Rawanna(string leaseId, string gross, string tare = "12") => new
    {
        Data = new[] { new { SsoId = "SSO.JAIPUR", LeaseId = leaseId, GrossWeight = gross, TareWeight = tare, VehicleNo = "RJ14GA1234", Rfid = "E2801160600002", Weighbridgeno = "WB1001" } },
    };

    private static object Confirm(string rawannaNo) => new
    {
        Data = new[] { new { SsoId = "SSO.JAIPUR", RawannaNo = rawannaNo, LeaseId = "ML-301", Weight = "30", WeighbridgeNo = "WB1001", TransactionType = "OUT" } },
    };

    /// <summary>
    /// The cast fits only columns the back end sends as text; a missing column gives null.
    /// </summary>
    private string? LastSaved(string table, string column) => (string?)backEnd.Table(table).Last().GetValueOrDefault(column);

    [Fact]
    public async Task RawannaIsGeneratedByDmgAndSavedWithItsNumber()
    {
        // The save procedure answers status 200 whenever it runs, so the status only shows a row
        // was stored; the saved number and the JsonLog row holding it show DMG issued one.
        var (_, body) = await backEnd.SendAsync("/api/rawanna/generate", Rawanna("ML-301", "42"));

        Assert.Equal("200", body.GetProperty("data").GetProperty("status").GetString());
        var number = LastSaved("briviLin", "pbriviLinNo");
        Assert.StartsWith("RW", number);
        Assert.Equal("2550.00", LastSaved("briviLin", "pRoyaltyamount"));
        Assert.Equal("E2801160600002", LastSaved("briviLin", "pRfid"));
        Assert.Contains(number!, (string?)backEnd.Table("JsonLog").Last(r => (string?)r["VCH_UsedFor"] == "DMG")["VCH_JsonContent"]);
    }

    [Fact]
    public async Task TransitPassIsGeneratedByDmgAndSavedWithItsNumber()
    {
        // The mobile number goes out as a JSON number; the stored text shows the back end passes
        // it on as a string.
        var (_, body) = await backEnd.SendAsync("/api/transit-pass/generate",
            new { ssoId = "SSO.UDAIPUR", dealerEnrolId = "DLR-501", grossWeight = "20", tareWeight = "8", driverMobileNo = 9876543210, rfid = "E2801160600003", weighbridgeno = "WB1002" });

        Assert.Equal("200", body.GetProperty("data").GetProperty("status").GetString());
        Assert.StartsWith("TP", LastSaved("eTransitPass", "pTransitPassNo"));
        Assert.Equal("9876543210", LastSaved("eTransitPass", "pDriverMobileNo"));
    }

    [Fact]
    public async Task IssuedRawannaIsConfirmedOnce()
    {
        // Both confirm calls store a row, as the save procedure inserts whatever it is given; the
        // flag and message tell the two attempts apart.
        await backEnd.SendAsync("/api/rawanna/generate", Rawanna("ML-301", "40"));
        var number = LastSaved("briviLin", "pbriviLinNo")!;

        await backEnd.SendAsync("/api/rawanna/confirm", Confirm(number));
        var confirmed = backEnd.Table("ConfirmRawannaReq").Last();
        await backEnd.SendAsync("/api/rawanna/confirm", Confirm(number));
        var again = backEnd.Table("ConfirmRawannaReq").Last();

        Assert.Equal(1, confirmed["INT_IsConfirm"]);
        Assert.Equal("2380.00", confirmed["VCH_Royaltyamount"]);
        Assert.Equal(0, again["INT_IsConfirm"]);
        Assert.Contains("already confirmed", (string?)again["VCH_MessageDiscription"]);
    }

    [Fact]
    public async Task ConfirmOfARawannaDmgNeverIssuedIsStoredAsNotConfirmed()
    {
        // With INT_IsConfirm not 1 the procedure has no number, so its reply is "Saved
        // ConfirmRawannaReq: " plus the sent message, which holds the text checked below.
        var (_, body) = await backEnd.SendAsync("/api/rawanna/confirm", Confirm("RW999999"));

        Assert.Equal(0, backEnd.Table("ConfirmRawannaReq").Last()["INT_IsConfirm"]);
        Assert.Contains("RW999999 was not issued", body.GetProperty("data").GetProperty("message").GetString());
    }

    [Fact]
    public async Task EmptyRawannaRequestAnswers400WithoutCallingDmg()
    {
        // The stored-procedure reply is always 200, so a 400 shows the back end answered before
        // any save, and an unchanged JsonLog count shows no DMG exchange was logged.
        var logged = backEnd.Table("JsonLog").Count;

        var (_, body) = await backEnd.SendAsync("/api/rawanna/generate", new { Data = Array.Empty<object>() });

        Assert.Equal("400", body.GetProperty("data").GetProperty("status").GetString());
        Assert.Equal(logged, backEnd.Table("JsonLog").Count);
    }

    [Fact]
    public async Task DmgRefusalIsSavedWithItsMessage()
    {
        // A refused request is still saved, with no number and DMG's message.
        await backEnd.SendAsync("/api/rawanna/generate", Rawanna("ML-302", "42"));

        Assert.Null(LastSaved("briviLin", "pbriviLinNo"));
        Assert.Equal("Lease ML-302 has 5 t left; 30 t asked.", LastSaved("briviLin", "pMessageDiscription"));
    }

    [Fact]
    public async Task RawannaWithNoActiveDmgUrlIsSavedWithoutConfirmation()
    {
        // With no number and no message sent, the save procedure falls to its last reply text,
        // checked below.
        var dmg = backEnd.Database.Tables["Urls"].Single(u => (string?)u["UrlFor"] == "DMG");
        dmg["IsActive"] = 0;
        try
        {
            var (_, body) = await backEnd.SendAsync("/api/rawanna/generate", Rawanna("ML-301", "20"));

            Assert.Equal("Saved briviLin; not confirmed.", body.GetProperty("data").GetProperty("message").GetString());
            Assert.False(backEnd.Table("briviLin").Last().ContainsKey("pMessageDiscription"));
        }
        finally
        {
            dmg["IsActive"] = 1;
        }
    }

    [Fact]
    public async Task AnprReplyIsReturnedAndLoggedAndOldLogRowsArePurged()
    {
        // The JsonLog insert this call makes first removes rows older than seven days, which takes
        // out the seeded ANPR row dated nine days back.
        var (_, body) = await backEnd.SendAsync("/api/anpr/detect", new { vehicle_number = "RJ27CB5678", rfid = "E2801160600003" });

        var match = body.GetProperty("data").GetProperty("best_match");
        Assert.Equal("RJ27CB5673", match.GetProperty("vehicle_ocr_value").GetString());
        Assert.Equal("0", match.GetProperty("match_score").GetString());
        var log = backEnd.Table("JsonLog");
        Assert.All(log, r => Assert.True((DateTime)r["DTM_CREATED_ON"]! > DateTime.Now.AddDays(-7)));
        Assert.Contains(log, r => (string?)r["VCH_UsedFor"] == "ANPR" && ((string)r["VCH_JsonContent"]!).Contains("RJ27CB5673"));
    }

    [Fact]
    public async Task VahaanDetailsAreReadFromXml()
    {
        var (_, body) = await backEnd.SendAsync("/api/vahaan/RJ14GA1234");

        Assert.Equal("Ramesh Kumar", body.GetProperty("data").GetProperty("ownerName").GetString());
        Assert.Equal("ACTIVE", body.GetProperty("data").GetProperty("rcStatus").GetString());
    }

    [Fact]
    public async Task CsmValidationIsTrueOnlyForAnActiveRegistration()
    {
        var (_, active) = await backEnd.SendAsync("/api/vahaan/validate", new { vehicle_registration_number = "RJ14GA1234" });
        var (_, suspended) = await backEnd.SendAsync("/api/vahaan/validate", new { vehicle_registration_number = "RJ09TA4321" });

        Assert.True(active.GetProperty("data").GetBoolean());
        Assert.False(suspended.GetProperty("data").GetBoolean());
    }

    [Fact]
    public async Task CsmSavesTheTagAndCountsTheVehiclesTags()
    {
        // The CSM exchange is logged to JsonLog, where the sent tag number shows up.
        var (_, body) = await backEnd.SendAsync("/api/vahaan/rfid", new { vehicleNo = "RJ14GA1234", rfidNumber = "E2801160600077", wbCode = "WB1001" });

        var data = body.GetProperty("data");
        Assert.Equal(200, data.GetProperty("statusCode").GetInt32());
        Assert.Equal(2, data.GetProperty("count").GetInt32());
        Assert.Contains(backEnd.Table("JsonLog"), r => (string?)r["VCH_UsedFor"] == "CSM" && ((string)r["VCH_JsonContent"]!).Contains("E2801160600077"));
    }

    [Fact]
    public async Task VtsWeighbridgeCheck()
    {
        var (_, near) = await backEnd.SendAsync("/api/vts/weighbridge-check?vehicleNo=RJ14GA1234&bridgeNo=WB1001");
        var (_, far) = await backEnd.SendAsync("/api/vts/weighbridge-check?vehicleNo=RJ14GA1234&bridgeNo=WB1002");

        Assert.True(near.GetProperty("data").GetProperty("within_geozone").GetBoolean());
        Assert.False(far.GetProperty("data").GetProperty("within_geozone").GetBoolean());
    }

    [Fact]
    public async Task VtsFailureIsLoggedAndAnswered500()
    {
        // The VTS call for WB0000 fails with status 404; the back end answers 500 and logs the
        // error with the route as pErrorPage.
        var (status, body) = await backEnd.SendAsync("/api/vts/weighbridge-check?vehicleNo=RJ14GA1234&bridgeNo=WB0000");

        Assert.Equal(HttpStatusCode.InternalServerError, status);
        Assert.StartsWith("From VTS_VTS API call failed. Status: 404", body.GetProperty("messages").GetString());
        Assert.Contains(backEnd.Table("ErrorLog"), r => (string?)r["pErrorPage"] == "/api/vts/weighbridge-check");
    }

    [Fact]
    public async Task VtsLocationValidation()
    {
        var (_, body) = await backEnd.SendAsync("/api/vts/location", new { vehicle_no = "RJ27CB5678", area_type = "WEIGHBRIDGE", area_id = "WB1002" });

        Assert.True(body.GetProperty("data").GetProperty("within_area").GetBoolean());
    }
}
