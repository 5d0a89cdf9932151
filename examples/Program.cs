/*
 * Runs one command given on the command line. A setting is written through WriteReg and then read
 * back through ReadReg. Services are started or stopped through ServiceRunner. Users from BaseAD
 * are imported through InsertStatements, and every user row is then printed. Any other argument
 * shape prints the usage and exits with 2; every branch that runs exits with 0.
 */
using System;
using System.Data;
using ElroVo;
using SyviTra;
using ValdaRio;
using ValviNo;

namespace Examples
{
    /// <summary>
    /// The libraries at work: setting NAME VALUE | services start|stop | import-ad-users [GROUP]
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            string verb = args.Length > 0 ? args[0] : "";
            // Each branch also checks the argument count, so a wrong count falls through to the
            // usage message instead of failing on an index.
            if (verb == "setting" && args.Length == 3)
            {
                WriteReg write = new WriteReg();
                write.KeyNameToWrite = args[1];
                write.ValueToWrite = args[2];
                write.WriteToReg();
                ReadReg read = new ReadReg();
                // ReadReg is pointed at the same key name that was just written, so the printed
                // value is what the read finds after the write.
                read.Value = args[1];
                Console.WriteLine(args[1] + " = " + read.ReadRegValue());
            }
            else if (verb == "services" && args.Length == 2 && (args[1] == "start" || args[1] == "stop"))
            {
                if (args[1] == "start")
                    ServiceRunner.StartServices();
                else
                    ServiceRunner.StopServices();
            }
            else if (verb == "import-ad-users" && args.Length <= 2)
            {
                BaseAD ad = new BaseAD();
                // With a group argument only that group's users are staged; with none, PollUsers
                // supplies the rows. The first column of each staged row is what ImportADUser
                // receives.
                DataTable staged = args.Length == 2 ? ad.GetUsersFromGroup(args[1]) : ad.PollUsers();
                InsertStatements insert = new InsertStatements();
                foreach (DataRow row in staged.Rows)
                    insert.ImportADUser(row[0].ToString());
                // Prints every user row, tab-separated, whether or not it came from this import.
                foreach (DataRow row in new SelectStatements().SelectUsers().Rows)
                    Console.WriteLine(string.Join("\t", row.ItemArray));
            }
            else
            {
                Console.Error.WriteLine("usage: Examples setting NAME VALUE | services start|stop | import-ad-users [GROUP]");
                // Exit code 2 marks bad usage; a run of any branch returns 0 below.
                return 2;
            }
            return 0;
        }
    }
}
