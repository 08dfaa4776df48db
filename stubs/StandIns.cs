// Starts the stand-ins for the servers that can't be had here: SQL Server on 127.0.0.1:14330 and
// the outside services (ANPR, DMG, Vahaan, CSM, VTS) on http://127.0.0.1:5081.
namespace evvaFen.Stubs;

public static class StandIns
{
    public static async Task Main()
    {
        new SqlServerStandIn(new StandInDatabase(), Seed.SqlUser, Seed.SqlPassword).Start(Seed.SqlPort);
        await OutsideServices.Build(Seed.OutsideUrl).RunAsync();
    }
}
