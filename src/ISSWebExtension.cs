/*
 * Declares the hooks an extension implements for application start and for three events: value
 * change, button click and tab change, each in three stages. Every hook takes a client id, a
 * sender, the query strings and inputs, and returns a string plus outputs as a dictionary of
 * dictionaries.
 */
using System.Collections.Generic;

namespace SpreadsheetWebIO {
    public interface ISSWebExtension {
        string Application_Init(string vjsClientId_, string sender_, Dictionary<string, string> queryStrings_, ref Dictionary<string, string> inputs_, out Dictionary<string, Dictionary<string, string>> outputs_);

        string Before_Value_Changed(string vjsClientId_, string sender_, Dictionary<string, string> queryStrings_, ref Dictionary<string, string> inputs_, out Dictionary<string, Dictionary<string, string>> outputs_);

        /// <summary>
        /// Main-stage hooks also carry executeSSWeb, an out flag that C# requires the
        /// implementation to assign, like outputs_, before returning.
        /// </summary>
        string Value_Changed(string vjsClientId_, string sender_, Dictionary<string, string> queryStrings_, ref Dictionary<string, string> inputs_, out Dictionary<string, Dictionary<string, string>> outputs_, out bool executeSSWeb);

        /// <summary>
        /// After-stage hooks take inputs_ by value rather than by ref, so they can edit entries of
        /// the passed dictionary but cannot replace it for the caller.
        /// </summary>
        string After_Value_Changed(string vjsClientId_, string sender_, Dictionary<string, string> queryStrings_, Dictionary<string, string> inputs_, out Dictionary<string, Dictionary<string, string>> outputs_);

        string Before_Button_Click(string vjsClientId_, string sender_, Dictionary<string, string> queryStrings_, ref Dictionary<string, string> inputs_, out Dictionary<string, Dictionary<string, string>> outputs_);

        string Button_Click(string vjsClientId_, string sender_, Dictionary<string, string> queryStrings_, ref Dictionary<string, string> inputs_, out Dictionary<string, Dictionary<string, string>> outputs_, out bool executeSSWeb);

        string After_Button_Click(string vjsClientId_, string sender_, Dictionary<string, string> queryStrings_, Dictionary<string, string> inputs_, out Dictionary<string, Dictionary<string, string>> outputs_);

        string Before_Tab_Changed(string vjsClientId_, string sender_, Dictionary<string, string> queryStrings_, ref Dictionary<string, string> inputs_, out Dictionary<string, Dictionary<string, string>> outputs_);

        string Tab_Changed(string vjsClientId_, string sender_, Dictionary<string, string> queryStrings_, ref Dictionary<string, string> inputs_, out Dictionary<string, Dictionary<string, string>> outputs_, out bool executeSSWeb);

        string After_Tab_Changed(string vjsClientId_, string sender_, Dictionary<string, string> queryStrings_, Dictionary<string, string> inputs_, out Dictionary<string, Dictionary<string, string>> outputs_);
    }
}
