using System;
using System.Linq;
using System.Data;
using System.DirectoryServices;
 
using ElroVo;

namespace ValdaRio
{
    public class BaseAD
    {
        private InsertStatements insert = new InsertStatements();
        private SelectStatements select = new SelectStatements();
        
        private string _strServer;
        private string _strUser;
        private string _strPass;

        public BaseAD()
        {
        }

        public void GetSettings()
        {
            DataTable data = select.GetADCon();
            // If several settings rows come back, the last row wins. If none come back, the
            // previous values stay, or null on a new instance.
            foreach (DataRow dr in data.Rows)
            {
                _strServer = dr[0].ToString();
                _strUser = dr[1].ToString();
                _strPass = dr[2].ToString();
            }
        }

        public DataTable PollGroups()
        {
            // Settings are reloaded on every poll, so a changed connection row takes effect
            // without recreating this object.
            GetSettings();
            
            //Connect to AD server 
            using DirectoryEntry entry = new DirectoryEntry("LDAP://" + _strServer, _strUser, _strPass, AuthenticationTypes.Secure);

            //Create object to search the directory and return the results to a collection
            using DirectorySearcher dSearch = new DirectorySearcher(entry);
            dSearch.Filter = "(objectClass=group)";
            dSearch.PropertiesToLoad.Add("cn");
            dSearch.PageSize = 1000;

            //Get results of the search
            SearchResult result;
            using SearchResultCollection resCol = dSearch.FindAll();
            if (resCol != null)
            {
                for (int counter = 0; counter < resCol.Count; counter++)
                {
                    result = resCol[counter];
                    if (result.Properties.Contains("cn"))
                    {
                        // The group name is passed as both staged values, so a group row pairs
                        // its own name with itself.
                        insert.StageADUsers((string)result.Properties["cn"][0], (string)result.Properties["cn"][0]);
                    }
                }
            }

            return select.TempADUsers(false);
        }

        public DataTable PollUsers()
        {
            GetSettings();
            
            //Connect to AD server 
            using DirectoryEntry entry = new DirectoryEntry("LDAP://" + _strServer, _strUser, _strPass, AuthenticationTypes.Secure);

            //Create object to search the directory and return the results to a collection
            using DirectorySearcher dSearch = new DirectorySearcher(entry);
            dSearch.Filter = "(&(objectClass=user)(objectCategory=person))";
            dSearch.PropertiesToLoad.Add("samaccountname");
            // A nonzero PageSize makes FindAll page through the results, so the directory's
            // per-query size limit does not cut the list short.
            dSearch.PageSize = 1000;

            //Get results of the search
            SearchResult result;
            using SearchResultCollection resCol = dSearch.FindAll();
            if (resCol != null)
            {
                for (int counter = 0; counter < resCol.Count; counter++)
                {
                    result = resCol[counter];
                    if (result.Properties.Contains("samaccountname"))
                    {
                        // Users are staged with an empty group, because this search does not load
                        // membership.
                        insert.StageADUsers((string)result.Properties["samaccountname"][0], "");
                    }
                }
            }

            // The false flag returns the staged list without filtering by group.
            return select.TempADUsers(false);
        }

        public DataTable GetUsersFromGroup(string group)
        {
            GetSettings();

            //Connect to AD server 
            using DirectoryEntry entry = new DirectoryEntry("LDAP://" + _strServer, _strUser, _strPass, AuthenticationTypes.Secure);

            //Create object to search the directory and return the results to a collection
            using DirectorySearcher dSearch = new DirectorySearcher(entry);
            dSearch.Filter = "(&(objectClass=user)(objectCategory=person))";
            dSearch.PropertiesToLoad.Add("samaccountname");
            dSearch.PropertiesToLoad.Add("memberOf");
            dSearch.PageSize = 1000;

            //Get results of the search
            SearchResult result;
            using SearchResultCollection resCol = dSearch.FindAll();
            if (resCol != null)
            {
                for (int counter = 0; counter < resCol.Count; counter++)
                {
                    // A failure on one entry skips that entry only, so the remaining users are
                    // still staged.
                    try
                    {
                        result = resCol[counter];
                        if (result.Properties.Contains("samaccountname"))
                        {
                            // The user is staged once with each of its groups' distinguished names.
                            // A user with no memberOf property is left out.
                            foreach (string memberOf in result.Properties["memberOf"])
                                insert.StageADUsers((string)result.Properties["samaccountname"][0], memberOf);
                        }
                    }
                    catch
                    {
                        //Do nothing; just continue
                    }
                }
            }

            // The staged rows are read back filtered to the requested group. Users must be staged
            // first, because this reads the staging table, not the search results.
            return select.TempADUsers(true,group);
        }
    }
}
