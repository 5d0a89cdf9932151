/*
 * Every database call in this code runs a named stored procedure through BaseDAL. A BaseDAL
 * instance reads its connection string once in its constructor. Callers then set CommandText, add
 * parameters and call one Execute method, which copies the name onto the shared command. Reports,
 * SelectStatements, InsertStatements, UpdateStatements and DeleteStatements create a fresh BaseDAL
 * in each method, so no command, parameter or connection state carries over between calls. Several
 * procedures serve more than one class, and callers pick the action by the @Method value they
 * pass.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace ElroVo
{
	/// <summary>
	/// Wraps one SqlConnection and one SqlCommand per instance. The expected order is: set
	/// CommandText, call AddParameter as needed, then call ExecuteDataTable, ExecuteScalar or
	/// ExecuteNoResults. Parameters stay on the command after an Execute call, so reusing an
	/// instance for a different procedure requires RemoveParams first.
	/// </summary>
	public class BaseDAL
	{
		//---------------------------
		//Strings
		private string strCommand;

		//----------------------------------------------------------
		//Properties

		//the stored procedure
		public string CommandText
		{
			get
			{
				return strCommand;
			}
			set 
			{
				strCommand = value;
			}
		}

		//-----------------------------------------------------------
		//Clases

		private SqlConnection con = new SqlConnection();
		private SqlCommand cmd = new SqlCommand();
		/// <summary>
		/// Supplies the connection string to the constructor. Its Value is set there before
		/// ReadRegValue is called.
		/// </summary>
		private ValviNo.ReadReg registry = new ValviNo.ReadReg();
	
		//----------------------------------------------------------
		//Constructor

		public BaseDAL()
		{
			// Value is assigned before ReadRegValue runs. The string that call returns becomes the
			// connection string for every command this instance executes.
			registry.Value = "ConnectionString";
			con.ConnectionString = registry.ReadRegValue();
			cmd.Connection = con;
			// With StoredProcedure, CommandText is treated as a procedure name, not as SQL text.
			// Parameters added through AddParameter are bound to that procedure by name.
			cmd.CommandType = CommandType.StoredProcedure;

		}

		//------------------------------------------------------
		//Methods

		public DataTable  ExecuteDataTable()
		{
			// No explicit Open or Close is needed here. SqlDataAdapter.Fill opens a closed
			// connection itself and closes it again when it finishes.
			SqlDataAdapter da = new SqlDataAdapter();
			cmd.CommandText = strCommand;
			da.SelectCommand = cmd;
			DataTable dt = new DataTable();
			// Fill loads the first result set into dt. If the procedure returns no rows, the
			// caller still gets a DataTable, just with zero rows.
			da.Fill(dt);
			return dt;
			
		}

		//used to return 1 result
		public object ExecuteScalar()
		{
			cmd.CommandText = strCommand;
			Open();
			try
			{
				// ExecuteScalar yields the first column of the first row. It is turned into a
				// string, so callers receive a string boxed as object. For example, a scalar of 42
				// becomes "42", which the callers' int.Parse turns back into 42. The finally block
				// closes the connection after the value is produced or an exception escapes.
				return cmd.ExecuteScalar().ToString();
			}
			finally
			{
				con.Close();
			}
		}

		//no returned results
		public void ExecuteNoResults()
		{
			cmd.CommandText = strCommand;
			Open();
			// ExecuteNonQuery must run between Open and Close because the connection is opened
			// explicitly here, unlike in ExecuteDataTable. Close runs even when it throws.
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				Close();
			}
		}

		//pvt methods
		private void Open()
		{
			// SqlConnection.Open throws if the connection is already open. Each Execute method
			// therefore opens once and closes in its own finally block, and calls on one instance
			// must not overlap.
			con.Open();
		}

		private void Close()
		{
			// Only closes when the connection is not already closed, so calling Close more than
			// once has no further effect.
			if(con.State != ConnectionState.Closed)
				con.Close();
		}

		//param stuff - adds params to the stored procedure
		public void AddParameter(string paramname,object paramvalue)
		{
			// The parameter's SQL type is inferred from the runtime type of paramvalue. The name
			// must match the procedure's parameter name. Parameters accumulate on cmd in the order
			// they are added until RemoveParams clears them.
			SqlParameter sqlpParam = new SqlParameter(paramname,paramvalue);
			cmd.Parameters.Add(sqlpParam);
		}

		public void RemoveParams()
		{
			// Clears every parameter from the shared command, so the next procedure run on this
			// instance starts with an empty parameter list.
			cmd.Parameters.Clear();
		}
	}

	/// <summary>
	/// Static report queries. Each one builds its own BaseDAL and returns the rows as a DataTable.
	/// </summary>
	public class Reports
	{

		//user detailed report
		public static DataTable UserDetailedReport(int _iUserID, DateTime from, DateTime to)
		{
			BaseDAL baseDAL = new BaseDAL();
			// The date range is passed as two separate parameters. The procedure receives from and
			// to exactly as given, with no check that from precedes to.
			baseDAL.CommandText = "usp_UserReport";
			baseDAL.AddParameter("@UserID",_iUserID);
			baseDAL.AddParameter("@DateFrom",from);
			baseDAL.AddParameter("@DateTo",to);
			return baseDAL.ExecuteDataTable();
		}

		public static DataTable MachineDetailedReport(string machine, DateTime from, DateTime to)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_UserReport";
			baseDAL.AddParameter("@Machine",machine);
			baseDAL.AddParameter("@DateFrom",from);
			baseDAL.AddParameter("@DateTo",to);
			return baseDAL.ExecuteDataTable();
		}

		public static DataTable MachineList()
		{
			// Takes no parameters and returns whatever list of machine names the procedure
			// produces.
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ReturnMachineNames";
			return baseDAL.ExecuteDataTable();
		}


	}

	//-------------------------------------------------------------------
	//Select Statements

	public class SelectStatements
	{
		public SelectStatements()
		{
			
		}	
			
			
		//-----------------------------
		//User Group return statements

		//return all
		public DataTable  ReturnUserGroups()
		{
			// Every read method follows the same pattern: a new BaseDAL, a procedure name,
			// optional parameters, then ExecuteDataTable.
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ReturnUserGroups";
			return baseDAL.ExecuteDataTable();
		}

		//return specific
		public DataTable ReturnSpecificGroup(int _iGroup)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ReturnSpecificUserGroup";
			baseDAL.AddParameter("@ID" , _iGroup);
			return baseDAL.ExecuteDataTable();
		}


		//-----------------------------
		//Users

		//get all users
		public DataTable SelectUsers()
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ReturnUsers";
			return baseDAL.ExecuteDataTable();
		}

		//get specific user
		public DataTable SelectUsers(int userid)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ReturnSpecificUser";
			baseDAL.AddParameter("@ID", userid);
			return baseDAL.ExecuteDataTable();
		}


		//get ad candidates for import
		public DataTable TempADUsers(bool groupImport)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_UserDisplayADImports";
			// Both TempADUsers overloads call the same procedure. This one omits @Group, while the
			// other overload also sends the group name.
			baseDAL.AddParameter("@GroupImport",groupImport);
			return baseDAL.ExecuteDataTable();
		}
		
		//get ad candidates for import into a specific group
		public DataTable TempADUsers(bool groupImport, string group)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_UserDisplayADImports";
			baseDAL.AddParameter("@GroupImport",groupImport);
			baseDAL.AddParameter("@Group",group);
			return baseDAL.ExecuteDataTable();
		}

		//-----------------------------
		//User settings

		//get user defaults
		public DataTable UserDefaultReturn()
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_UserDefaults";
			// Null values are passed for group and scheme with @Method 1 to read the defaults.
			// UpdateUserDefaults calls the same procedure with real values and @Method 2 to write
			// them.
			baseDAL.AddParameter("@GroupID",null);
			baseDAL.AddParameter("@SchemeID",null);
			baseDAL.AddParameter("@Method",1);
			return baseDAL.ExecuteDataTable();

		}

		//-----------------------------
		//Credits

		//get credit history for a user
		public DataTable UserCreditAllocationHistory(int user)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_UserCreditHistory";
			baseDAL.AddParameter("@UserID",user);
			return baseDAL.ExecuteDataTable();
		}

		//return credit scheeme names only for listing
		public DataTable ReturnCreditNames()
		{
			//execute
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ReturnCreditNames";
			return baseDAL.ExecuteDataTable();
		}

		//-----------------------------
		//printer groups

		public DataTable ReturnPrinterGroups()
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ReturnPrinterGroups";
			return baseDAL.ExecuteDataTable();
		}

		public DataTable ReturnPrinterGroups(int groupid)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ReturnSpecificPrinterGroup";
			baseDAL.AddParameter("@ID",groupid);
			return baseDAL.ExecuteDataTable();
		}

		//-----------------------------
		//AD Connection

		public DataTable GetADCon()
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_GetADCon";
			return baseDAL.ExecuteDataTable();
		}


		//-----------------------------
		//database printers

		public DataTable ReturnDBPrinters()
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ReturnDBPrinters";
			return baseDAL.ExecuteDataTable();
		}

		public DataTable ReturnDBPrintersEnable()
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ReturnDBPrintersEnable";
			return baseDAL.ExecuteDataTable();
		}


		public DataTable ReturnPrintersView()
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ReturnPrintersView";
			return baseDAL.ExecuteDataTable();
		}


		//-----------------------------
		//stats for the status piecharts

		public DataTable PopSummary()
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_PopSummary";
			return baseDAL.ExecuteDataTable();
		}

		
		//-----------------------------
		//schemes

		public DataTable ReturnScheme(int _id)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ReturnScheme";
			baseDAL.AddParameter("@ID",_id);
			return baseDAL.ExecuteDataTable();
		}
		
		public DataTable ReturnSchemes()
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ReturnSchemes";
			return baseDAL.ExecuteDataTable();
		}

		//gets the id of the default scheme
		public int ReturnDefaultScheme()
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_GetDefaultScheme";
			// int.Parse turns the scalar's text back into a number, for example "3" becomes 3. Any
			// result that is not integer text raises FormatException to the caller.
			return int.Parse(baseDAL.ExecuteScalar().ToString());
		}
		
		//-----------------------------
		//duplicates

		public static DataTable ReturnDuplicateSettings()
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ReturnDuplicateSettings";
			return baseDAL.ExecuteDataTable();
		}


	}

	//-------------------------------------------------------------------
	//insert statements

	public class InsertStatements
	{
		//----------------------
		//user groups

		public void AddUserGroup(string _strGroup, bool _bOverride, int _iSchemeID)
		{
			// Each insert method runs one procedure through ExecuteNoResults, or ExecuteScalar
			// where an id is returned. Throughout this code, @Method 1 accompanies inserts, 2
			// updates and 3 deletes on the shared procedures.
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_UserGroup";
			baseDAL.AddParameter("@GroupName", _strGroup);
			baseDAL.AddParameter("@Override", _bOverride);
			baseDAL.AddParameter("@SchemeID", _iSchemeID);
			baseDAL.AddParameter("@Method", 1);
			baseDAL.ExecuteNoResults();

		}

		//with return of the new group id
		public int AddUserGroup(string _strGroup, bool _bOverride, int _iSchemeID, bool isAD)
		{
			BaseDAL baseDAL = new BaseDAL();
			//call this one first and int to an integer and return to the calling script so that the group id can be used
			baseDAL.CommandText = "usp_UserGroup";
			baseDAL.AddParameter("@GroupName", _strGroup);
			baseDAL.AddParameter("@Override", _bOverride);
			baseDAL.AddParameter("@SchemeID", _iSchemeID);
			baseDAL.AddParameter("@Method", 1);
			baseDAL.ExecuteNoResults();
			// The four parameters from usp_UserGroup are still attached to the command. Clearing
			// them keeps them from being sent to usp_MaxUserGroup along with @Group.
			baseDAL.RemoveParams();

			//sql to get the max id passing in the name as a reference
			baseDAL.CommandText  = "usp_MaxUserGroup";
			// The new group's id is looked up by its name. The second call must run after
			// ExecuteNoResults has finished the insert, on the same BaseDAL instance.
			baseDAL.AddParameter("@Group",_strGroup);
			return int.Parse(baseDAL.ExecuteScalar().ToString());
		}

		//AD import stuff
		//stage ad users ready for import
		public void StageADUsers(string username , string group)
		{
			BaseDAL baseDAL = new BaseDAL();
			// Staging and ImportADUser are separate calls, each with its own BaseDAL and
			// connection. Nothing here groups them into one transaction.
			baseDAL.CommandText = "usp_StageADUsers";
			baseDAL.AddParameter("@UserName",username);
			baseDAL.AddParameter("@Group",group);
			baseDAL.ExecuteNoResults();
		}

		//do the ad import
		public void ImportADUser(string username)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_UserImportFromAD";
			baseDAL.AddParameter("@UserName",username);
			baseDAL.ExecuteNoResults();
		}

		//save ad settings
		public void ADSettings(string server , string username , string password)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_ADChangeSettings";
			baseDAL.AddParameter("@Server",server);
			baseDAL.AddParameter("@Username",username);
			baseDAL.AddParameter("@Password",password);
			baseDAL.ExecuteNoResults();
		}


		//----------------------
		//user

		public int AddUser(string username, int group , int scheme)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_Users";
			baseDAL.AddParameter("@GroupID", group);
			baseDAL.AddParameter("@UserName",username);
			baseDAL.AddParameter("@SchemeID",scheme);
			// No id exists yet on insert, so @ID is null. The scalar the procedure returns is
			// parsed as an int and handed to the caller.
			baseDAL.AddParameter("@ID", null);
			baseDAL.AddParameter("@Method",1);
			return int.Parse(baseDAL.ExecuteScalar().ToString());
		}


		//----------------------
		//printers

		public void AddPrinterGroup(string name)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_PrinterGroups";
			baseDAL.AddParameter("@GroupName",name);
			// @ID is null on insert here as well. UpdatePrinterGroup and DeletePrinterGroup send a
			// real id with @Method 2 and 3 instead.
			baseDAL.AddParameter("@ID" , null);
			baseDAL.AddParameter("@Method" , 1);
			baseDAL.ExecuteNoResults();
		}

		public void AddPrinter(int groupid, string printer, decimal cost)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_Printers";
			baseDAL.AddParameter("@Name",printer);
			baseDAL.AddParameter("@GroupID",groupid);
			baseDAL.AddParameter("@ID",null);
			baseDAL.AddParameter("@Method",1);
			baseDAL.AddParameter("@CostPerSheet",cost);
			baseDAL.ExecuteNoResults();
		}

		
		//----------------------
		//CreditSchemes

		//insert without autoschedule options
		public void AddCreditScheme(string name , bool resetIncrease , bool autoschedule , int credits , bool jobsPages)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_Schemes";
			baseDAL.AddParameter("@Name",name);
			baseDAL.AddParameter("@ResetIncrease",resetIncrease);
			baseDAL.AddParameter("@AutoSchedule",autoschedule);
			baseDAL.AddParameter("@Credits",credits);
			baseDAL.AddParameter("@JobsPages",jobsPages);
			// This overload has no schedule values, so @ScheduleType and @NextUpdate are null. The
			// overload below sends schedule and update in their place.
			baseDAL.AddParameter("@ScheduleType",null);
			baseDAL.AddParameter("@NextUpdate",null);
			baseDAL.AddParameter("@SchemeID",null);
			baseDAL.AddParameter("Method",1);
			baseDAL.ExecuteNoResults();
		}
	
		//overloaded to insert with autoschedule options
		public void AddCreditScheme(string name , bool resetIncrease , bool autoschedule , int credits , bool jobsPages, int schedule, DateTime update)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_Schemes";
			baseDAL.AddParameter("@Name",name);
			baseDAL.AddParameter("@ResetIncrease",resetIncrease);
			baseDAL.AddParameter("@AutoSchedule",autoschedule);
			baseDAL.AddParameter("@Credits",credits);
			baseDAL.AddParameter("@JobsPages",jobsPages);
			baseDAL.AddParameter("@ScheduleType",schedule);
			baseDAL.AddParameter("@NextUpdate",update);
			baseDAL.AddParameter("@SchemeID",null);
			baseDAL.AddParameter("Method",1);
			baseDAL.ExecuteNoResults();
		}

		public static void SchemeAllocate(int _iSchemeID)
		{
			BaseDAL baseDAL = new BaseDAL();
			// Only the scheme id is passed. SchemeSkipNext below follows the same shape with a
			// different procedure.
			baseDAL.CommandText = "usp_SchemeAutoAllocate";
			baseDAL.AddParameter("@SchemeID" , _iSchemeID);
			baseDAL.ExecuteNoResults();
		}

		public static void SchemeSkipNext(int _iSchemeID)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_SchemeSkipNext";
			baseDAL.AddParameter("@SchemeID" , _iSchemeID);
			baseDAL.ExecuteNoResults();

		}
		

		//-----------------------------
		//maintanence
		/// <summary>
		///for a database backup
		/// </summary>
		/// <param name="path"></param>
		public static string BackupDatabase(string path)
		{
			// The BaseDAL construction is inside the try block, so a connection-string or
			// connection failure is caught too. Any exception becomes its message text, and
			// callers must read the returned string to tell success from failure.
			try
			{
				BaseDAL baseDAL = new BaseDAL();
				baseDAL.CommandText = "usp_BackupDatabase";
				baseDAL.AddParameter("@Path",path);
				baseDAL.ExecuteNoResults();
				return "Backup completed successfully";
			}
			catch(Exception exception)
			{
				return exception.Message;
			}
		}

	}



//-------------------------------------------------------------------
	//update statements

	public class UpdateStatements
	{

		//----------------------
		//usergroups

		//update user group
		public void UpdateUserGroup(int _iId, string _strName, bool _bOverride , int _iSchemeID)
		{
			// The same procedure as AddUserGroup, now with @ID naming the row to change and
			// @Method 2.
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_UserGroup";
			baseDAL.AddParameter("@GroupName" , _strName);
			baseDAL.AddParameter("@Override" , _bOverride);
			baseDAL.AddParameter("@SchemeID" , _iSchemeID);
			baseDAL.AddParameter("@ID" , _iId);
			baseDAL.AddParameter("@Method",2);
			baseDAL.ExecuteNoResults();
		}
		
		//----------------------
		//users

		public int UpdateUser(int group , string user, int scheme , int id)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_Users";
			baseDAL.AddParameter("@GroupID", group);
			baseDAL.AddParameter("@UserName",user);
			baseDAL.AddParameter("@SchemeID",scheme);
			baseDAL.AddParameter("@ID",id);
			baseDAL.AddParameter("@Method",2);

			// The procedure's scalar result is returned as an int, parsed from the string that
			// ExecuteScalar produces.
			return int.Parse(baseDAL.ExecuteScalar().ToString());
		}

		public void AllocateCredits(int user, int credits , string comments)
		{
			//used when allocating credits manually to a user
			BaseDAL baseDAL = new BaseDAL();
			// The user id, credit amount and comment are passed unchanged. Each call opens and
			// closes its own connection.
			baseDAL.CommandText = "usp_UserManualAllocation";
			baseDAL.AddParameter("@UserID" , user);
			baseDAL.AddParameter("@Credits" , credits);
			baseDAL.AddParameter("@Comments" , comments);
			baseDAL.ExecuteNoResults();
			
		}

		//----------------------
		//user defaults

		public void UpdateUserDefaults(int group, int scheme)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_UserDefaults";
			baseDAL.AddParameter("@GroupID",group);
			baseDAL.AddParameter("@SchemeID",scheme);
			baseDAL.AddParameter("@Method",2);
			baseDAL.ExecuteNoResults();
		}
		
		//update status
		public void UpdateUserStatus(int user)
		{
			BaseDAL baseDAL = new BaseDAL();
			// Only the user id is sent, so the procedure itself decides the new state from the
			// stored row.
			baseDAL.CommandText = "usp_UserEnableDisable";
			baseDAL.AddParameter("@UserID",user);
			baseDAL.ExecuteNoResults();
			
		}
		

		public static void UpdateUserNotification(string _strText)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_UserNotification";
			baseDAL.AddParameter("@Text",_strText);
			// @Method 1 stores the text. GetUserNotification uses @Method 2 on the same procedure
			// to read it back.
			baseDAL.AddParameter("@Method",1);
			baseDAL.ExecuteNoResults();
		}

		public static string GetUserNotification()
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_UserNotification";
			// An empty @Text is supplied because the procedure receives this parameter in both
			// modes.
			baseDAL.AddParameter("@Text","");
			baseDAL.AddParameter("@Method",2);
			try
			{
				return baseDAL.ExecuteScalar().ToString();
			}
			catch
			{
				// Any exception while reading, including a failed connection, is swallowed, and an
				// empty string is returned instead.
				return "";
			}
		}

		//----------------------
		//printer grou[s

		public void UpdatePrinterGroup(string name , int id)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_PrinterGroups";
			baseDAL.AddParameter("@GroupName",name);
			baseDAL.AddParameter("@ID" , id);
			baseDAL.AddParameter("@Method" , 2);
			baseDAL.ExecuteNoResults();
		}

		public void UpdatePrinterStatus(int printerid)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_PrinterEnableDisable";
			// Only the printer id is sent. The procedure works out the change from the stored row.
			baseDAL.AddParameter("@PrinterID",printerid);
			baseDAL.ExecuteNoResults();
		}
		
		//----------------------
		//printers

		public void UpdatePrinter(string name , int groupid , int id, decimal cost)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_Printers";
			baseDAL.AddParameter("@Name" , name);
			baseDAL.AddParameter("@GroupID" , groupid);
			baseDAL.AddParameter("@ID" , id);
			baseDAL.AddParameter("@Method" , 2);
			// @CostPerSheet is the decimal cost, added last. Parameters bind by name, so their
			// order in the list does not matter.
			baseDAL.AddParameter("@CostPerSheet" , cost);
			baseDAL.ExecuteNoResults();
		}

		//----------------------
		//credit schemes

		//version without autoschedule options
		public void EditCreditScheme(int _iSchemeID , string name , bool resetIncrease , bool autoschedule , int credits , bool jobsPages)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_Schemes";
			baseDAL.AddParameter("@Name",name);
			baseDAL.AddParameter("@ResetIncrease",resetIncrease);
			baseDAL.AddParameter("@AutoSchedule",autoschedule);
			baseDAL.AddParameter("@Credits",credits);
			baseDAL.AddParameter("@JobsPages",jobsPages);
			// This overload clears the schedule fields by sending null. The overload below sets
			// them from schedule and update.
			baseDAL.AddParameter("@ScheduleType",null);
			baseDAL.AddParameter("@NextUpdate",null);
			baseDAL.AddParameter("@SchemeID",_iSchemeID);
			baseDAL.AddParameter("Method",2);
			baseDAL.ExecuteNoResults();
		}
		

		//version with
		public void EditCreditScheme(int _iSchemeID , string name , bool resetIncrease , bool autoschedule , int credits , bool jobsPages, int schedule , DateTime update)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_Schemes";
			baseDAL.AddParameter("@Name",name);
			baseDAL.AddParameter("@ResetIncrease",resetIncrease);
			baseDAL.AddParameter("@AutoSchedule",autoschedule);
			baseDAL.AddParameter("@Credits",credits);
			baseDAL.AddParameter("@JobsPages",jobsPages);
			baseDAL.AddParameter("@ScheduleType",schedule);
			baseDAL.AddParameter("@NextUpdate",update);
			baseDAL.AddParameter("@SchemeID",_iSchemeID);
			baseDAL.AddParameter("Method",2);
			baseDAL.ExecuteNoResults();
		}

		//----------------------
		//duplicates

		public static void UpdateDuplicateSettings(bool detect, bool delete , bool manage , int delay)
		{
			BaseDAL baseDAL = new BaseDAL();
			// All four duplicate-handling settings are written in one call, with delay passed as
			// an int.
			baseDAL.CommandText = "usp_DuplicateSettings";
			baseDAL.AddParameter("@DetectDups",detect);
			baseDAL.AddParameter("@DeleteDups",delete);
			baseDAL.AddParameter("@ManageQueue",manage);
			baseDAL.AddParameter("@Delay",delay);
			baseDAL.ExecuteNoResults();

		}


	}
		//-------------------------------------------------------------------
		//delete statements

	public class DeleteStatements
	{
		//user group
		public void DeleteUserGroup(int _iId)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_UserGroup";
			// Delete still sends every parameter the shared procedure receives, using "" and 0 as
			// fillers. Only @ID and @Method 3 carry meaning.
			baseDAL.AddParameter("@GroupName" , "");
			baseDAL.AddParameter("@Override" , 0);
			baseDAL.AddParameter("@SchemeID" , 0);
			baseDAL.AddParameter("@ID" , _iId);
			baseDAL.AddParameter("@Method",3);
			baseDAL.ExecuteNoResults();
		}
		
		//----------------------
		//printer groups
		public void DeletePrinterGroup(int id)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_PrinterGroups";
			// @GroupName gets "" as a filler, and @ID with @Method 3 selects the group to remove.
			baseDAL.AddParameter("@GroupName" , "");
			baseDAL.AddParameter("@ID" , id);
			baseDAL.AddParameter("@Method" , 3);
			baseDAL.ExecuteNoResults();
		}
		
		//----------------------
		//credit schemes

		public static void DeleteScheme(int _iSchemeID)
		{
			BaseDAL baseDAL = new BaseDAL();
			baseDAL.CommandText = "usp_Schemes";
			// Every scheme field gets a filler value ("", 0 or null). Only the scheme id and
			// Method 3 drive the delete.
			baseDAL.AddParameter("@Name","");
			baseDAL.AddParameter("@ResetIncrease",0);
			baseDAL.AddParameter("@AutoSchedule",0);
			baseDAL.AddParameter("@Credits",0);
			baseDAL.AddParameter("@JobsPages",0);
			baseDAL.AddParameter("@ScheduleType",null);
			baseDAL.AddParameter("@NextUpdate",null);
			baseDAL.AddParameter("@SchemeID",_iSchemeID);
			baseDAL.AddParameter("Method",3);
			baseDAL.ExecuteNoResults();

		}

		//-----------
		//maintanence

		public static void ArchiveDatabase(DateTime date)
		{
			BaseDAL baseDAL = new BaseDAL();
			// The date is passed unchanged as @Date, and the procedure works out from it which
			// rows to archive.
			baseDAL.CommandText = "usp_ArchiveDatabase";
			baseDAL.AddParameter("@Date",date);
			baseDAL.ExecuteNoResults();
		}



	}
}
