/*
 * Chooses which remote spreadsheet server handles a request. Servers come from the
 * semicolon-separated RemotingServers setting, read anew on each access. A map keyed by user and
 * session remembers the server given out earlier and reuses it while it stays alive. Otherwise
 * servers are handed out round-robin through a static counter shared by all threads. Liveness is
 * judged by IsAlive within the PingTimeout setting, and an empty string is returned when no server
 * passes after three rounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Web.Services.Protocols;
using Generic = System.Collections.Generic;
using Valnelin.SpreadsheetWEB.Framework.ConfigHelper;
using Valnelin.SpreadsheetWEB.Framework.Shared;
using Valnelin.SpreadsheetWEB.Framework.Entities;
using Valnelin.SpreadsheetWEB.Framework.Helpers;

namespace SpreadsheetWebIO
{  
    class SpreadSheetManager
    {
        // Server Address any should support same functionality
        private static string[] SpreadSheetServers
        {
            get
            {
                string configItem = ConfigManager.Instance().GetSingleConfigItem(ConfigManager.ConfigItemSection.App, "RemotingServers").ConfigValue;
                if (String.IsNullOrEmpty(configItem))
                    Logger.Log(new pException("Remoting server is empty"));
                // An empty or missing setting is logged and still yields one empty entry, so
                // Length is never zero.
                return (configItem ?? "").Split(';');
            }
        }

        // the index of the last server called
        static int intLastServerIndex = -1; // first time, -1
        
        // a cache of the server that the user is connected to
        static Hashtable mapping = new Hashtable();
        
        // simple ping
        public bool IsAlive( string serverAddress)
        {
            // The check runs on a separate thread so it can be abandoned. The server counts as
            // alive only if that thread builds a binding and an endpoint address for serverAddress
            // without throwing, within PingTimeout seconds.
            Exception pingException = null;
            Thread pingThread = new Thread(new ThreadStart(delegate()
            {
                try
                {
                    BasicHttpBinding myBinding = new BasicHttpBinding();
                    EndpointAddress myEndpoint = new EndpointAddress(serverAddress);
                }
                catch (Exception ex)
                {
                    // must not log anything, this is a part of flow, it just checks if 1st server is available go with the 1st, else, find next...
                    pingException = ex;
                }
            }
                ));
            pingThread.Start();
            // PingTimeout is in seconds, so "5" waits 5000 ms; a non-numeric value makes
            // Int32.Parse throw.
            if (pingThread.Join(Int32.Parse(ConfigManager.Instance().GetSingleConfigItem(ConfigManager.ConfigItemSection.App, "PingTimeout").ConfigValue) * 1000))
            {
                return pingException == null;
            }
            else
            {
                // no ping back within the timeout, assume bad server
                return false;
            }
        }

        public string[] GetAllAvailableServers()
        {
            return SpreadSheetServers;
        }

        static Generic.Dictionary<string, string> servers = new Generic.Dictionary<string, string>();

        /// <summary>
        /// userName and sessionId are joined into the map key, so "u1" and "s9" give "u1s9". When
        /// both are empty or null, no mapping is read or written.
        /// </summary>
        public string GetAvailableServer(string userName, string sessionId, string intApplicationId)
        {
        
            string userSession = userName;
            if (userSession == null)
                userSession = "";
            if (sessionId != null)
                userSession += sessionId;

            if (userSession != "")
            {
                lock (servers)
                {
                    if (servers.ContainsKey(userSession))
                    {

                        string userServer = servers[userSession];
                        // IsAlive runs while the lock is held, so other lookups wait for the ping
                        // to finish.
                        if (IsAlive(userServer))
                        {
                            return userServer;
                        }
                    }
                }
            }

             string result = GetAvailableServerForFairSharing(intApplicationId);

            if (userSession == "")
                return result;

             lock (servers)
             {
                 // Replaces a dead or missing mapping with the newly chosen server, even when that
                 // is the empty string.
                 servers[userSession] = result;
             }

            return result;
        }

        /// <summary>
        /// Starts each round at the next counter position and walks once through every server,
        /// wrapping around, and returns the first alive one. The counter starts at -1, so with
        /// three servers, successive calls begin at indexes 0, 1, 2, 0. After a failed round it
        /// waits 10 seconds and tries again. After three failed rounds (about 20 seconds of
        /// sleeping) it returns an empty string.
        /// </summary>
        public string GetAvailableServerForFairSharing(string intApplicationId)
        {
            for (int retryCount = 0; retryCount <= 2; retryCount++)
            {
                // get next alive server - try all servers
                int index = Interlocked.Increment(ref intLastServerIndex) % SpreadSheetServers.Length;
                for (int i = 0; i < SpreadSheetServers.Length; i++)
                {
                    if (IsAlive(SpreadSheetServers[index]))
                    {
                        return SpreadSheetServers[index];
                    }
                    else
                    {
                        index++;
                        index = index % SpreadSheetServers.Length;
                    }
                }
                if (retryCount < 2)
                    System.Threading.Thread.Sleep(10 * 1000);
            }
            return "";
        }
    }
}
