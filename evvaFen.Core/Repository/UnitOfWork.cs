/*
 * Groups repository instances behind one object, holding the injected error-log repository for its
 * lifetime.
 */
using evvaFen.Core.IRepository;

namespace evvaFen.Core.Repository
{
    public class UnitOfWork : IUnitOfWork
    {

        public IErrorLogRepository ErrorLog { get; }

        public UnitOfWork(IErrorLogRepository errorLog)
        {
            ErrorLog = errorLog;
        }
    }
}
