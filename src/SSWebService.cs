/*
 * Forwards calculation, record, wizard-settings and name requests to a remote spreadsheet service
 * over WCF. Each request first picks a server through SpreadSheetManager and throws when none is
 * available. It then opens a client built by GetSpreadSheetService and disposes it after the call.
 * GetResult also keeps results in a static cache shared by every instance and thread, keyed by a
 * hash of the request with its Entity removed. The ProcessCaching setting and the application's
 * DisableCache flag decide whether that cache is read or filled.
 */
using System;
using System.Collections;
using System.ServiceModel;
using Valnelin.SpreadsheetWEB.Framework.Shared;
using System.Linq;
using Valnelin.SpreadsheetWEB.Framework.ConfigHelper;
using Valnelin.SpreadsheetWEB.Framework.Helpers;
using Valnelin.SpreadsheetWEB.Framework.Entities;
using SpreadsheetWebIO.SSWebServiceReference;

namespace SpreadsheetWebIO
{
    class SSWebService
    {
        /// <summary>
        /// Guarded by a lock on itself in GetResult; entries are only added or replaced.
        /// </summary>
        private static Hashtable web_service_cache = new Hashtable();
        private static Hashtable web_application_cache = new Hashtable();

        #region ServiceRequests

        public APIResponse APIGetWizardSettings(string username_, string clientId_, APIRequest request_)
        {
            SpreadSheetManager manager = new SpreadSheetManager();
            // Every call in this class passes an empty user and session, so SpreadSheetManager
            // picks the server by round-robin each time.
            string remoteServer = manager.GetAvailableServer("", "", "");
            // An empty string is how SpreadSheetManager reports that no server answered.
            if (remoteServer == "")
            {
                throw new Exception("Please check appSettings: RemotingServers");
            }
            APIResponse response_;

            using (var service = this.GetSpreadSheetService(remoteServer))
            {
                response_ = service.APIGetWizardSettings(username_, clientId_, request_);
            }

            return response_;
        }
        
		public WebServiceResult GetResult(WebServiceRequest request)
		{
            SpreadSheetManager manager = new SpreadSheetManager();
            string remoteServer = manager.GetAvailableServer("", "", "");
            if (remoteServer == "")
            {
                throw new Exception("Please check appSettings: RemotingServers");
            }

            WebServiceResult response = null;

            bool alreadyInCache = false;
            // Entity is held aside because it must stay out of the cache key but still be sent
            // with the remote request.
            ApplicationEntity appEnt = request.Entity;
            // check caching first
            if (IsCachingEnabled(appEnt))
            {
                // set the entity null in cache
                request.Entity = null;
                // calculate hash for this key
                string key = MD5Helper.GetObjectHash(request);

                // The key was computed with Entity set to null, so requests that differ only in
                // Entity share one cache entry.
                lock (web_service_cache)
                {
                    alreadyInCache = web_service_cache.Contains(key);
                    if (alreadyInCache)
                    {
                        // On a hit the remote call is skipped, and request.Entity is left null.
                        response = web_service_cache[key] as WebServiceResult;
                    }
                }

            }

            if (!alreadyInCache)
            {
                using (var service = this.GetSpreadSheetService(remoteServer))
                {
                    // Restores the entity that was cleared for hashing before the request is sent.
                    request.Entity = appEnt;
                    response = service.GetWebServiceResponse(request);
                }
            }

            // The entity returned by the server, not the one sent, decides whether to store the
            // result, so a response without an Entity is not cached.
            if (response != null && response.Entity != null)
            {
                appEnt = response.Entity;
                if (IsCachingEnabled(appEnt))
                {
                    request.Entity = null;
                    // Recomputed with Entity cleared again so the key matches the one used for the
                    // lookup.
                    string key = MD5Helper.GetObjectHash(request);
                    lock (web_service_cache)
                    {
                        alreadyInCache = web_service_cache.Contains(key);
                        if (!alreadyInCache)
                        {
                            // Both branches leave the newest response under the key, replacing any
                            // older one.
                            web_service_cache.Add(key, response);
                        }
                        else
                        {
                            web_service_cache[key] = response;
                        }
                    }
                }
            }

			return response;
		}

