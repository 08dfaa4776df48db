// Stand-in for the SQL Server database behind the back end: its tables, held in memory and seeded
// from Seed, and the stored procedures and the JsonLog statement that the repositories send, each
// computed from its parameters and the tables.
using System.Globalization;

namespace evvaFen.Stubs;

public sealed class StandInSqlException(int number, string message) : Exception(message)
{
    public int Number { get; } = number;
}

public sealed class ProcResult
{
    public string[] Columns { get; init; } = [];
    public List<object?[]> Rows { get; init; } = [];
    public int Affected { get; init; } = -1;
    public Dictionary<string, string?> Outputs { get; } = new(StringComparer.OrdinalIgnoreCase);
}

public sealed class StandInDatabase
{
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    private readonly Dictionary<string, Func<Dictionary<string, object?>, ProcResult>> _procedures;
    private readonly Dictionary<string, int> _identity = new(StringComparer.OrdinalIgnoreCase);

    public Dictionary<string, List<Dictionary<string, object?>>> Tables { get; } = new(StringComparer.OrdinalIgnoreCase);

    public StandInDatabase()
    {
        foreach (var table in new[] { "ErrorLog", "Trips", "ResetRawanaApp", "TriggerVehicleClass", "briviLin", "eTransitPass", "ConfirmRawannaReq" })
            Tables[table] = [];
        foreach (var w in Seed.Weighbridges)
            Insert("Weighbridges", new()
            {
                ["Id"] = w.Id, ["WBId"] = w.Id.ToString(Inv), ["WeighbridgeNo"] = w.WeighbridgeNo, ["AccessCode"] = w.AccessCode,
                ["SSOId"] = w.SSOId, ["Password"] = "", ["EncKey"] = w.EncKey, ["ProviderId"] = w.ProviderId, ["TripType"] = 1,
                ["Latitude"] = w.Latitude.ToString(Inv), ["Longitude"] = w.Longitude.ToString(Inv), ["MachineId"] = w.MachineId,
                ["SourceId"] = "SRC-" + w.Id, ["UserId"] = w.UserId,
            });
        foreach (var v in Seed.Vehicles)
            Insert("RfidTags", new() { ["RFID"] = v.Rfid, ["VehicleNo"] = v.RegNo });
        Insert("Applications", new() { ["ID"] = 1, ["Names"] = "evvaFen Weighbridge" });
        foreach (var (urlFor, path, key) in new[] { ("ANPR", "/anpr/detect", ""), ("DMG", "/dmg", ""), ("CSM", "/csm", Seed.CsmApiKey), ("VTS", "/vts", Seed.VtsApiKey) })
            Insert("Urls", new() { ["UrlFor"] = urlFor, ["IsActive"] = 1, ["BaseUrl"] = Seed.OutsideUrl + path, ["ApiKey"] = key });
        Insert("JsonLog", new() { ["VCH_JsonContent"] = "{}", ["VCH_UsedFor"] = "ANPR", ["DTM_CREATED_ON"] = DateTime.Now.AddDays(-9) });

        _procedures = new(StringComparer.OrdinalIgnoreCase)
        {
            ["USP_ExceptionLoggingToDataBase"] = a =>
            {
                Insert("ErrorLog", a);
                return new ProcResult { Affected = 1 };
            },
            ["TESTDAPPER"] = a => Select("Applications", r => Same(r["ID"], a.GetValueOrDefault("pApplicationid")), "ID", "Names"),
            ["USP_ValidateRFIDVehicleSaveTripDetails"] = Trip,
            ["USP_ValidateRFIDVehicleSaveTripDetails_Anpr"] = Trip,
            ["usp_GetAccessCodeByMachineId"] = a => Select("Weighbridges", r => Same(r["MachineId"], S(a, "machineId")), "UserId", "AccessCode", "WBId", "MachineId"),
            ["USP_GETWeighbridgeDetailsByWbNo"] = a => Select("Weighbridges",
                r => Same(r["WeighbridgeNo"], S(a, "WeighBridgeNo")) && (S(a, "SSOID") == "" || Same(r["SSOId"], S(a, "SSOID"))),
                "Id", "WeighbridgeNo", "SSOId", "Password", "EncKey", "ProviderId", "TripType", "Latitude", "Longitude", "MachineId", "SourceId"),
            ["USP_CheckRFIDWithVehicleAndInsert"] = CheckRfid,
            ["USP_GetUrls"] = a => Select("Urls", _ => true, "UrlFor", "IsActive", "BaseUrl", "ApiKey"),
            ["USP_ResetRawanaApp"] = a => Flag(KnownAccessCode(S(a, "pWbNo")), "ResetRawanaApp", new() { ["VCH_WbNo"] = S(a, "pWbNo"), ["BIT_Active"] = 0, ["DTM_CreatedOn"] = DateTime.Now }),
            ["USP_InsertTriggerVehicleClass"] = a => Flag(KnownAccessCode(S(a, "pAccessCode")) && S(a, "pUID") != "", "TriggerVehicleClass", a),
            ["USP_SaveDataToGeneratebriviLin"] = a => Saved("briviLin", a, S(a, "pbriviLinNo"), S(a, "pMessageDiscription")),
            ["USP_SaveDataToGenerateeTransitPass"] = a => Saved("eTransitPass", a, S(a, "pTransitPassNo"), S(a, "pMessageDiscription")),
            ["USP_InsertConfirmRawannaReq"] = a => Saved("ConfirmRawannaReq", a, S(a, "INT_IsConfirm") == "1" ? S(a, "VCH_RawannaNo") : "", S(a, "VCH_MessageDiscription")),
        };
    }

