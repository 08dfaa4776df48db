/*
 * Wraps Dapper calls against SQL Server behind IDapperContext, so repositories pass only a query
 * or procedure name and its parameters. The constructor reads DefaultConnection once and decrypts
 * the password when CryptoHelper reports it encrypted. It keeps the result for every later call.
 * Each method gets a fresh connection from CreateConnection and disposes it before returning. Most
 * methods default to stored procedures. ExecuteScalarAsync and GetAllByTextAsync default to SQL
 * text and accept any parameter object.
 */
using Dapper;
using evvaFen.Utility.Helperr;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace evvaFen.Core.DataAccessLayer
{
    public class DapperContext : IDapperContext
    {
        /// <summary>
        /// Final connection string, password already decrypted; set only in the constructor and
        /// shared by every connection CreateConnection builds.
        /// </summary>
        private readonly string _connectionString;
        public readonly IConfiguration _configuration;

        public DapperContext(IConfiguration configuration)
        {
            _configuration = configuration;
            // A missing configuration or missing DefaultConnection entry falls back to an empty
            // string, so the builder below never receives null.
            _connectionString = _configuration?.GetConnectionString("DefaultConnection") ?? "";

            // Build a SqlConnectionStringBuilder from the base connection string
            var builder = new SqlConnectionStringBuilder(_connectionString);

            // Decrypt the SQL Server password if encrypted
            try
            {
                // A plain password passes through unchanged; only one that CryptoHelper reports as
                // encrypted is replaced.
                if (CryptoHelper.IsEncrypted(builder.Password))
                    builder.Password = CryptoHelper.Decrypt(builder.Password);
            }
            catch (Exception ex)
            {
                // Any failure in the check or the decryption stops construction, with the original
                // error kept as InnerException.
                throw new Exception("Failed to decrypt the SQL Server password.", ex);
            }

            // Reconstruct the final connection string
            _connectionString = builder.ConnectionString;
        }

        /// <summary>
        /// Returns a new, unopened connection on each call; Dapper opens it for the command and the
        /// caller's using disposes it, so no connection is shared between calls.
        /// </summary>
        private IDbConnection CreateConnection()
        {
            return new SqlConnection(_connectionString);
        }

        public async Task<int> ExecNonQueryAsync(string query, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure)
        {
            using (var connection = CreateConnection())
                return await connection.ExecuteAsync(query, parameters, commandType: commandType);
        }

        /// <summary>
        /// Dapper buffers QueryAsync results by default, so rows are read before the using disposes
        /// the connection; the ?? supplies an empty array in place of a null result.
        /// </summary>
        public async Task<IEnumerable<T>> GetAllIEnumAsync<T>(string query, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure)
        {
            using (var connection = CreateConnection())
                return await connection.QueryAsync<T>(query, parameters, commandType: commandType) ?? Array.Empty<T>();
        }

        /// <summary>
        /// cmdTimeOut goes to Dapper as the command timeout in seconds, default 60; ToList runs
        /// inside the using, so every row is read while the connection is still open.
        /// </summary>
        public async Task<List<T>> GetAllAsync<T>(string query, DynamicParameters parameters, int cmdTimeOut = 60, CommandType commandType = CommandType.StoredProcedure)
        {
            using (var connection = CreateConnection())
                return (await connection.QueryAsync<T>(query, parameters, commandTimeout: cmdTimeOut, commandType: commandType)).ToList() ?? new List<T>();
        }

        public List<T> GetAll<T>(string query, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure)
        {
            using var connection = CreateConnection();
            // buffered: true makes Dapper read all rows before the using declaration disposes the
            // connection at method end.
            return connection.Query<T>(query, parameters, buffered: true, commandType: commandType).ToList() ?? new List<T>();
        }

        public async Task<T> GetSingleAsync<T>(string query, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure)
        {
            using (var connection = CreateConnection())
            {
                var result = await connection.QueryFirstOrDefaultAsync<T>(query, parameters, commandType: commandType);
                // Only the first row is used. With no row, a reference type T yields null and this
                // throws; for a value type such as int the check never fires, so no row returns 0.
                if (result == null)
                    throw new InvalidOperationException("The query result is null.");
                return result;
            }
        }

        public T GetSingle<T>(string query, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure)
        {
            using var connection = CreateConnection();
            var result = connection.QueryFirstOrDefault<T>(query, parameters, commandType: commandType);
            // Same rule as GetSingleAsync, run synchronously: no row throws for reference types
            // but returns the default for value types.
            if (result == null)
                throw new InvalidOperationException("The query result is null.");
            return result;
        }

        /// <summary>
        /// The caller must add outMsgKey to parameters as an output parameter beforehand; Get reads
        /// it only after ExecuteAsync has finished.
        /// </summary>
        public async Task<T> ExecuteWithOutputAsync<T>(string query, string outMsgKey, DynamicParameters parameters, int cmdTimeOut = 60, CommandType commandType = CommandType.StoredProcedure)
        {
            using (var connection = CreateConnection())
            {
                await connection.ExecuteAsync(query, parameters, commandTimeout: cmdTimeOut, commandType: commandType);
                return parameters.Get<T>(outMsgKey);
            }
        }

        /// <summary>
        /// Returns the first column of the first row; the properties of parameters, for example an
        /// anonymous object, bind to the matching @ names in the SQL.
        /// </summary>
        public async Task<T> ExecuteScalarAsync<T>(string query, object parameters, CommandType commandType = CommandType.Text)
        {
            using (var connection = CreateConnection())
                return await connection.ExecuteScalarAsync<T>(query, parameters, commandType: commandType);
        }

        /// <summary>
        /// Like GetAllAsync, but it defaults to SQL text, takes any parameter object and leaves the
        /// timeout at Dapper's default.
        /// </summary>
        public async Task<List<T>> GetAllByTextAsync<T>(string query, object parameters, CommandType commandType = CommandType.Text)
        {
            using (var connection = CreateConnection())
                return (await connection.QueryAsync<T>(query, parameters, commandType: commandType)).ToList() ?? new List<T>();
        }
    }

    /// <summary>
    /// Callers holding the interface get these default arguments, not the class's, so the two must
    /// stay in line.
    /// </summary>
    public interface IDapperContext
    {
        Task<int> ExecNonQueryAsync(string query, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure);

        Task<IEnumerable<T>> GetAllIEnumAsync<T>(string query, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure);

        Task<List<T>> GetAllAsync<T>(string query, DynamicParameters parameters, int cmdTimeOut = 60, CommandType commandType = CommandType.StoredProcedure);

        List<T> GetAll<T>(string query, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure);

        Task<T> GetSingleAsync<T>(string query, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure);

        T GetSingle<T>(string query, DynamicParameters parameters, CommandType commandType = CommandType.StoredProcedure);

        Task<T> ExecuteWithOutputAsync<T>(string query, string outMsgKey, DynamicParameters parameters, int cmdTimeOut = 60, CommandType commandType = CommandType.StoredProcedure);

        Task<T> ExecuteScalarAsync<T>(string query, object parameters, CommandType commandType = CommandType.Text);

        Task<List<T>> GetAllByTextAsync<T>(string query, object parameters, CommandType commandType = CommandType.Text);
    }
}