        public APIResponse APIReadRecord(string username_, string clientId_, APIRequest request_, bool ownData, bool accessToHistory_)
        {
            SpreadSheetManager manager = new SpreadSheetManager();
            string remoteServer = manager.GetAvailableServer("", "", "");
            if (remoteServer == "")
            {
                throw new Exception("Please check appSettings: RemotingServers");
            }
            APIResponse response_;

            using (var service = this.GetSpreadSheetService(remoteServer))
            {
                response_ = service.APIReadRecord(username_, clientId_, request_, ownData, accessToHistory_);
            }

            return response_;
        }

        public APIResponse APISaveRecord(string username_, string clientId_, APIRequest request_)
        {
            SpreadSheetManager manager = new SpreadSheetManager();
            string remoteServer = manager.GetAvailableServer("", "", "");
            if (remoteServer == "")
            {
                throw new Exception("Please check appSettings: RemotingServers");
            }
            APIResponse response_;

            using (var service = this.GetSpreadSheetService(remoteServer))
            {
                response_ = service.APISaveRecord(username_, clientId_, request_);
            }

            return response_;
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Builds a client from the binding named in configuration and points it at
        /// strDefaultServer. It sets a 600-second send timeout and lifts the object-graph limit on
        /// every operation that uses the data-contract serializer, so large graphs are not
        /// rejected. The caller owns the client and must dispose it.
        /// </summary>
        public SpreadsheetServiceClient GetSpreadSheetService(string strDefaultServer)
        {
            BasicHttpBinding myBinding = new BasicHttpBinding("SpreadsheetServiceBinding_ISpreadsheetService");
            EndpointAddress myEndpoint = new EndpointAddress(strDefaultServer);

            myBinding.SendTimeout = new TimeSpan(0, 0, 0, 600, 0);
            var service = new SpreadsheetServiceClient(myBinding, myEndpoint);

            foreach (System.ServiceModel.Description.OperationDescription op in service.Endpoint.Contract.Operations)
            {
                System.ServiceModel.Description.DataContractSerializerOperationBehavior dataContractBehavior =
                  op.Behaviors.Find<System.ServiceModel.Description.DataContractSerializerOperationBehavior>()
                    as System.ServiceModel.Description.DataContractSerializerOperationBehavior;
                if (dataContractBehavior != null)
                {
                    dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                }
            }
            return service;
        }

        /// <summary>
        /// Maps the app-level ProcessCaching setting to a yes or no. "Always" caches, while "Never"
        /// and any unknown value do not. "ByUserSelection" caches only when an entity is given and
        /// its DisableCache is false; for example, ByUserSelection with a null entity gives false.
        /// </summary>
        public bool IsCachingEnabled(ApplicationEntity appEnt)
        {
            bool useCaching = true; // default caching is "Always"
            
            switch (ConfigManager.Instance().GetSingleConfigItem(ConfigManager.ConfigItemSection.App, "ProcessCaching").ConfigValue)
            {
                case "Never":
                    useCaching = false;
                    break;
                case "Always":
                    break;
                case "ByUserSelection":
                    if (appEnt != null)
                        useCaching = appEnt.DisableCache == false;
                    else
                        useCaching = false;
                    break;
                default:
                    useCaching = false;
                    break;
            }

            return useCaching;
        }


        /// <summary>
        /// Returns null when the key matches no application or the application's status is false.
        /// Otherwise it asks a chosen server for the application's names, passing the application
        /// id on to server selection.
        /// </summary>
        public Names[] GetNames(string strAppKey)
        {
            Applications apps = new Valnelin.SpreadsheetWEB.Framework.Shared.Applications();

            ApplicationEntity appEnt = apps.GetApplicationShortInfoByApplicationKey(strAppKey);

            if (appEnt == null)
            {
                return null;
            }
            else if (!appEnt.ApplicationStatus)
            {
                return null;
            }
            else
            {
                SpreadSheetManager manager = new SpreadSheetManager();
                string remoteServer = manager.GetAvailableServer("", "", appEnt.ApplicationId);
                using (var service = this.GetSpreadSheetService(remoteServer))
                {
                    return service.GetNames(appEnt.ApplicationId);
                }
            }
        }
        #endregion
    }
}