    public ProcResult Execute(string procedure, Dictionary<string, object?> args)
    {
        lock (Tables)
        {
            if (!_procedures.TryGetValue(procedure, out var run))
                throw new StandInSqlException(2812, $"Could not find stored procedure '{procedure}'.");
            return run(args);
        }
    }

    /// <summary>
    /// Text SQL arrives through sp_executesql; the only statement the back end sends is the
    /// JsonLog purge, insert and new id.
    /// </summary>
    public ProcResult ExecuteText(string statement, Dictionary<string, object?> args)
    {
        lock (Tables)
        {
            // Any statement text without "INSERT INTO JsonLog" fails here with error 102, whereas
            // SQL Server would parse and run any valid batch sent through sp_executesql.
            if (!statement.Contains("INSERT INTO JsonLog", StringComparison.OrdinalIgnoreCase))
                throw new StandInSqlException(102, "The stand-in runs no statement but the JsonLog insert.");
            // The stub reads none of the SQL it is sent: it purges JsonLog rows older than seven
            // days, inserts a row from the Json and UsedFor parameters and returns the new Id in
            // one unnamed column, while SQL Server would run the statement as written.
            Tables["JsonLog"].RemoveAll(r => (DateTime)r["DTM_CREATED_ON"]! < DateTime.Now.AddDays(-7));
            var row = Insert("JsonLog", new() { ["VCH_JsonContent"] = S(args, "Json"), ["VCH_UsedFor"] = S(args, "UsedFor"), ["DTM_CREATED_ON"] = DateTime.Now });
            return new ProcResult { Columns = [""], Rows = [[row["Id"]]] };
        }
    }

    /// <summary>
    /// Action A checks the access code, the tag and the vehicle and opens a trip; Action B puts the
    /// captured weight on the open trip of that tag at that weighbridge and closes it.
    /// </summary>
    private ProcResult Trip(Dictionary<string, object?> a)
    {
        var rfid = S(a, "RFID");
        var accessCode = S(a, "AccessCode");
        if (S(a, "Action") == "B")
        {
            var weightText = S(a, "C_WEIGHT");
            if (!decimal.TryParse(weightText == "" ? "0" : weightText, NumberStyles.Number, Inv, out var weight))
                throw new StandInSqlException(8114, "Error converting data type nvarchar to numeric.");
            var open = Tables["Trips"].LastOrDefault(t => (bool)t["Open"]! && Same(t["RFID"], rfid) && Same(t["AccessCode"], accessCode));
            if (open == null)
                return TripAnswer("", rfid, "0", null, "No open trip for this RFID at this weighbridge.");
            if (weight <= 0)
                return TripAnswer(S(open, "VehicleNo"), rfid, "0", open["Id"], "Captured weight must be greater than zero.");
            open["C_WEIGHT"] = weight;
            open["tripType"] = S(a, "tripType");
            open["Open"] = false;
            return TripAnswer(S(open, "VehicleNo"), rfid, "1", open["Id"], $"Weight {weight} saved; trip closed.");
        }

        var vehicleNo = S(a, "VEHICLE_NO");
        var tag = Tables["RfidTags"].FirstOrDefault(t => Same(t["RFID"], rfid));
        if (!KnownAccessCode(accessCode))
            return TripAnswer(vehicleNo, rfid, "0", null, $"Access code {accessCode} belongs to no weighbridge.");
        if (tag == null)
            return TripAnswer(vehicleNo, rfid, "0", null, $"RFID {rfid} is not registered.");
        if (vehicleNo != "" && !Same(tag["VehicleNo"], vehicleNo))
            return TripAnswer(vehicleNo, rfid, "0", null, $"RFID {rfid} is registered to {tag["VehicleNo"]}, not {vehicleNo}.");
        var trip = Insert("Trips", a);
        trip["VehicleNo"] = tag["VehicleNo"];
        trip["Open"] = true;
        return TripAnswer(S(tag, "VehicleNo"), rfid, "1", trip["Id"], "Vehicle validated; trip opened.");
    }

