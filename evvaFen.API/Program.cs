/*
 * Sets up a minimal-API web host that registers repositories and outside-service clients for
 * dependency injection, wraps every request in error-logging middleware, and maps endpoints that
 * hand request bodies to a repository or an outside service. The outside-service endpoints look up
 * the active URL for a service name in the repository's URL activation list, make the call, and
 * then store the raw reply under that same name. The three DMG endpoints also fetch the
 * weighbridge row, which supplies EncKey and ProviderId. They send a reduced copy of the request,
 * parse the reply into a response model, and pass both the request and the parsed reply to the
 * briviLin repository to save. Every endpoint's result is wrapped by Ok into a Response.
 */
using evvaFen.Core.DataAccessLayer;
using evvaFen.Core.IRepository;
using evvaFen.Core.Repository;
using evvaFen.Model;
using evvaFen.Model.Model;
using evvaFen.Model.Params;
using ExternalApiService.AnprService;
using ExternalApiService.RenriTecService;
using ExternalApiService.VahaanService;
using ExternalApiService.VtsService;
using Newtonsoft.Json;

var builder = WebApplication.CreateBuilder(args);
// The Dapper context is one shared instance, while every other service is scoped and created once
// per request; the middleware below resolves IUnitOfWork from the current request's scope.
builder.Services.AddSingleton<IDapperContext, DapperContext>();
builder.Services.AddScoped<IErrorLogRepository, ErrorLogRepository>();
builder.Services.AddScoped<IWeighbridgeRepository, WeighbridgeRepository>();
builder.Services.AddScoped<IbriviLinRepository, briviLinRepository>();
builder.Services.AddScoped<IUnitOfWork, UnitOfWork>();
builder.Services.AddScoped<IAnprService, AnprService>();
builder.Services.AddScoped<IDirectConfirmService, DirectConfirmService>();
builder.Services.AddScoped<IVahaanService, VahaanService>();
builder.Services.AddScoped<IVtsService, VtsService>();

var app = builder.Build();

// Every unhandled exception is written to the error log and answered as a failed Response.
app.Use(async (context, next) =>
{
    try
    {
        // Exceptions thrown by the endpoints, including failures of their outside calls and of
        // Parse or Sanitize, surface here.
        await next(context);
    }
    catch (Exception ex)
    {
        try
        {
            await context.RequestServices.GetRequiredService<IUnitOfWork>().ErrorLog.SendExcepToDB(ex, context.Request.Path);
        }
        catch (Exception)
        {
            // The database itself may be what failed; the caller still gets the original error.
        }
        // This assumes nothing has been written yet, because ASP.NET Core refuses a status change
        // once the response has started.
        context.Response.StatusCode = StatusCodes.Status500InternalServerError;
        // Only the exception's message reaches the caller; Data is left unset.
        await context.Response.WriteAsJsonAsync(new Response { Success = false, Messages = ex.Message });
    }
});

app.MapGet("/api/test", async (IUnitOfWork unitOfWork) => Ok(await unitOfWork.ErrorLog.GetNameAsync()));
app.MapGet("/api/urls", async (IWeighbridgeRepository repo) => Ok(await repo.GetExternalUrlActivationAsync()));
app.MapPost("/api/weighbridge/by-machine", async (MachineIdParam param, IWeighbridgeRepository repo) => Ok(await repo.GetWeighbridgeDetailsByMachineIdAsync(param)));
// ssoid is bound from the query string and may be absent; the ! only silences the compiler, so the
// repository then receives null.
app.MapPost("/api/weighbridge/details", async (WeighbridgeParam param, string? ssoid, IWeighbridgeRepository repo) => Ok(await repo.GetWeighbridgeDetailsByWbNoAsync(param.WeighbridgeNo, ssoid!)));
app.MapPost("/api/weighbridge/validate-rfid", async (VehicleValidParam param, IWeighbridgeRepository repo) => Ok(await repo.RfidVehicleValidationWithoutAnprAsync(param)));
app.MapPost("/api/weighbridge/validate", async (VehicleValidParam param, IWeighbridgeRepository repo) => Ok(await repo.RfidVehicleValidationAsync(param)));
app.MapPost("/api/weighbridge/weight", async (VehicleValidParam param, IWeighbridgeRepository repo) => Ok(await repo.SavedCapturedWeightAsync(param)));
app.MapPost("/api/weighbridge/rfid-vehicle", async (RfidValidateInsertVehicleParam param, IWeighbridgeRepository repo) => Ok(await repo.RfidValidateAndInsertVehicleAsync(param)));
app.MapPost("/api/weighbridge/reset-app", async (ResetRawanaApp param, IWeighbridgeRepository repo) => Ok(await repo.SaveResetRawanaAppAsync(param)));
app.MapPost("/api/weighbridge/trigger", async (TriggerVehicleClassParam param, IWeighbridgeRepository repo) => Ok(await repo.InsertTriggerVehicleClassAsync(param)));

