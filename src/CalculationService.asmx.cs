/*
 * Exposes an ASMX web service whose calculation methods (GetResult, GetResultJ, GetNames) log the
 * call against the application found by key and pass the request to SSWebService. Its data methods
 * (GetConsolidationData, GetFieldList, GetData, GetAggregatedData) log against an application id,
 * check the username and password, and then read from DataStore. Authentication also yields an
 * ownData flag from the user's role, and the consolidation and aggregation reads pass it to
 * DataStore. Logging happens before any check, so rejected calls are still recorded when the
 * application exists. A failed login is not reported as an error: each data method returns an
 * empty list instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Web;
using System.Web.Services;
using Valnelin.SpreadsheetWEB.Framework.Entities;
using OperationTypes = Valnelin.SpreadsheetWEB.Framework.Entities.Operations.OperationTypes;

namespace SpreadsheetWebIO
{
	[WebService(Namespace = "http://tempuri.org/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	internal class CalculationService : System.Web.Services.WebService
	{
        /// <summary>
        /// Writes one web-service log entry naming the application found for appKey and the method
        /// called; nothing is written when no application matches the key. Any exception from the
        /// lookup or the logger is caught and sent to the error logger, so logging never stops the
        /// web method that called it.
        /// </summary>
        static void LogWebServiceByAppKey(string appKey, string methodName)
        {
            // Declared outside the try so the catch can report it; it stays empty if the lookup
            // throws before an application is found.
            string appId = string.Empty;
            try
            {
                Valnelin.SpreadsheetWEB.Framework.Shared.Applications apps = new Valnelin.SpreadsheetWEB.Framework.Shared.Applications();
                ApplicationEntity appEnt = apps.GetApplicationShortInfoByApplicationKey(appKey);
                if (appEnt != null)
                {
                    string log = string.Empty;
                    appId = appEnt.ApplicationId;

                    log += "AppID: " + appId;
                    log += " AppName: " + appEnt.ApplicationName;
                    log += " AppKey: " + appKey;
                    log += " Method: " + methodName;

                    AdvancedLogger.LogOperation logOp = new AdvancedLogger.LogOperation(AdvancedLogger.Operations.WebServiceRequest, log, false);
                    logOp.Username = "Anonymous";
                    AdvancedLogger.Log.InsertWebServiceLog(logOp, true);
                }
            }
            catch (Exception ex)
            {
                Valnelin.SpreadsheetWEB.Framework.Shared.Logger.Log(new Valnelin.SpreadsheetWEB.Framework.Shared.pException(ex, appId, "Error occured when trying to log Web Service Request"));
            }            
        }

        /// <summary>
        /// Counterpart of LogWebServiceByAppKey for callers that only hold an application id: it
        /// looks the application up by id and leaves the AppKey part of the entry empty. Like the
        /// key version, it writes nothing when the id matches no application and sends any failure
        /// to the error logger.
        /// </summary>
        static void LogWebServiceByAppId(string appId, string methodName)
        {
            try
            {
                Valnelin.SpreadsheetWEB.Framework.Shared.Applications apps = new Valnelin.SpreadsheetWEB.Framework.Shared.Applications();
                ApplicationEntity appEnt = apps.GetSingleApplicationShortInfo(appId);
                if (appEnt != null)
                {
                    string log = string.Empty;
                    log += "AppID: " + appId;
                    log += " AppName: " + appEnt.ApplicationName;
                    log += " AppKey: " + ""; // no key available here.
                    log += " Method: " + methodName;

                    AdvancedLogger.LogOperation logOp = new AdvancedLogger.LogOperation(AdvancedLogger.Operations.WebServiceRequest, log, false);
                    logOp.Username = "Anonymous";
                    AdvancedLogger.Log.InsertWebServiceLog(logOp, true);
                }
            }
            catch (Exception ex)
            {
                Valnelin.SpreadsheetWEB.Framework.Shared.Logger.Log(new Valnelin.SpreadsheetWEB.Framework.Shared.pException(ex, appId, "Error occured when trying to log Web Service Request"));
            }
        }

        #region WEBMETHODS
        

        [WebMethod]
        public WebServiceResult GetResult(WebServiceRequest request)
        {
            // Logged before the request is changed, using the key exactly as the caller sent it.
            LogWebServiceByAppKey(request.strApplicationKey, "GetResult");
            // Clears any application id the caller supplied, so the application is identified only
            // by strApplicationKey.
            request.intApplicationId = "";

            SSWebService service = new SSWebService();
            return service.GetResult(request);
        }

        /// <summary>
        /// Flat-argument form of GetResult. _strName[i] and _arrValue[i] together form one named
        /// input range, so both lists are read at the same positions. _arrValue needs at least as
        /// many entries as _strName or the loop throws, and extra values are ignored. The output
        /// names pass straight through to the request.
        /// </summary>
        [WebMethod]
        public WebServiceResult GetResultJ(string _strApplicationKey, List<string> _strName, List<string[][]> _arrValue, string[] _OutputRangeNames)
        {
            LogWebServiceByAppKey(_strApplicationKey, "GetResultJ");

            Ranges[] inputs = new Ranges[_strName.Count];
            
            // copy the input name values into the Ranges array
            for (int i = 0; i < _strName.Count; i++)
            {
                inputs[i] = new Ranges();
                inputs[i].Name = _strName[i];
                inputs[i].Value = _arrValue[i];
            }

            SSWebService service = new SSWebService();
            WebServiceRequest req = new WebServiceRequest("", _strApplicationKey, inputs, _OutputRangeNames);
            return service.GetResult(req);
        }

        /// <summary>
        /// Returns null when the key matches no application or the application's status is off, as
        /// decided in SSWebService.GetNames.
        /// </summary>
        [WebMethod]
        public Names[] GetNames(string strAppKey)
        {
            LogWebServiceByAppKey(strAppKey, "GetNames");

            SSWebService ws = new SSWebService();
            return ws.GetNames(strAppKey);
        }

        /// <summary>
        /// Returns rows for the requested fields of the application in info, with DataStore given
        /// the ownData flag that isAuthenticated derives from the user's role. A failed login gives
        /// an empty list, not an error.
        /// </summary>
        [WebMethod]
        public List<List<object>> GetConsolidationData(SafeCredential info, List<string> fields)
        {
            LogWebServiceByAppId(info.ApplicationId, "GetConsolidationData");

            bool ownData = true;
            if (!isAuthenticated(info.Username, info.Password, out ownData))
                return new List<List<object>>();
            else
            {
                Valnelin.SpreadsheetWEB.Framework.Shared.DataStore store = new Valnelin.SpreadsheetWEB.Framework.Shared.DataStore();
                return store.GetConsolidationData(info, fields, ownData);
            }
        }

        /// <summary>
        /// Lists the field names of info's application after the same login check as the other data
        /// methods.
        /// </summary>
        [WebMethod]
        public List<string> GetFieldList(SafeCredential info)
        {
            LogWebServiceByAppId(info.ApplicationId, "GetFieldList");

            bool ownData = true;
            if (!isAuthenticated(info.Username, info.Password, out ownData))
                return new List<string>();
            else
            {
                Valnelin.SpreadsheetWEB.Framework.Shared.DataStore store = new Valnelin.SpreadsheetWEB.Framework.Shared.DataStore();
                return store.GetFieldList(info);
            }
        }

        /// <summary>
        /// Loose-argument form of GetConsolidationData: the credentials, query, operation and
        /// matrix string all go to DataStore together with ownData.
        /// </summary>
        [WebMethod]
        public List<List<object>> GetData(string Username, string Password, string ApplicationId, string Query, Valnelin.SpreadsheetWEB.Framework.Entities.Operations.OperationTypes Operation, string Matrix)
        {
            LogWebServiceByAppId(ApplicationId, "GetData");

            bool ownData = true;
            // returns true if it give info else false
            if (!isAuthenticated(Username, Password, out ownData))
                return new List<List<object>>();
            else
            {
                Valnelin.SpreadsheetWEB.Framework.Shared.DataStore store = new Valnelin.SpreadsheetWEB.Framework.Shared.DataStore();
                return store.GetConsolidationData(Username, Password, ApplicationId, Query, Operation, Matrix, ownData);
            }
        }

        /// <summary>
        /// Aggregates saved cell values column by column across the application's records. Field 0
        /// of each record is parsed as XML, and the Value nodes under
        /// MergedSavingCells/Cells/MergedSavingCell become the columns; records whose field 0 is
        /// null are skipped. Max and Min keep the extreme value per column, and any other operation
        /// sums. Example for Max with two records holding [2, 5] and [4, 1]: the first sets [2, 5],
        /// the second raises column 0 to 4, giving [4, 5].
        /// </summary>
        [WebMethod]
        public List<double> GetAggregatedData(SafeCredential info, string fieldName, Valnelin.SpreadsheetWEB.Framework.Entities.Operations.OperationTypes operation)
        {
            LogWebServiceByAppId(info.ApplicationId, "GetAggregatedData");

            bool ownData = true;
            if (!isAuthenticated(info.Username, info.Password, out ownData))
                return new List<double>();
            else
            {
                Valnelin.SpreadsheetWEB.Framework.Shared.DataStore store = new Valnelin.SpreadsheetWEB.Framework.Shared.DataStore();
                List<List<object>> data = store.GetApplicationDataByApplicationIDAndFieldList(info.ApplicationId, info.Username, fieldName, ownData);

                List<double> finalDataList = new List<double>();
                // Counts every record, including those skipped for a null field 0. It is the value
                // returned for Count and the divisor for Average.
                int rowCounter = data.Count;
                
                for (int iRowCount = 0; iRowCount < rowCounter; iRowCount++)
                {
                    if(data[iRowCount][0] != null)
                    {
                        System.Xml.Linq.XDocument xDoc = System.Xml.Linq.XDocument.Parse(data[iRowCount][0].ToString());

                        var mergedSavingCells = xDoc.Descendants("MergedSavingCells").Descendants("Cells").Descendants("MergedSavingCell").Descendants("Value").Select(node => node.Value);
                        // Count returns as soon as the first non-null record is read. It gives one
                        // entry per value in that record, each equal to the total record count;
                        // for example, 3 records with 2 values each give [3, 3].
                        if (operation == OperationTypes.Count)
                        {

                            for (int iColCount = 0; iColCount < mergedSavingCells.ToArray().Length; iColCount++)
                            {
                                finalDataList.Add(rowCounter);
                            }

                            return finalDataList;
                        }

                        // The list is still empty only while the first record with values is read.
                        // That record seeds one zero per column and, for Max and Min, overwrites
                        // them directly so the seed zeros never win a comparison.
                        bool bFirstRow = finalDataList.Count == 0;
                        if (bFirstRow)
                        {
                            for (int iColCount = 0; iColCount < mergedSavingCells.ToArray().Length; iColCount++)
                            {
                                finalDataList.Add(0);
                            }
                        }

                        string[] arrMergedSavingCell = mergedSavingCells.ToArray();
                        double dCurrentValue = 0;

                        for (int iColCount = 0; iColCount < arrMergedSavingCell.Length; iColCount++)
                        {
                            // Values that do not parse as a double are skipped and leave their
                            // column unchanged.
                            if (double.TryParse(arrMergedSavingCell[iColCount], out dCurrentValue))
                            {
                                // Any operation other than Max and Min falls through to summing,
                                // which Average relies on before its division below.
                                if (operation == OperationTypes.Max)
                                    finalDataList[iColCount] = (bFirstRow || finalDataList[iColCount] < dCurrentValue) ? dCurrentValue : finalDataList[iColCount];
                                else if (operation == OperationTypes.Min)
                                    finalDataList[iColCount] = (bFirstRow || finalDataList[iColCount] > dCurrentValue) ? dCurrentValue : finalDataList[iColCount];
                                else
                                    finalDataList[iColCount] += dCurrentValue;
                            }
                        }
                    }
                }
                // Divides each column sum by the number of records; for example, sums [6, 6] over
                // 2 records give [3, 3].
                if (operation == OperationTypes.Average)
                {
                    for (int i = 0; i < finalDataList.Count; i++)
                    {
                        finalDataList[i] = finalDataList[i] / rowCounter;
                    }
                }
                return finalDataList;
            }

        }

        /// <summary>
        /// Checks the credentials against the user store and reports through ownData whether reads
        /// are limited. ownData stays true unless the user has a numeric role whose restrictions
        /// lack a ViewAllData entry; in that case it becomes false. Users without a role keep true.
        /// Any exception is swallowed, so a failure before the user row is read returns false.
        /// </summary>
        private bool isAuthenticated(string username, string password, out bool ownData)
        {
            bool auth = false;
            ownData = true;
            try
            {
                Valnelin.SpreadsheetWEB.Framework.Shared.Users users = new Valnelin.SpreadsheetWEB.Framework.Shared.Users();
                System.Data.IDataReader reader = users.GetSingleUserByUserNamePassword(username, password);
                // A returned row means the username and password matched a user.
                if (reader.Read())
                {
                    auth = true;
                    if (reader["intRoleId"] != System.DBNull.Value)
                    {
                        int roleId = -1;
                        if (int.TryParse(reader["intRoleId"].ToString(), out roleId))
                        {
                            Valnelin.SpreadsheetWEB.Framework.Shared.UserRoles userRoles = new Valnelin.SpreadsheetWEB.Framework.Shared.UserRoles();
                            var roleReader = userRoles.GetRoleRestrictions(roleId);
                            bool viewAllData = false;
                            // Scans every restriction of the role; a single ViewAllData link
                            // anywhere in the list is enough.
                            while (roleReader.Read())
                            {
                                if (roleReader["strLinkName"].ToString() == Valnelin.SpreadsheetWEB.Framework.Shared.UserRoles.Roles.ViewAllData.ToString())
                                {
                                    viewAllData = true;
                                }
                            }
                            roleReader.Close();
                            userRoles.Dispose();
                            if (!viewAllData) ownData = false;
                        }
                    }
                }
                reader.Close();
                users.Dispose();
            }
            catch
            { }

            return auth;
        }
        #endregion
    }
}
