/*
 * Records each web-service call as one row of the WebServiceLog table. A LogOperation carries the
 * kind of call, a description, an error flag and an optional user name. Log.InsertWebServiceLog
 * adds a success flag and the current local time, and writes the row through the DataObject
 * helpers it inherits.
 */
using System;
using Valnelin.SpreadsheetWEB.Framework.Shared;

namespace AdvancedLogger
{
    public enum Operations { WebServiceRequest }

    public class LogOperation
    {
        public LogOperation(Operations operation, string description, bool isError)
        {
            Operation = operation;
            Description = description;
            IsError = isError;
        }

        public Operations Operation { get; private set; }
        public string Description { get; private set; }
        public bool IsError { get; private set; }
        public string Username { get; set; }
    }

    public class Log : DataObject
    {
        // one row in the database's web-service log
        public static void InsertWebServiceLog(LogOperation operation, bool success)
        {
            using (Log log = new Log())
            {
                // Both flags are stored as 1 or 0, and the time is stored as local time in the
                // sortable "s" format, with no zone.
                log.ExecuteNonQuery("INSERT INTO WebServiceLog (strOperation, strUsername, strDescription, bitError, bitSuccess, dtLogDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                    operation.Operation.ToString(), operation.Username, operation.Description, operation.IsError ? 1 : 0, success ? 1 : 0, DateTime.Now.ToString("s"));
            }
        }
    }
}
