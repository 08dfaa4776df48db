// Seed data shared by the stand-ins (SQL Server and the outside services): a few weighbridges,
// registered vehicles with their RFID tags, leases, dealers and the login the database accepts.
namespace evvaFen.Stubs;

public record Weighbridge(int Id, string WeighbridgeNo, string AccessCode, string SSOId, string EncKey, string ProviderId, double Latitude, double Longitude, string MachineId, string UserId);

/// <summary>
/// A registered vehicle: its tag, its registration record, the plate the ANPR camera reads off it
/// and its last reported position.
/// </summary>
public record Vehicle(string RegNo, string Rfid, string Owner, string VehicleClass, string RcStatus, string AnprReads, double Latitude, double Longitude);

public record Lease(string LeaseId, decimal Balance, decimal Rate);

public static class Seed
{
    public const string SqlUser = "evvafen";
    public const string SqlPassword = "Weigh#Bridge26";
    public const int SqlPort = 14330;
    public const string OutsideUrl = "http://127.0.0.1:5081";
    public const string CsmApiKey = "csm-7f3a91";
    public const string VtsApiKey = "vts-52c8e0";

    public static readonly Weighbridge[] Weighbridges =
    [
        new(1, "WB1001", "AC-1001", "SSO.JAIPUR", "k1-9aB7xQ2mL4", "P101", 26.9124, 75.7873, "MAC-01", "U-17"),
        new(2, "WB1002", "AC-1002", "SSO.UDAIPUR", "k2-Hc5vT8nR1w", "P102", 24.5854, 73.7125, "MAC-02", "U-18"),
        new(3, "WB1003", "AC-1003", "SSO.UDAIPUR", "k2-Hc5vT8nR1w", "P102", 24.6010, 73.7300, "MAC-02", "U-18"),
    ];

    public static readonly Vehicle[] Vehicles =
    [
        new("RJ14GA1234", "E2801160600002", "Ramesh Kumar", "Goods Carrier", "ACTIVE", "RJ14GA1234", 26.9140, 75.7890),
        new("RJ27CB5678", "E2801160600003", "Sita Devi", "Dumper", "ACTIVE", "RJ27CB5673", 24.5860, 73.7130),
        new("RJ09TA4321", "E2801160600004", "Mohan Lal", "Goods Carrier", "SUSPENDED", "RJ09TA4321", 25.2138, 75.8648),
    ];

    public static readonly Lease[] Leases = [new("ML-301", 120m, 85m), new("ML-302", 5m, 60m)];

    public static readonly string[] Dealers = ["DLR-501", "DLR-502"];
}
