/*
 * Declares saving an exception with a URL and fetching a test entity.
 */
using evvaFen.Model;
using System;
using System.Threading.Tasks;

namespace evvaFen.Core.IRepository
{
    public interface IErrorLogRepository
    {
        Task<int> SendExcepToDB(Exception ex, string Url);
        Task<TestEntityModel> GetNameAsync();

    }
}
