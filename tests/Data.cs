/*
 * Test helpers that create credit schemes, users and printers through shared ElroVo statement
 * objects. After each insert, a helper finds the new row in the matching select by its generated
 * unique name and takes its ID from there. Because every row gets a name of its own, tests sharing
 * one database do not pick up each other's rows.
 */
using System;
using System.Data;
using System.Linq;
using ElroVo;

namespace Tests
{
    /// <summary>Sets up rows through ElroVo, each under a name of its own, since the tests share one database.</summary>
    static class Data
    {
        public static readonly SelectStatements Select = new SelectStatements();
        public static readonly InsertStatements Insert = new InsertStatements();
        public static readonly UpdateStatements Update = new UpdateStatements();

        public static string Unique(string prefix)
        {
            // Appends the first 8 of the 32 hex digits of a new GUID, so two names clash only by
            // chance.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public static DataRow Find(DataTable table, string column, object value)
        {
            // Compares as strings, so an int ID matches a string "5". SingleOrDefault gives null
            // when no row matches and throws when more than one does, which the unique names
            // avoid.
            return table.Rows.Cast<DataRow>().SingleOrDefault(row => row[column].ToString() == value.ToString());
        }

        public static int NewScheme(bool increase, int credits, bool jobsPages, int schedule = 1, DateTime? next = null)
        {
            string name = Unique("scheme");
            // When no next date is given, today is used.
            Insert.AddCreditScheme(name, increase, true, credits, jobsPages, schedule, next ?? DateTime.Today);
            return (int)Find(Select.ReturnCreditNames(), "Name", name)["ID"];
        }

        public static int NewUser(string name, int scheme, bool overrideGroup = false)
        {
            // Each user gets a new group of its own, tied to the same scheme. The value
            // AddUserGroup returns is what AddUser receives as the group.
            int group = Insert.AddUserGroup(Unique("group"), overrideGroup, scheme, true);
            Insert.AddUser(name, group, scheme);
            // The user name is not made unique here, so callers must pass one that is; a repeated
            // name makes Find throw.
            return (int)Find(Select.SelectUsers(), "UserName", name)["ID"];
        }

        public static int Credits(int user)
        {
            // Reads the Credits column of the first row that SelectUsers returns for this ID.
            return (int)Select.SelectUsers(user).Rows[0]["Credits"];
        }

        public static string NewPrinter(decimal cost)
        {
            string group = Unique("printers"), printer = Unique("printer");
            Insert.AddPrinterGroup(group);
            // The printer group's ID is looked up by its unique name before the printer is added.
            // The method returns the printer's name, not an ID.
            Insert.AddPrinter((int)Find(Select.ReturnPrinterGroups(), "GroupName", group)["ID"], printer, cost);
            return printer;
        }
    }
}
