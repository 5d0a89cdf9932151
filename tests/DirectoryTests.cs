/*
 * Checks directory polling against a live LDAP server. Entries are written through the ldapadd
 * command-line tool. BaseAD is then asked for users, for groups and for one group's members. Each
 * result is reduced to its UserName column and compared with the names just added.
 */
using System.Data;
using System.Diagnostics;
using System.Linq;
using ValdaRio;
using Xunit;
using static Tests.Data;

namespace Tests
{
    public class DirectoryTests
    {
        /// <summary>
        /// Pipes the LDIF text into ldapadd on standard input and fails the test unless the tool
        /// exits with 0. Input is closed before waiting so the tool sees end of input and can
        /// finish.
        /// </summary>
        static void AddEntries(string ldif)
        {
            ProcessStartInfo add = new ProcessStartInfo("ldapadd", "-x -H ldap://127.0.0.1:3890 -D cn=admin,dc=valbeno,dc=test -w valbeno");
            add.UseShellExecute = false;
            add.RedirectStandardInput = true;
            using (Process process = Process.Start(add))
            {
                process.StandardInput.Write(ldif);
                process.StandardInput.Close();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        static string[] Names(DataTable staged)
        {
            // Group results are read through the same UserName column, so group names are expected
            // there as well.
            return staged.Rows.Cast<DataRow>().Select(r => r["UserName"].ToString()).ToArray();
        }

        [Fact]
        public void GroupsUsersAndAGroupsMembersArePolledEachAfresh()
        {
            // Points the stored directory settings at the same server and bind account that
            // AddEntries writes with.
            Insert.ADSettings("127.0.0.1:3890/dc=valbeno,dc=test", "cn=admin,dc=valbeno,dc=test", "valbeno");
            string group = Unique("Staff"), member = Unique("member"), loner = Unique("loner");
            // Entries are separated by blank lines. The member's memberOf also names a second
            // group that is never created, so only an exact match on the first group should count
            // it. The loner has no memberOf at all.
            AddEntries("dn: cn=" + group + ",dc=valbeno,dc=test\nobjectClass: group\ncn: " + group + "\n\n"
                + "dn: cn=" + member + ",dc=valbeno,dc=test\nobjectClass: user\ncn: " + member + "\nsAMAccountName: " + member
                + "\nobjectCategory: person\nmemberOf: cn=" + Unique("Other") + ",dc=valbeno,dc=test\nmemberOf: cn=" + group + ",dc=valbeno,dc=test\n\n"
                + "dn: cn=" + loner + ",dc=valbeno,dc=test\nobjectClass: user\ncn: " + loner + "\nsAMAccountName: " + loner + "\nobjectCategory: person\n");
            BaseAD ad = new BaseAD();

            string[] users = Names(ad.PollUsers());
            Assert.Contains(member, users);
            Assert.Contains(loner, users);
            string[] groups = Names(ad.PollGroups());
            Assert.Contains(group, groups);
            // Users must stay out of the group list even though both kinds of entry sit under the
            // same base.
            Assert.DoesNotContain(member, groups);
            Assert.Equal(new[] { member }, Names(ad.GetUsersFromGroup(group)));
        }
    }
}