    private ProcResult CheckRfid(Dictionary<string, object?> a)
    {
        var rfid = S(a, "RFID");
        var vehicleNo = S(a, "VEHICLE_NO");
        var tag = Tables["RfidTags"].FirstOrDefault(t => Same(t["RFID"], rfid));
        if (tag != null && !Same(tag["VehicleNo"], vehicleNo))
            return TripAnswer(vehicleNo, rfid, "0", null, $"RFID {rfid} is already held by {tag["VehicleNo"]}.");
        if (S(a, "Action") != "A")
            return TripAnswer(vehicleNo, rfid, "1", null, tag == null ? "RFID is free." : "RFID is held by this vehicle.");
        tag ??= Insert("RfidTags", new() { ["RFID"] = rfid, ["VehicleNo"] = vehicleNo });
        return TripAnswer(vehicleNo, rfid, "1", tag["Id"], "RFID registered to the vehicle.");
    }

    private static ProcResult TripAnswer(string vehicleNo, string rfid, string status, object? tripId, string message) => new()
    {
        Columns = ["VehicleNo", "RFID", "Status", "RFIDData", "Messages"],
        Rows = [[vehicleNo, rfid, status, tripId?.ToString(), message]],
    };

    /// <summary>
    /// The procedures that answer through @PMSG_OUT: "1" when the row was stored, else "0".
    /// </summary>
    private ProcResult Flag(bool accepted, string table, Dictionary<string, object?> row)
    {
        if (accepted)
            Insert(table, row);
        var result = new ProcResult { Affected = accepted ? 1 : 0 };
        result.Outputs["PMSG_OUT"] = accepted ? "1" : "0";
        return result;
    }

    private ProcResult Saved(string table, Dictionary<string, object?> row, string number, string message)
    {
        Insert(table, row);
        var text = number != "" ? $"Saved {table} {number}." : message != "" ? $"Saved {table}: {message}" : $"Saved {table}; not confirmed.";
        return new ProcResult { Columns = ["Status", "Message", "RecordsProcessed", "RecordsSaved"], Rows = [["200", text, 1, 1]] };
    }

    private bool KnownAccessCode(string accessCode) => Tables["Weighbridges"].Any(w => Same(w["AccessCode"], accessCode));

    private ProcResult Select(string table, Func<Dictionary<string, object?>, bool> where, params string[] columns) => new()
    {
        Columns = columns,
        Rows = Tables[table].Where(where).Select(r => columns.Select(c => r.GetValueOrDefault(c)).ToArray()).ToList(),
    };

    private Dictionary<string, object?> Insert(string table, Dictionary<string, object?> values)
    {
        if (!Tables.TryGetValue(table, out var rows))
            Tables[table] = rows = [];
        var row = new Dictionary<string, object?>(values, StringComparer.OrdinalIgnoreCase);
        row.TryAdd("Id", _identity[table] = _identity.GetValueOrDefault(table) + 1);
        rows.Add(row);
        return row;
    }

    private static string S(Dictionary<string, object?> row, string key) => Convert.ToString(row.GetValueOrDefault(key), Inv) ?? "";

    private static bool Same(object? x, object? y) => string.Equals(Convert.ToString(x, Inv), Convert.ToString(y, Inv), StringComparison.OrdinalIgnoreCase);
}