app.MapPost("/api/rawanna/generate", async (briviLinParam param, IConfiguration config, IWeighbridgeRepository repo, IDirectConfirmService dmg, IbriviLinRepository briviLin) =>
{
    // Only the first Data item decides the weighbridge and SSO id; when Data is null or empty, no
    // DMG call is made and reply stays null.
    var item = param.Data?.FirstOrDefault();
    // When DevKey is missing from configuration, an empty string is passed as the key.
    var reply = item == null ? null : await CallDmgAsync(repo, item.Weighbridgeno, item.SsoId, (wb, url) =>
        dmg.GenerateConfirmRawanna(Sanitize<SanitizedRawannaParam>(param), config["DevKey"] ?? "", wb.EncKey, wb.ProviderId, wb.WeighbridgeNo, url));
    // A null reply gives a null model from Parse, and the ! passes that null on, so the request is
    // still saved.
    return Ok(await briviLin.SavebriviLinDataAsync(param, Parse<ConfirmRawannaResponseModel>(reply)!));
});
app.MapPost("/api/transit-pass/generate", async (eTransitPassParam param, IConfiguration config, IWeighbridgeRepository repo, IDirectConfirmService dmg, IbriviLinRepository briviLin) =>
{
    // The transit pass carries its weighbridge number and SSO id at the top level rather than in a
    // Data list, so there is no null-item check.
    var reply = await CallDmgAsync(repo, param.WeighBridgeNo, param.SsoId, (wb, url) =>
        dmg.GenerateConfirmTransitPass(Sanitize<SanitizedTransitPassParam>(param), config["DevKey"] ?? "", wb.EncKey, wb.ProviderId, wb.WeighbridgeNo, url));
    return Ok(await briviLin.SaveeTransitDataAsync(param, Parse<ConfirmTransitPassResponseModel>(reply)!));
});
app.MapPost("/api/rawanna/confirm", async (ConfirmRawannaParam param, IConfiguration config, IWeighbridgeRepository repo, IDirectConfirmService dmg, IbriviLinRepository briviLin) =>
{
    var item = param.Data?.FirstOrDefault();
    var reply = item == null ? null : await CallDmgAsync(repo, item.WeighbridgeNo, item.SsoId, (wb, url) =>
        dmg.ConfirmRawanna(Sanitize<SanitizedConfirmRawannaParam>(param), config["DevKey"] ?? "", wb.EncKey, wb.ProviderId, wb.WeighbridgeNo, url));
    return Ok(await briviLin.InsertConfirmRawannaReqAsync(param, Parse<RawannaConfirmResponseModel>(reply)!));
});

