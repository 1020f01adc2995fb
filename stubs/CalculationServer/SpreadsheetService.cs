// Stand-in for the calculation server's service: the five operations that SpreadsheetWebIO calls,
// declared under the contract's own name and namespace. Saved records are kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.Serialization;
using Valnelin.SpreadsheetWEB.Framework.Entities;
using Valnelin.SpreadsheetWEB.Framework.Shared;

namespace CalculationServer
{
    [ServiceContract]
    public interface ISpreadsheetService
    {
        [OperationContract]
        WebServiceResult GetWebServiceResponse(WebServiceRequest request);

        [OperationContract]
        Names[] GetNames(string strAppKey);

        [OperationContract]
        APIResponse APISaveRecord(string username_, string sessionId_, APIRequest request_);

        [OperationContract]
        APIResponse APIReadRecord(string username_, string sessionId_, APIRequest request_, bool ownData, bool accessToHistory_);

        [OperationContract]
        APIResponse APIGetWizardSettings(string username_, string sessionId_, APIRequest request_);
    }

    public class SpreadsheetService : ISpreadsheetService
    {
        class Record
        {
            public string ApplicationId;
            public string UserName;
            public Dictionary<string, string> Fields = new Dictionary<string, string>();
        }

        static readonly Dictionary<int, Record> records = new Dictionary<int, Record>();

        public WebServiceResult GetWebServiceResponse(WebServiceRequest request)
        {
            Console.WriteLine("GetWebServiceResponse " + request.strApplicationKey);
            ApplicationEntity application = new Applications().GetApplicationShortInfoByApplicationKey(request.strApplicationKey);
            double sum = 0, value;
            foreach (Ranges input in request.InputRanges ?? new Ranges[0])
            {
                foreach (IEnumerable row in (IEnumerable)input.Value)
                {
                    foreach (object cell in row)
                    {
                        if (double.TryParse(Convert.ToString(cell, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                            sum += value;
                    }
                }
            }
            Ranges[] outputs = GetNames(application == null ? null : application.ApplicationId)
                .Where(name => name.Type == Names.NameType.Output && request.OutputRangeNames.Contains(name.Name))
                .Select(name => new Ranges { Name = name.Name, Value = new object[][] { new object[] { sum } } })
                .ToArray();
            return new WebServiceResult { OutputRanges = outputs, Entity = application };
        }

        // the workbook's names of an application
        public Names[] GetNames(string strAppKey)
        {
            Console.WriteLine("GetNames " + strAppKey);
            return File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Workbooks.txt"))
                .Where(line => !line.StartsWith("#"))
                .Select(line => line.Split(' '))
                .Where(parts => parts[0] == strAppKey)
                .Select(parts => new Names { Name = parts[1], Type = (Names.NameType)Enum.Parse(typeof(Names.NameType), parts[2]) })
                .ToArray();
        }

        public APIResponse APISaveRecord(string username_, string sessionId_, APIRequest request_)
        {
            Console.WriteLine("APISaveRecord " + request_.ApplicationKey + " " + request_.RecordId);
            ApplicationEntity application = new Applications().GetApplicationShortInfoByApplicationKey(request_.ApplicationKey);
            if (application == null)
                return new APIResponse { Message = "Unknown application key" };
            lock (records)
            {
                int recordId = request_.RecordId;
                Record record;
                if (recordId == 0)
                {
                    recordId = records.Count + 1;
                    records.Add(recordId, record = new Record { ApplicationId = application.ApplicationId, UserName = username_ });
                }
                else if (!records.TryGetValue(recordId, out record) || record.ApplicationId != application.ApplicationId)
                    return new APIResponse { Message = "Record " + recordId + " not found" };
                for (int i = 0; i < request_.Columns.Count; i++)
                    record.Fields[request_.Columns[i]] = request_.Values[i];
                return new APIResponse { ApplicationId = application.ApplicationId, SiteId = request_.SiteId, RecordId = recordId };
            }
        }

        // ownData false: only the user's own records may be read
        public APIResponse APIReadRecord(string username_, string sessionId_, APIRequest request_, bool ownData, bool accessToHistory_)
        {
            Console.WriteLine("APIReadRecord " + request_.ApplicationKey + " " + request_.RecordId);
            ApplicationEntity application = new Applications().GetApplicationShortInfoByApplicationKey(request_.ApplicationKey);
            if (application == null)
                return new APIResponse { Message = "Unknown application key" };
            lock (records)
            {
                Record record;
                if (!records.TryGetValue(request_.RecordId, out record) || record.ApplicationId != application.ApplicationId)
                    return new APIResponse { Message = "Record " + request_.RecordId + " not found" };
                if (!ownData && record.UserName != username_)
                    return new APIResponse { Message = "Record " + request_.RecordId + " belongs to another user" };
                List<string> columns = request_.Columns ?? record.Fields.Keys.ToList();
                string value;
                return new APIResponse
                {
                    ApplicationId = application.ApplicationId,
                    SiteId = request_.SiteId,
                    RecordId = request_.RecordId,
                    Columns = columns,
                    Values = columns.Select(column => record.Fields.TryGetValue(column, out value) ? value : null).ToList()
                };
            }
        }

        public APIResponse APIGetWizardSettings(string username_, string sessionId_, APIRequest request_)
        {
            Console.WriteLine("APIGetWizardSettings " + request_.ApplicationKey);
            ApplicationEntity application = new Applications().GetApplicationShortInfoByApplicationKey(request_.ApplicationKey);
            if (application == null)
                return new APIResponse { Message = "Unknown application key" };
            StringWriter writer = new StringWriter();
            new XmlSerializer(typeof(WizardSettingsTypes.WizardSettings)).Serialize(writer, new WizardSettingsTypes.WizardSettings());
            return new APIResponse { ApplicationId = application.ApplicationId, WizardSettingsXML = writer.ToString() };
        }
    }
}
