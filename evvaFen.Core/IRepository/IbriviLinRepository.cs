/*
 * Declares saves of briviLin and eTransit data with their confirmation responses, and of a Rawanna
 * confirmation request with its response.
 */
using evvaFen.Model.Model;
using evvaFen.Model.Params;
using System.Threading.Tasks;

namespace evvaFen.Core.IRepository
{
    public interface IbriviLinRepository
    {
        Task<briviLinResponseModel> SavebriviLinDataAsync(briviLinParam param, ConfirmRawannaResponseModel confirm);
        Task<briviLinResponseModel> SaveeTransitDataAsync(eTransitPassParam param, ConfirmTransitPassResponseModel confirm);
        Task<briviLinResponseModel> InsertConfirmRawannaReqAsync(ConfirmRawannaParam param, RawannaConfirmResponseModel responseModel);

    }
}
