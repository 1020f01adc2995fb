/*
 * Gives session-bound code a small API over the calculation and record services. The application
 * and current user are read from the PokeIn Comet session on first use. The class runs
 * calculations with string inputs and outputs, reads and saves records, and fetches wizard
 * settings. ReadValues and SaveValues store the application id and site id the service returns,
 * and later calls on the same instance send them back, so an earlier read or save supplies the
 * application id for GetWizardSettings. Each record and settings call sends the session user's
 * name, or an empty name without one, and turns a non-empty response Message into an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnelin.SpreadsheetWEB.Framework.Entities;
using PokeIn.Comet;

namespace SpreadsheetWebIO
{
    public class SSWebEngine
    {        
        /// <summary>
        /// Loaded from the Comet session once and then cached; if the session holds null, it is
        /// read again on the next access.
        /// </summary>
        public ApplicationEntity SSWebApplication
        {
            get
            {
                if (_ssWebApplication == null)
                {
                    _ssWebApplication = (ApplicationEntity)CometWorker.ReadSessionObject("ApplicationEntity");
                }
                return _ssWebApplication;
            }
        }
        public CurrentUser SSWebUser
        {
            get
            {
                if (_ssWebUser == null)
                {
                    _ssWebUser = (CurrentUser)CometWorker.ReadSessionObject("CurrentUser");
                }
                return _ssWebUser;
            }
        }
        /// <summary>
        /// Returns null when the service sends no settings XML.
        /// </summary>
        public WizardSettingsTypes.WizardSettings GetWizardSettings(string clientId_, string applicationKey_)
        {
            WizardSettingsTypes.WizardSettings result = null;

            APIRequest request_ = new APIRequest() { ApplicationKey = applicationKey_, ApplicationId = applicationId };
            APIResponse response_ = new SSWebService().APIGetWizardSettings(SSWebUser == null ? "" : SSWebUser.UserName, clientId_, request_);

            if (!string.IsNullOrEmpty(response_.Message))
                throw new Exception(response_.Message);

            if (!string.IsNullOrEmpty(response_.WizardSettingsXML))
            {
                result = WizardSettingsTypes.WizardSettingsManager.DeSerialize(response_.WizardSettingsXML);
            }

            return result;
        }
        
        /// <summary>
        /// Wraps each input value as a 1x1 jagged-array range and asks for every key of outputs_ as
        /// an output range. The [0][0] cell of each returned range is written back into outputs_,
        /// which is changed in place and returned. Outputs the service does not return keep their
        /// original values. clientId_ travels as the session id in the request details.
        /// </summary>
        public Dictionary<string, string> GetValues(string clientId_, string applicationKey_, Dictionary<string, string> inputs_, Dictionary<string, string> outputs_)
        {
            CalculationService ws = new CalculationService();
            WebServiceRequest requestWS_ = new WebServiceRequest();
            Ranges[] inputWS_ = new Ranges[inputs_.Count];
            requestWS_.strApplicationKey = applicationKey_;

            int i = 0;

            foreach (var item in inputs_)
            {
                inputWS_[i] = new Ranges() { Name = item.Key, Value = new object[1][], };
                ((object[][])inputWS_[i].Value)[0] = new object[1];
                ((object[][])inputWS_[i].Value)[0][0] = item.Value;
                i++;
            }

            string[] outputWS_ = outputs_.Keys.ToArray();

            requestWS_.OutputRangeNames = outputWS_;
            requestWS_.InputRanges = inputWS_;
            requestWS_.Details = new ProcessRequestDetails() { UserSessionID = clientId_ };
            
            WebServiceResult result = ws.GetResult(requestWS_);

            foreach (Ranges range in result.OutputRanges)
            {
                // Only names already in outputs_ are written, so extra ranges from the service are
                // ignored.
                if (outputs_.ContainsKey(range.Name))
                {
                    outputs_[range.Name] = ((object[][])range.Value)[0][0].ToString();
                }
            }

            return outputs_;
        }
        
        public Dictionary<string, string> ReadValues(string clientId_, string applicationKey_, int recordId_, Dictionary<string, string> inputs_, bool ownData_, bool accessToHistory)
        {
            
            // applicationId and siteId come from the previous read or save on this instance and
            // are null and 0 before the first one.
            APIRequest request_ = new APIRequest() { ApplicationKey = applicationKey_, ApplicationId = applicationId, SiteId = siteId, RecordId = recordId_ };
            
            // A null inputs_ leaves Columns unset; otherwise only the keys of inputs_ are sent,
            // never its values.
            if(inputs_ != null)
                request_.Columns = inputs_.Keys.ToList();

            APIResponse response_ = new SSWebService().APIReadRecord(SSWebUser == null ? "" : SSWebUser.UserName, clientId_, request_, ownData_, accessToHistory);

            if (!string.IsNullOrEmpty(response_.Message))
                throw new Exception(response_.Message);

            applicationId = response_.ApplicationId;
            siteId = response_.SiteId;
            var result = new Dictionary<string,string>();

            // Columns and Values are paired by position, and a repeated column name makes
            // Dictionary.Add throw.
            for (int i = 0; i < response_.Columns.Count; i++)
                result.Add(response_.Columns[i], response_.Values[i]);

            return result;
        }
        
        /// <summary>
        /// Sends the keys and values of inputs_ as the Columns and Values lists, which stay aligned
        /// because both come from the same dictionary. It returns the record id from the response.
        /// </summary>
        public int SaveValues(string clientId_, string senderName, string applicationKey_, int recordId_, string action_, Dictionary<string, string> inputs_)
        {
            
            APIRequest request_ = new APIRequest() { 
                Action = action_, 
                RecordId = recordId_,
                SenderName = senderName,
                Columns = inputs_.Keys.ToList(), 
                Values = inputs_.Values.ToList(),
                ApplicationKey = applicationKey_, 
                ApplicationId = applicationId, 
                SiteId = siteId, 
            };

            APIResponse response_ = new SSWebService().APISaveRecord(SSWebUser == null ? "" : SSWebUser.UserName, clientId_, request_);

            if (!string.IsNullOrEmpty(response_.Message))
                throw new Exception(response_.Message);

            // Remembered for the next read, save or settings call on this instance.
            applicationId = response_.ApplicationId;
            siteId = response_.SiteId;

            return response_.RecordId;
        }

        private string applicationId;
        private int siteId;
        private ApplicationEntity _ssWebApplication;
        private CurrentUser _ssWebUser;
    }
}
