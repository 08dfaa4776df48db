/*
 * Writes exception details to the database through a stored procedure and reads a single row from
 * another procedure, both through the injected IDapperContext. No state is kept apart from that
 * context.
 */
using Dapper;
using evvaFen.Core.DataAccessLayer;
using evvaFen.Core.IRepository;
using evvaFen.Model;
using System.Data;

namespace evvaFen.Core.Repository
{
    public class ErrorLogRepository : IErrorLogRepository
    {
        private readonly IDapperContext _dapperContext;

        public ErrorLogRepository(IDapperContext dapperContext)
        {
            _dapperContext = dapperContext;
        }

        public async Task<int> SendExcepToDB(Exception ex, string Url)
        {
            // Only the short type name is stored, so "System.InvalidOperationException" is saved
            // as "InvalidOperationException". A null stack trace, as on an exception that was
            // never thrown, is sent as an empty string.
            var queryParameters = new DynamicParameters(new
            {
                pErrorMsg = ex.Message,
                pErrorType = ex.GetType().Name,
                pErrorPage = Url,
                pErrorStack = ex.StackTrace ?? "",
            });
            return await _dapperContext.ExecNonQueryAsync("USP_ExceptionLoggingToDataBase", queryParameters, CommandType.StoredProcedure);
        }
        public async Task<TestEntityModel> GetNameAsync()
        {
            var queryParameters = new DynamicParameters(new
            {
                pApplicationid = 1
            });
            // The application id is fixed at 1, so every call sends the same input.
            return await _dapperContext.GetSingleAsync<TestEntityModel>("TESTDAPPER", queryParameters, CommandType.StoredProcedure);
        }
    }
}
