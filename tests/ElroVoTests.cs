/*
 * Exercises the data layer against a real database. It covers user groups, users, credit schemes,
 * printers, staged directory users, the notice, duplicate settings, job submission, reports,
 * backup and archive. Each test builds its own rows with Unique names and the builders from Data.
 * Lookups go through Find over whole tables, so rows left by other tests or runs don't matter.
 * Several tests change shared settings, such as duplicate handling or the connection string, and
 * set them back afterwards.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using ElroVo;
using SelleRio;
using ValviNo;
using Xunit;
using static Tests.Data;

namespace Tests
{
    public class ElroVoTests
    {
        [Fact]
        public void UserGroupsAreAddedUpdatedAndDeleted()
        {
            string name = Unique("group");
            int id = Insert.AddUserGroup(name, false, 0, true);
            Update.UpdateUserGroup(id, name + "x", true, 3);
            DataRow row = Select.ReturnSpecificGroup(id).Rows[0];
            // Boolean flags come back as the integers 1 and 0, so the true passed to
            // UpdateUserGroup is expected as 1.
            Assert.Equal(new object[] { id, name + "x", 1, 3 }, row.ItemArray);
            Assert.NotNull(Find(Select.ReturnUserGroups(), "ID", id));
            new DeleteStatements().DeleteUserGroup(id);
            Assert.Null(Find(Select.ReturnUserGroups(), "ID", id));
        }

        [Fact]
        public void UsersTakeTheirSchemesCreditsAndDefaultsAreStored()
        {
            int scheme = NewScheme(false, 25, true);
            string name = Unique("user");
            int group = Insert.AddUserGroup(Unique("group"), false, scheme, true);
            // AddUser returns the credits the user starts with, which here is the scheme's 25.
            Assert.Equal(25, Insert.AddUser(name, group, scheme));
            int id = (int)Find(Select.SelectUsers(), "UserName", name)["ID"];
            Assert.Equal(25, Update.UpdateUser(group, name + "x", scheme, id));
            Assert.Equal(name + "x", Select.SelectUsers(id).Rows[0]["UserName"]);
            Update.UpdateUserStatus(id);
            // One status call on a freshly added user is expected to leave Enabled at 0.
            Assert.Equal(0, Select.SelectUsers(id).Rows[0]["Enabled"]);
            Update.UpdateUserDefaults(group, scheme);
            Assert.Equal(new object[] { group, scheme }, Select.UserDefaultReturn().Rows[0].ItemArray);
        }

        [Fact]
        public void ManualCreditsAreAddedAndKeptInTheHistory()
        {
            int user = NewUser(Unique("user"), NewScheme(false, 2, true));
            Update.AllocateCredits(user, 7, "bonus");
            Update.AllocateCredits(user, 1, "later");
            // The scheme gives 2 at creation, so 2 + 7 + 1 = 10.
            Assert.Equal(10, Credits(user));
            DataTable history = Select.UserCreditAllocationHistory(user);
            // Only the two manual allocations are expected, in the order they were made; the
            // starting credits add no history row.
            Assert.Equal(new[] { "7 bonus", "1 later" }, history.Rows.Cast<DataRow>().Select(r => r["Credits"] + " " + r["Comments"]));
        }

        [Fact]
        public void CreditSchemesAreEditedListedMadeDefaultSkippedAndDeleted()
        {
            int id = NewScheme(true, 5, false, 2, new DateTime(2026, 1, 5));
            string name = Select.ReturnScheme(id).Rows[0]["Name"].ToString();
            Update.EditCreditScheme(id, name, false, false, 6, true);
            // This overload of EditCreditScheme takes no period or date, and those last two
            // columns are expected to read as DBNull.
            Assert.Equal(new object[] { id, name, 0, 0, 6, 1, DBNull.Value, DBNull.Value }, Select.ReturnScheme(id).Rows[0].ItemArray);
            Update.EditCreditScheme(id, name, true, true, 6, true, 2, new DateTime(2026, 1, 5));
            Assert.NotNull(Find(Select.ReturnSchemes(), "ID", id));
            // Group 0 with the scheme id makes the scheme the default that ReturnDefaultScheme
            // reports.
            Update.UpdateUserDefaults(0, id);
            Assert.Equal(id, Select.ReturnDefaultScheme());
            InsertStatements.SchemeSkipNext(id);
            // Skipping with period 2 is expected to move NextUpdate on by seven days from the
            // stored date.
            Assert.Equal(new DateTime(2026, 1, 12), Select.ReturnScheme(id).Rows[0]["NextUpdate"]);
            DeleteStatements.DeleteScheme(id);
            Assert.Empty(Select.ReturnScheme(id).Rows);
        }

        [Fact]
        public void AutoAllocationResetsOrIncreasesCreditsAndMovesNextUpdateOn()
        {
            int reset = NewScheme(false, 10, true, 3, new DateTime(2026, 1, 31));
            int increase = NewScheme(true, 10, true, 1, new DateTime(2026, 1, 31));
            int resetUser = NewUser(Unique("user"), reset), increaseUser = NewUser(Unique("user"), increase);
            Update.AllocateCredits(resetUser, 5, "extra");
            InsertStatements.SchemeAllocate(reset);
            InsertStatements.SchemeAllocate(increase);
            // Reset scheme: the user holds 10 + 5 = 15, and allocation sets that back to 10.
            // Increase scheme: 10 at creation plus 10 gives 20.
            Assert.Equal(10, Credits(resetUser));
            Assert.Equal(20, Credits(increaseUser));
            // Period 3 steps a month and a start on the 31st lands on the 28th, so the step is
            // clamped to the shorter month. Period 1 steps a single day.
            Assert.Equal(new DateTime(2026, 2, 28), Select.ReturnScheme(reset).Rows[0]["NextUpdate"]);
            Assert.Equal(new DateTime(2026, 2, 1), Select.ReturnScheme(increase).Rows[0]["NextUpdate"]);
            // The automatic allocation is expected as the first history row, with the scheme's
            // amount.
            Assert.Equal(10, Select.UserCreditAllocationHistory(increaseUser).Rows[0]["Credits"]);
        }

        [Fact]
        public void PrintersAndPrinterGroupsAreKept()
        {
            string group = Unique("printers"), printer = Unique("printer");
            Insert.AddPrinterGroup(group);
            int groupId = (int)Find(Select.ReturnPrinterGroups(), "GroupName", group)["ID"];
            Update.UpdatePrinterGroup(group + "x", groupId);
            Insert.AddPrinter(groupId, printer, 0.10m);
            int id = (int)Find(Select.ReturnDBPrinters(), "Name", printer)["ID"];
            Update.UpdatePrinter(printer, groupId, id, 0.20m);
            // The view joins each printer to its group, so the renamed group name shows here next
            // to the updated cost.
            DataRow view = Find(Select.ReturnPrintersView(), "Name", printer);
            Assert.Equal(group + "x", view["GroupName"]);
            Assert.Equal(0.20m, view["CostPerSheet"]);
            Assert.NotNull(Find(Select.ReturnDBPrintersEnable(), "ID", id));
            Update.UpdatePrinterStatus(id);
            // ReturnDBPrintersEnable is expected to drop the printer after one status call.
            Assert.Null(Find(Select.ReturnDBPrintersEnable(), "ID", id));
            new DeleteStatements().DeletePrinterGroup(groupId);
            Assert.Empty(Select.ReturnPrinterGroups(groupId).Rows);
        }

        [Fact]
        public void StagedADUsersAreListedAndImportedOnce()
        {
            Insert.ADSettings("127.0.0.1:3890/dc=valbeno,dc=test", "cn=admin,dc=valbeno,dc=test", "valbeno");
            Assert.Equal(new object[] { "127.0.0.1:3890/dc=valbeno,dc=test", "cn=admin,dc=valbeno,dc=test", "valbeno" }, Select.GetADCon().Rows[0].ItemArray);
            string name = Unique("ad");
            Insert.StageADUsers(name, "");
            Assert.NotNull(Find(Select.TempADUsers(false), "UserName", name));
            Insert.ImportADUser(name);
            // A second import of the same name is expected to pass without an exception.
            Insert.ImportADUser(name);
            Assert.NotNull(Find(Select.SelectUsers(), "UserName", name));
        }

        [Fact]
        public void TheStagedListKeepsTheGroupsMembersLessKnownUsersAndStartsAfresh()
        {
            string group = Unique("Staff"), known = Unique("known");
            NewUser(known, 0);
            // The test stages four users. One has the group as the first CN of a full DN and one
            // has the plain group name. One names the group only after another CN, and the last
            // already exists as a user.
            string[] names = { Unique("dn"), Unique("plain"), Unique("other"), known };
            string[] groups = { "CN=" + group + ",OU=People,DC=valbeno", group, "CN=Other," + group, group };
            for (int i = 0; i < names.Length; i++)
                Insert.StageADUsers(names[i], groups[i]);
            // Only the full-DN entry and the plain-name entry are expected in the filtered list.
            // The entry with a different first CN is left out, and so is the already known user.
            Assert.Equal(names.Take(2).OrderBy(n => n), Select.TempADUsers(true, group).Rows.Cast<DataRow>().Select(r => r["UserName"].ToString()).OrderBy(n => n));
            // Reading the filtered list is expected to leave the staging table empty.
            Assert.Empty(Select.TempADUsers(false).Rows);
            for (int i = 0; i < names.Length; i++)
                Insert.StageADUsers(names[i], groups[i]);
            // After staging all four again, the unfiltered list holds three: every name except the
            // known user.
            Assert.Equal(3, Select.TempADUsers(false).Rows.Count);
        }

        [Fact]
        public void TheUserNoticeIsStoredAndRead()
        {
            string notice = Unique("Out of credits ");
            UpdateStatements.UpdateUserNotification(notice);
            Assert.Equal(notice, UpdateStatements.GetUserNotification());
        }

        [Fact]
        public void DuplicateSettingsAreStored()
        {
            UpdateStatements.UpdateDuplicateSettings(true, false, true, 30);
            // The row lists the flags in a different order from the parameters, so true, false,
            // true comes back as 1, 1, 0.
            Assert.Equal(new object[] { 1, 1, 0, 30 }, SelectStatements.ReturnDuplicateSettings().Rows[0].ItemArray);
            // Clears the settings so later tests start without duplicate checks.
            UpdateStatements.UpdateDuplicateSettings(false, false, false, 0);
        }

        [Fact]
        public void PrintJobSubmitAllowsChargesRefusesAndDeletesDuplicates()
        {
            UpdateStatements.UpdateDuplicateSettings(false, false, false, 0);
            string printer = NewPrinter(0.10m), pages = Unique("pages"), jobs = Unique("jobs"), boss = Unique("boss"), off = Unique("off");
            int pagesUser = NewUser(pages, NewScheme(false, 3, true));
            int jobsUser = NewUser(jobs, NewScheme(false, 1, false));
            NewUser(boss, NewScheme(false, 0, true), true);
            Update.UpdateUserStatus(NewUser(off, NewScheme(false, 9, true)));

            // 0 means charged and printed: 3 credits less 2 pages leaves 1.
            Assert.Equal(0, BLL.SubmitJob(printer, pages, "PC1", "a.doc", 2, 100));
            Assert.Equal(1, Credits(pagesUser));
            // -1 is a refusal because 2 pages exceed the 1 credit left.
            Assert.Equal(-1, BLL.SubmitJob(printer, pages, "PC1", "b.doc", 2, 100));
            // With this user's scheme a five-page job costs one credit, taking 1 to 0.
            Assert.Equal(0, BLL.SubmitJob(printer, jobs, "PC1", "c.doc", 5, 100));
            Assert.Equal(0, Credits(jobsUser));
            // 1 means printed without a charge, as for the user created with the extra true flag
            // and for a printer not in the database.
            Assert.Equal(1, BLL.SubmitJob(printer, boss, "PC1", "d.doc", 50, 100));
            Assert.Equal(1, BLL.SubmitJob(Unique("nowhere"), pages, "PC1", "e.doc", 9, 100));
            // -2 refuses a disabled user and a name with no user row.
            Assert.Equal(-2, BLL.SubmitJob(printer, off, "PC1", "f.doc", 1, 100));
            Assert.Equal(-2, BLL.SubmitJob(printer, Unique("stranger"), "PC1", "g.doc", 1, 100));
            UpdateStatements.UpdateDuplicateSettings(true, true, false, 60);
            // With duplicate checks on and a 60 window, resubmitting the same document is refused;
            // once the checks are cleared the same job passes again.
            Assert.Equal(-2, BLL.SubmitJob(printer, boss, "PC1", "d.doc", 50, 100));
            UpdateStatements.UpdateDuplicateSettings(false, false, false, 0);
            Assert.Equal(1, BLL.SubmitJob(printer, boss, "PC1", "d.doc", 50, 100));
            // Only a.doc is charged to this user: 2 sheets at 0.10 cost 0.20.
            Assert.Equal(0.20m, Reports.UserDetailedReport(pagesUser, DateTime.Today, DateTime.Today.AddDays(1)).Rows[0]["Cost"]);
        }

        [Fact]
        public void ReportsListRecordedJobsByUserMachineAndPrinter()
        {
            string printer = NewPrinter(0.05m), name = Unique("user"), machine = Unique("PC");
            int user = NewUser(name, NewScheme(false, 100, true));
            BLL.SubmitJob(printer, name, machine, "one.doc", 3, 10);
            BLL.SubmitJob(printer, name, machine, "two.doc", 4, 10);
            DateTime from = DateTime.Today, to = DateTime.Today.AddDays(1);
            Assert.Equal(new[] { "one.doc", "two.doc" }, Reports.UserDetailedReport(user, from, to).Rows.Cast<DataRow>().Select(r => r["Document"]));
            // A range ending before today returns no rows.
            Assert.Empty(Reports.UserDetailedReport(user, from.AddDays(-9), from.AddDays(-1)).Rows);
            Assert.Equal(2, Reports.MachineDetailedReport(machine, from, to).Rows.Count);
            Assert.NotNull(Find(Reports.MachineList(), "Machine", machine));
            DataRow summary = Find(Select.PopSummary(), "Printer", printer);
            // The summary row holds the printer, the job count as a long (2), and 3 + 4 = 7 pages
            // as a decimal.
            Assert.Equal(new object[] { printer, 2L, 7m }, summary.ItemArray);
        }

        [Fact]
        public void BackupWritesEachTableOnceAndArchiveMovesOldJobs()
        {
            string folder = Path.Combine(Path.GetTempPath(), Unique("backup"));
            Directory.CreateDirectory(folder);
            // The first backup writes one text file per table; a second run into the same folder
            // reports that the file already exists.
            Assert.Equal("Backup completed successfully", InsertStatements.BackupDatabase(folder));
            Assert.True(File.Exists(Path.Combine(folder, "Users.txt")));
            Assert.Contains("already exists", InsertStatements.BackupDatabase(folder));

            // A call that fails gives its connection back: with a pool of one, the calls after it still connect.
            ReadReg read = new ReadReg();
            read.Value = "ConnectionString";
            string setting = read.ReadRegValue();
            WriteReg write = new WriteReg();
            write.KeyNameToWrite = "ConnectionString";
            write.ValueToWrite = setting + ";Max Pool Size=1;Connect Timeout=2";
            write.WriteToReg();
            try
            {
                Assert.Contains("already exists", InsertStatements.BackupDatabase(folder));
                // An id of -1 is expected to make UpdateUser throw, and the select after it must
                // still get a connection.
                Assert.ThrowsAny<Exception>(() => Update.UpdateUser(0, "nobody", 0, -1));
                Assert.NotEmpty(Select.SelectUsers().Rows);
            }
            finally
            {
                // Restores the original connection string even if an assertion above fails.
                write.ValueToWrite = setting;
                write.WriteToReg();
            }

            string printer = NewPrinter(0.05m), name = Unique("user");
            int user = NewUser(name, NewScheme(false, 100, true));
            BLL.SubmitJob(printer, name, "PC1", "old.doc", 1, 10);
            // A cutoff one minute ahead takes in the job just submitted, so it leaves the report's
            // range empty.
            DeleteStatements.ArchiveDatabase(DateTime.Now.AddMinutes(1));
            Assert.Empty(Reports.UserDetailedReport(user, DateTime.Today, DateTime.Today.AddDays(1)).Rows);
        }
    }
}
