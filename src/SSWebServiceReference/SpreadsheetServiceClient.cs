namespace SpreadsheetWebIO.SSWebServiceReference {
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SpreadsheetServiceClient : System.ServiceModel.ClientBase<SpreadsheetWebIO.SSWebServiceReference.ISpreadsheetService>, SpreadsheetWebIO.SSWebServiceReference.ISpreadsheetService {
        public SpreadsheetServiceClient() {
        }
        
        public SpreadsheetServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SpreadsheetServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SpreadsheetServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SpreadsheetServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool CheckMemoryLimit() {
            return base.Channel.CheckMemoryLimit();
        }
        
        public Valnelin.SpreadsheetWEB.Framework.Entities.ProcessRequest GetProcessRequest(string strSessionId, string strUsername, Valnelin.SpreadsheetWEB.Framework.Entities.ProcessRequest request, Valnelin.SpreadsheetWEB.Framework.Entities.ProcessRequestDetails details) {
            return base.Channel.GetProcessRequest(strSessionId, strUsername, request, details);
        }
        
        public Valnelin.SpreadsheetWEB.Framework.Entities.WebServiceResult GetWebServiceResponse(Valnelin.SpreadsheetWEB.Framework.Entities.WebServiceRequest request) {
            return base.Channel.GetWebServiceResponse(request);
        }
        
        public byte[] GetApplicationDownload(string strApplicationID, string strRecordID, int intUserID, int SiteID) {
            return base.Channel.GetApplicationDownload(strApplicationID, strRecordID, intUserID, SiteID);
        }
        
        public string AddApplication(Valnelin.SpreadsheetWEB.Framework.Entities.ApplicationEntity application, Valnelin.SpreadsheetWEB.Framework.Entities.ApplicationFileEntity applicationFiles, Valnelin.SpreadsheetWEB.Framework.Entities.ApplicationExtensionEntity applicationExtensions) {
            return base.Channel.AddApplication(application, applicationFiles, applicationExtensions);
        }
        
        public void UpdateApplication(Valnelin.SpreadsheetWEB.Framework.Entities.ApplicationEntity application, Valnelin.SpreadsheetWEB.Framework.Entities.ApplicationFileEntity applicationFiles, Valnelin.SpreadsheetWEB.Framework.Entities.ApplicationExtensionEntity applicationExtensions) {
            base.Channel.UpdateApplication(application, applicationFiles, applicationExtensions);
        }
        
        public void DeleteApplication(string[] applicationID, int SiteID) {
            base.Channel.DeleteApplication(applicationID, SiteID);
        }

        public byte[] ExportToExcel(System.Data.DataSet dt)
        {
            return base.Channel.ExportToExcel(dt);
        }
        
        public byte[] ExportToCSV(System.Data.DataSet dt)
        {
            return base.Channel.ExportToCSV(dt);
        }
        
        public byte[] ExportToXML(System.Data.DataSet dt)
        {
            return base.Channel.ExportToXML(dt);
        }
        
        public void StartProcess(string processID) {
            base.Channel.StartProcess(processID);
        }
        
        public void StopProcess(string processID) {
            base.Channel.StopProcess(processID);
        }
        
        public Valnelin.SpreadsheetWEB.Framework.Entities.Names[] GetNames(string strAppKey) {
            return base.Channel.GetNames(strAppKey);
        }
        
        public object[][] GetRangeByAddress(Valnelin.SpreadsheetWEB.Framework.Entities.ProcessRequest request, string strAddress, Valnelin.SpreadsheetWEB.Framework.Entities.ProcessRequestDetails details) {
            return base.Channel.GetRangeByAddress(request, strAddress, details);
        }
        
        public object[][] GetRangeByName(Valnelin.SpreadsheetWEB.Framework.Entities.ProcessRequest request, string strName, Valnelin.SpreadsheetWEB.Framework.Entities.ProcessRequestDetails details) {
            return base.Channel.GetRangeByName(request, strName, details);
        }
        
        public string GetSystemInfo() {
            return base.Channel.GetSystemInfo();
        }
        
        public string GetLogFile() {
            return base.Channel.GetLogFile();
        }
        
        public string GetSystemLoad() {
            return base.Channel.GetSystemLoad();
        }
        
        public string GetCPUUsageAsString() {
            return base.Channel.GetCPUUsageAsString();
        }
        
        public double GetCPUUsage() {
            return base.Channel.GetCPUUsage();
        }
        
        public Valnelin.SpreadsheetWEB.Framework.Entities.NodeStatus GetNodeInfo() {
            return base.Channel.GetNodeInfo();
        }
        
        public void KillUserProcess(string appID, Valnelin.SpreadsheetWEB.Framework.Entities.ProcessRequestDetails details) {
            base.Channel.KillUserProcess(appID, details);
        }
        
        public string GetEditRanges(string intApplicationId) {
            return base.Channel.GetEditRanges(intApplicationId);
        }
        
        public string SetEditRanges(string intApplicationId, string editRangesXml_, string userName_) {
            return base.Channel.SetEditRanges(intApplicationId, editRangesXml_, userName_);
        }
        
        public byte[] GetFileXlsx(Valnelin.SpreadsheetWEB.Framework.Entities.ProcessRequest request_, Valnelin.SpreadsheetWEB.Framework.Entities.PageInput[] lstInputs_, int version_, Valnelin.SpreadsheetWEB.Framework.Entities.ProcessRequestDetails details) {
            return base.Channel.GetFileXlsx(request_, lstInputs_, version_, details);
        }
        
        public Valnelin.SpreadsheetWEB.Framework.Entities.APIResponse APISaveRecord(string username_, string sessionId_, Valnelin.SpreadsheetWEB.Framework.Entities.APIRequest request_) {
            return base.Channel.APISaveRecord(username_, sessionId_, request_);
        }
        
        public Valnelin.SpreadsheetWEB.Framework.Entities.APIResponse APIReadRecord(string username_, string sessionId_, Valnelin.SpreadsheetWEB.Framework.Entities.APIRequest request_, bool ownData, bool accessToHistory_) {
            return base.Channel.APIReadRecord(username_, sessionId_, request_, ownData, accessToHistory_);
        }
        
        public Valnelin.SpreadsheetWEB.Framework.Entities.APIResponse APIGetWizardSettings(string username_, string sessionId_, Valnelin.SpreadsheetWEB.Framework.Entities.APIRequest request_) {
            return base.Channel.APIGetWizardSettings(username_, sessionId_, request_);
        }
    }
}
