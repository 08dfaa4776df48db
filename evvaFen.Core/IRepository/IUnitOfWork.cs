/*
 * Exposes the error log repository through one shared access point.
 */
namespace evvaFen.Core.IRepository
{
    public interface IUnitOfWork
    {
        IErrorLogRepository ErrorLog { get;}
    }
}