app.MapPost("/api/anpr/detect", async (AnprDetectpParam param, IWeighbridgeRepository repo, IAnprService anpr) =>
{
    // When no ANPR URL is active, ActiveUrlAsync gives null and the ! hands that null to the
    // service.
    var result = await anpr.DetectAnprAsync(param, (await ActiveUrlAsync(repo, "ANPR"))!);
    // The reply is stored even when result is null, in which case the stored content is an empty
    // string.
    await repo.SaveJsonContentAsync(result?.JsonString ?? "", "ANPR");
    return Ok(result);
});
// This lookup takes no URL from the activation list, and its reply is not stored.
app.MapGet("/api/vahaan/{regNo}", async (string regNo, IVahaanService vahaan) => Ok(await vahaan.GetVehicleDetailsAsync(regNo)));
// The Vahaan validation uses the URL registered for "CSM", and its reply is not stored.
app.MapPost("/api/vahaan/validate", async (VahanValidReqParam param, IWeighbridgeRepository repo, IVahaanService vahaan) =>
    Ok(await vahaan.ValidateVehicleVahanAsync(param.vehicle_registration_number, (await ActiveUrlAsync(repo, "CSM"))!)));
app.MapPost("/api/vahaan/rfid", async (RfidRequestParam param, IWeighbridgeRepository repo, IVahaanService vahaan) =>
{
    var result = await vahaan.GetVehicleByRfidAsync(param, (await ActiveUrlAsync(repo, "CSM"))!);
    await repo.SaveJsonContentAsync(result?.JsonString ?? "", "CSM");
    return Ok(result);
});
app.MapGet("/api/vts/weighbridge-check", async (string vehicleNo, string bridgeNo, IWeighbridgeRepository repo, IVtsService vts) =>
{
    var result = await vts.ValidateVehicleWeighbridgeCoordinateAsync(vehicleNo, bridgeNo, (await ActiveUrlAsync(repo, "VTS"))!);
    await repo.SaveJsonContentAsync(result?.JsonString ?? "", "VTS");
    return Ok(result);
});
app.MapPost("/api/vts/location", async (VehicleLocationValidationRequestParam param, IWeighbridgeRepository repo, IVtsService vts) =>
{
    // The location check is given the area type and id from the body, while the weighbridge check
    // above uses query-string values.
    var result = await vts.ValidateVehicleLocationAsync(param.VehicleNo, param.AreaType, param.AreaId, (await ActiveUrlAsync(repo, "VTS"))!);
    await repo.SaveJsonContentAsync(result?.JsonString ?? "", "VTS");
    return Ok(result);
});

app.Run();

// Only Data is set; Success and Messages keep the defaults of the Response class.
static Response Ok(object? data) => new Response { Data = data };

// The whole activation list is read on each call, and UrlFor must match exactly, including case.
// If the rows are ANPR with IsActive 0 and then ANPR with IsActive 1, the second row is returned;
// when no active row matches, the result is null.
static async Task<ExternalUrlActivationModel?> ActiveUrlAsync(IWeighbridgeRepository repo, string urlFor) =>
    (await repo.GetExternalUrlActivationAsync()).FirstOrDefault(u => u.UrlFor == urlFor && u.IsActive == 1);

// The DMG keys come from the weighbridge row; with no weighbridge or no active DMG URL nothing is
// sent and the caller saves the request without a confirmation.
static async Task<string?> CallDmgAsync(IWeighbridgeRepository repo, string? weighbridgeNo, string? ssoId, Func<WeighbridgeDetails, ExternalUrlActivationModel, Task<string?>> call)
{
    // A null weighbridge number or SSO id is sent as an empty string, and only the first matching
    // row is used.
    var weighbridge = (await repo.GetWeighbridgeDetailsByWbNoAsync(weighbridgeNo ?? "", ssoId ?? "")).FirstOrDefault();
    // The URL lookup runs even when the weighbridge was not found, because both results are
    // checked together afterwards.
    var url = await ActiveUrlAsync(repo, "DMG");
    if (weighbridge == null || url == null)
        return null;
    var reply = await call(weighbridge, url);
    // The reply is stored under "DMG" before the caller parses it, so it is kept even if parsing
    // later throws.
    await repo.SaveJsonContentAsync(reply ?? "", "DMG");
    return reply;
}

// The sanitized classes carry the same names less RFID and weighbridge, so a round trip drops those.
static T Sanitize<T>(object param) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(param))!;

// A reply that is not valid JSON for T throws, and the middleware then logs it and answers 500.
static T? Parse<T>(string? reply) where T : class => reply == null ? null : JsonConvert.DeserializeObject<T>(reply);
