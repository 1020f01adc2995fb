/*
 * Plain data types passed between the framework, the calculation service and the database code.
 * They cover calculation requests and results, API requests and responses for saved records,
 * credentials, workbook names and aggregate operations. They hold no logic beyond one copying
 * constructor. The attributes on Ranges let serializers carry jagged-array cell values, and the
 * classes at the end declare no members.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Valnelin.SpreadsheetWEB.Framework.Entities
{
    public class ApplicationEntity
    {
        public string ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public bool ApplicationStatus { get; set; }
        public bool DisableCache { get; set; }
    }

    // Value holds the cells of a range: object[][], or string[][] from GetResultJ.
    [KnownType(typeof(object[][]))]
    [KnownType(typeof(string[][]))]
    [XmlInclude(typeof(object[][]))]
    public class Ranges
    {
        public string Name { get; set; }
        /// <summary>
        /// Value is typed as object, so serializers can only write and read the array types it
        /// holds because of the KnownType and XmlInclude attributes above.
        /// </summary>
        public object Value { get; set; }
    }

    public class WebServiceRequest
    {
        public WebServiceRequest()
        {
        }

        /// <summary>
        /// The constructor only copies its four arguments; Entity and Details stay null until set.
        /// </summary>
        public WebServiceRequest(string intApplicationId, string strApplicationKey, Ranges[] InputRanges, string[] OutputRangeNames)
        {
            this.intApplicationId = intApplicationId;
            this.strApplicationKey = strApplicationKey;
            this.InputRanges = InputRanges;
            this.OutputRangeNames = OutputRangeNames;
        }

        public string strApplicationKey { get; set; }
        public string intApplicationId { get; set; }
        public Ranges[] InputRanges { get; set; }
        public string[] OutputRangeNames { get; set; }
        /// <summary>
        /// Entity and Details are optional. In the tests, Entity.DisableCache and
        /// Details.UserSessionID decide whether an answer is cached.
        /// </summary>
        public ApplicationEntity Entity { get; set; }
        public ProcessRequestDetails Details { get; set; }
    }

    public class WebServiceResult
    {
        public Ranges[] OutputRanges { get; set; }
        public ApplicationEntity Entity { get; set; }
    }

    public class ProcessRequestDetails
    {
        public string UserSessionID { get; set; }
    }

    public class Names
    {
        public enum NameType { Input, Output }

        public string Name { get; set; }
        public NameType Type { get; set; }
    }

    public class SafeCredential
    {
        public string ApplicationId { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class Operations
    {
        /// <summary>
        /// Sum is value 0, so it is the default of an unset OperationTypes; DataStore also treats
        /// any value other than the other four as Sum.
        /// </summary>
        public enum OperationTypes { Sum, Average, Count, Max, Min }
    }

    public class APIRequest
    {
        public string ApplicationKey { get; set; }
        public string ApplicationId { get; set; }
        public int SiteId { get; set; }
        public int RecordId { get; set; }
        /// <summary>
        /// Columns and Values are parallel lists: Values[i] is the value of Columns[i].
        /// </summary>
        public List<string> Columns { get; set; }
        public List<string> Values { get; set; }
        public string Action { get; set; }
        public string SenderName { get; set; }
    }

    public class APIResponse
    {
        public string Message { get; set; }
        public string WizardSettingsXML { get; set; }
        public string ApplicationId { get; set; }
        public int SiteId { get; set; }
        public int RecordId { get; set; }
        public List<string> Columns { get; set; }
        public List<string> Values { get; set; }
    }

    public class CurrentUser
    {
        public string UserName { get; set; }
    }

    public class ProcessRequest { }
    public class ApplicationFileEntity { }
    public class ApplicationExtensionEntity { }
    public class NodeStatus { }
    public class PageInput { }
    public class ExtensionConfig { }
    public class ApplicationType { }
}
