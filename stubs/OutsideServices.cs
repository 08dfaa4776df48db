// Stand-ins for the outside services the back end calls, on one HTTP host: the ANPR camera
// service, the DMG permit service, Vahaan registration details, the CSM vehicle and RFID service
// and the VTS tracking service. Each answer is computed from the request and a small register
// made from Seed.
using System.Xml.Linq;
using evvaFen.Model.Params;
using ExternalApiService.RenriTecService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace evvaFen.Stubs;

public sealed class OutsideServices
{
    private const string DmgDevKey = "dmg-stand-in";
    private const double GeozoneMetres = 500;
    private readonly Dictionary<string, (decimal Balance, decimal Rate, int Count)> _leases = Seed.Leases.ToDictionary(l => l.LeaseId, l => (l.Balance, l.Rate, 0));
    private readonly Dictionary<string, (string Royalty, bool Confirmed)> _rawannas = [];
    private readonly List<(string VehicleNo, string Rfid)> _csmTags = Seed.Vehicles.Select(v => (v.RegNo, v.Rfid)).ToList();
    private int _transitPasses;

    public static WebApplication Build(string url)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls(url);
        var app = builder.Build();
        new OutsideServices().Map(app);
        return app;
    }

    private void Map(WebApplication app)
    {
        app.MapPost("/anpr/detect", (AnprDetectpParam request) =>
        {
            var vehicle = Seed.Vehicles.FirstOrDefault(v => v.Rfid == request.rfid);
            return new
            {
                best_match = vehicle == null ? null : new
                {
                    confidence = 0.94,
                    image_base64 = "",
                    match_score = vehicle.AnprReads == request.vehicle_number ? "100" : "0",
                    rfid = request.rfid,
                    vehicle_ocr_value = vehicle.AnprReads,
                    image_path = $"/captures/{request.rfid}.jpg",
                },
                processing_time_s = 0.2,
                timestamp = DateTime.Now.ToString("s"),
            };
        });

        app.MapPost("/vahaan/vehicle-details", (VahaanReqParam request) =>
        {
            var v = Seed.Vehicles.FirstOrDefault(v => v.RegNo == request.RegNo);
            var details = v == null
                ? new XElement("VehicleDetails", new XElement("stautsMessage", "Record not found"))
                : new XElement("VehicleDetails", new XElement("stautsMessage", "Record found"), new XElement("rc_regn_no", v.RegNo),
                    new XElement("rc_owner_name", v.Owner), new XElement("rc_vh_class_desc", v.VehicleClass), new XElement("rc_status", v.RcStatus));
            return Results.Content(details.ToString(), "application/xml");
        });

        app.MapPost("/csm/csm/vehicle/validate", (HttpRequest http, VahanValidReqParam request) =>
        {
            if (http.Headers["x-api-key"] != Seed.CsmApiKey)
                return Results.Unauthorized();
            var v = Seed.Vehicles.FirstOrDefault(v => v.RegNo == request.vehicle_registration_number);
            return Results.Json(new
            {
                vehicle_registration_number = request.vehicle_registration_number,
                validation_status = v == null ? "NOT_FOUND" : "FOUND",
                owner_name = v?.Owner,
                vehicle_class = v?.VehicleClass,
                rc_status = v?.RcStatus,
                error_message = v == null ? "Vehicle is not registered." : null,
            });
        });

        app.MapPost("/csm/saveVehicleAndRfidDetails", (HttpRequest http, RfidRequestParam request) =>
        {
            if (http.Headers["x-api-key"] != Seed.CsmApiKey)
                return Results.Unauthorized();
            if (string.IsNullOrEmpty(request.vehicleNo) || string.IsNullOrEmpty(request.rfidNumber))
                return Results.Json(new { statusCode = 400, status = "FAILED", request.vehicleNo, count = 0, message = "vehicleNo and rfidNumber are required." }, statusCode: 400);
            lock (_csmTags)
            {
                _csmTags.RemoveAll(t => t.Rfid == request.rfidNumber);
                _csmTags.Add((request.vehicleNo, request.rfidNumber));
                var count = _csmTags.Count(t => t.VehicleNo == request.vehicleNo);
                return Results.Json(new { statusCode = 200, status = "SUCCESS", request.vehicleNo, count, message = $"RFID {request.rfidNumber} saved for {request.vehicleNo}." });
            }
        });

        app.MapGet("/vts/eravana/weighbridge-check", (HttpRequest http, string vehicle_no, string bridge_no) =>
        {
            if (http.Headers["x-api-key"] != Seed.VtsApiKey)
                return Results.Unauthorized();
            var within = WithinGeozone(vehicle_no, bridge_no);
            return within == null
                ? Results.NotFound(new { detail = $"Unknown vehicle {vehicle_no} or weighbridge {bridge_no}." })
                : Results.Json(new { within_geozone = within, vehicle_no });
        });

        app.MapPost("/vts/vehicle-location-validation", (HttpRequest http, VehicleLocationValidationRequestParam request) =>
        {
            if (http.Headers["x-api-key"] != Seed.VtsApiKey)
                return Results.Unauthorized();
            var within = request.AreaType == "WEIGHBRIDGE" && WithinGeozone(request.VehicleNo, request.AreaId) == true;
            return Results.Json(new { within_area = within, vehicle_no = request.VehicleNo });
        });

        app.MapPost("/dmg/eravanna/generateConfirmRawanna/", (HttpRequest http) => Dmg(http, GenerateRawanna));
        app.MapPost("/dmg/tp/generateConfirmTransitPass/", (HttpRequest http) => Dmg(http, GenerateTransitPass));
        app.MapPost("/dmg/eravanna/generatbriviLin/", (HttpRequest http) => Dmg(http, ConfirmRawanna));
    }

    /// <summary>
    /// Null for an unknown vehicle or weighbridge, else whether the vehicle's last position lies
    /// within the geozone around the weighbridge.
    /// </summary>
    private static bool? WithinGeozone(string vehicleNo, string bridgeNo)
    {
        var v = Seed.Vehicles.FirstOrDefault(v => v.RegNo == vehicleNo);
        var w = Seed.Weighbridges.FirstOrDefault(w => w.WeighbridgeNo == bridgeNo);
        if (v == null || w == null)
            return null;
        double Rad(double degrees) => degrees * Math.PI / 180;
        var h = Math.Pow(Math.Sin(Rad(w.Latitude - v.Latitude) / 2), 2)
            + Math.Cos(Rad(v.Latitude)) * Math.Cos(Rad(w.Latitude)) * Math.Pow(Math.Sin(Rad(w.Longitude - v.Longitude) / 2), 2);
        return 2 * 6371000 * Math.Asin(Math.Sqrt(h)) <= GeozoneMetres;
    }

    /// <summary>
    /// Reads the form, decodes encData with the provider's key, and answers the handler's result
    /// encoded the same way; an unknown provider or encData that does not decode gives 400.
    /// </summary>
    private async Task<IResult> Dmg(HttpRequest http, Func<JToken, object> handle)
    {
        var form = await http.ReadFormAsync();
        var provider = Seed.Weighbridges.FirstOrDefault(w => w.ProviderId == form["providerId"]);
        if (provider == null)
            return Results.BadRequest("Unknown providerId.");
        JObject payload;
        try
        {
            payload = JObject.Parse(DMGENCODEDECODE.DMGNewDecode(form["encData"].ToString(), provider.EncKey));
        }
        catch (Exception)
        {
            return Results.BadRequest("encData does not decode.");
        }
        object reply;
        lock (_leases)
            reply = handle(payload);
        var json = JsonConvert.SerializeObject(reply, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        return Results.Text(DMGENCODEDECODE.DMGNewEncode(json, provider.EncKey, DmgDevKey));
    }

    private static string Field(JToken? item, string name) => (item as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase)?.ToString() ?? "";

    private static decimal Number(JToken? item, string name) => decimal.TryParse(Field(item, name), System.Globalization.CultureInfo.InvariantCulture, out var n) ? n : 0;

    private static object Refused(string message) => new { Status = 301, MessageDiscription = message };

    private object GenerateRawanna(JToken payload)
    {
        var item = payload["Data"]?.FirstOrDefault();
        var leaseId = Field(item, "leaseId");
        var net = Number(item, "grossWeight") - Number(item, "tareWeight");
        if (!_leases.TryGetValue(leaseId, out var lease))
            return Refused($"Lease {leaseId} is not known.");
        if (net <= 0)
            return Refused("Net weight must be greater than zero.");
        if (lease.Balance < net)
            return Refused($"Lease {leaseId} has {lease.Balance} t left; {net} t asked.");
        _leases[leaseId] = lease = (lease.Balance - net, lease.Rate, lease.Count + 1);
        var number = $"RW{_rawannas.Count + 1:D6}";
        var royalty = (net * lease.Rate).ToString("0.00");
        _rawannas[number] = (royalty, false);
        return new
        {
            Status = 200,
            MessageDiscription = "Rawanna generated.",
            confirmRawannaDetail = new
            {
                status = "Generated",
                briviLinNo = number,
                Royaltyamount = royalty,
                rawannaCount = lease.Count.ToString(),
                rawannaDate = DateTime.Now.ToString("dd-MM-yyyy HH:mm"),
                availBal = lease.Balance.ToString("0.###"),
            },
        };
    }

    private object GenerateTransitPass(JToken payload)
    {
        var dealer = Field(payload, "dealerEnrolId");
        if (!Seed.Dealers.Contains(dealer))
            return Refused($"Dealer {dealer} is not enrolled.");
        if (Number(payload, "grossWeight") - Number(payload, "tareWeight") <= 0)
            return Refused("Weight must be greater than zero.");
        return new { Status = 200, MessageDiscription = "Transit pass generated.", Data = new { TransitPassNumber = $"TP{++_transitPasses:D6}" } };
    }

    private object ConfirmRawanna(JToken payload)
    {
        var number = Field(payload["Data"]?.FirstOrDefault(), "rawannaNo");
        // A number never issued is refused with its status and royalty left empty.
        if (!_rawannas.TryGetValue(number, out var rawanna))
            return new { Status = 301, MessageDiscription = $"Rawanna {number} was not issued.", rawannaStatusDetail = new { status = "", briviLinNo = number, Royaltyamount = "" } };
        if (rawanna.Confirmed)
            return Refused($"Rawanna {number} is already confirmed.");
        _rawannas[number] = (rawanna.Royalty, true);
        return new
        {
            Status = 200,
            MessageDiscription = "Rawanna confirmed.",
            rawannaStatusDetail = new { status = "Confirmed", briviLinNo = number, Royaltyamount = rawanna.Royalty },
        };
    }
}
