-- The database of the data layer (ElroVo) for MariaDB: its tables and the stored procedures that
-- the parts call. Flags are 0/1; Method picks 1 insert, 2 update, 3 delete.
CREATE TABLE Schemes (ID INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(100), ResetIncrease INT, AutoSchedule INT,
  Credits INT, JobsPages INT, ScheduleType INT NULL, NextUpdate DATETIME NULL);
CREATE TABLE UserGroups (ID INT AUTO_INCREMENT PRIMARY KEY, GroupName VARCHAR(100), Override INT, SchemeID INT);
CREATE TABLE Users (ID INT AUTO_INCREMENT PRIMARY KEY, UserName VARCHAR(100), GroupID INT, SchemeID INT,
  Credits INT, Enabled INT);
CREATE TABLE UserDefaults (GroupID INT, SchemeID INT);
CREATE TABLE CreditHistory (ID INT AUTO_INCREMENT PRIMARY KEY, UserID INT, AllocDate DATETIME, Credits INT,
  Comments VARCHAR(255));
CREATE TABLE PrinterGroups (ID INT AUTO_INCREMENT PRIMARY KEY, GroupName VARCHAR(100));
CREATE TABLE Printers (ID INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(100), GroupID INT, Enabled INT,
  CostPerSheet DECIMAL(10,2));
CREATE TABLE Jobs (ID INT AUTO_INCREMENT PRIMARY KEY, JobDate DATETIME, Printer VARCHAR(100), UserName VARCHAR(100),
  Machine VARCHAR(100), Document VARCHAR(255), Pages INT, Size INT, Cost DECIMAL(10,2));
CREATE TABLE JobsArchive LIKE Jobs;
CREATE TABLE DuplicateSettings (DetectDups INT, ManageQueue INT, DeleteDups INT, Delay INT);
CREATE TABLE UserNotification (Text VARCHAR(255));
CREATE TABLE ADSettings (Server VARCHAR(255), Username VARCHAR(255), Password VARCHAR(255));
CREATE TABLE ADStage (UserName VARCHAR(255), GroupName VARCHAR(255));

INSERT INTO UserDefaults VALUES (0, 0);
INSERT INTO DuplicateSettings VALUES (0, 0, 0, 0);
INSERT INTO UserNotification VALUES ('You do not have enough credits to print this job.');
INSERT INTO ADSettings VALUES ('', '', '');

DELIMITER //

CREATE PROCEDURE usp_UserGroup(GroupName VARCHAR(100), Override INT, SchemeID INT, ID INT, Method INT)
BEGIN
  IF Method = 1 THEN INSERT INTO UserGroups (GroupName, Override, SchemeID) VALUES (GroupName, Override, SchemeID);
  ELSEIF Method = 2 THEN UPDATE UserGroups g SET g.GroupName = GroupName, g.Override = Override, g.SchemeID = SchemeID WHERE g.ID = ID;
  ELSEIF Method = 3 THEN DELETE FROM UserGroups WHERE UserGroups.ID = ID;
  END IF;
END //

CREATE PROCEDURE usp_MaxUserGroup(`Group` VARCHAR(100))
BEGIN
  SELECT MAX(g.ID) FROM UserGroups g WHERE g.GroupName = `Group`;
END //

CREATE PROCEDURE usp_ReturnUserGroups()
BEGIN
  SELECT g.ID, g.GroupName, g.Override, g.SchemeID, s.Name AS SchemeName FROM UserGroups g LEFT JOIN Schemes s ON s.ID = g.SchemeID ORDER BY g.ID;
END //

CREATE PROCEDURE usp_ReturnSpecificUserGroup(ID INT)
BEGIN
  SELECT g.ID, g.GroupName, g.Override, g.SchemeID FROM UserGroups g WHERE g.ID = ID;
END //

CREATE PROCEDURE usp_Users(GroupID INT, UserName VARCHAR(100), SchemeID INT, ID INT, Method INT)
BEGIN
  IF Method = 1 THEN
    INSERT INTO Users (UserName, GroupID, SchemeID, Credits, Enabled)
      VALUES (UserName, GroupID, SchemeID, COALESCE((SELECT s.Credits FROM Schemes s WHERE s.ID = SchemeID), 0), 1);
    SELECT u.Credits FROM Users u WHERE u.ID = LAST_INSERT_ID();
  ELSEIF Method = 2 THEN
    UPDATE Users u SET u.GroupID = GroupID, u.UserName = UserName, u.SchemeID = SchemeID WHERE u.ID = ID;
    SELECT u.Credits FROM Users u WHERE u.ID = ID;
  END IF;
END //

CREATE PROCEDURE usp_ReturnUsers()
BEGIN
  SELECT u.ID, u.UserName, u.GroupID, g.GroupName, u.SchemeID, s.Name AS SchemeName, u.Credits, u.Enabled
  FROM Users u LEFT JOIN UserGroups g ON g.ID = u.GroupID LEFT JOIN Schemes s ON s.ID = u.SchemeID ORDER BY u.ID;
END //

CREATE PROCEDURE usp_ReturnSpecificUser(ID INT)
BEGIN
  SELECT u.ID, u.UserName, u.GroupID, u.SchemeID, u.Credits, u.Enabled FROM Users u WHERE u.ID = ID;
END //

CREATE PROCEDURE usp_UserEnableDisable(UserID INT)
BEGIN
  UPDATE Users u SET u.Enabled = 1 - u.Enabled WHERE u.ID = UserID;
END //

CREATE PROCEDURE usp_UserDefaults(GroupID INT, SchemeID INT, Method INT)
BEGIN
  IF Method = 1 THEN SELECT d.GroupID, d.SchemeID FROM UserDefaults d;
  ELSEIF Method = 2 THEN UPDATE UserDefaults d SET d.GroupID = GroupID, d.SchemeID = SchemeID;
  END IF;
END //

CREATE PROCEDURE usp_UserManualAllocation(UserID INT, Credits INT, Comments VARCHAR(255))
BEGIN
  UPDATE Users u SET u.Credits = u.Credits + Credits WHERE u.ID = UserID;
  INSERT INTO CreditHistory (UserID, AllocDate, Credits, Comments) VALUES (UserID, NOW(), Credits, Comments);
END //

CREATE PROCEDURE usp_UserCreditHistory(UserID INT)
BEGIN
  SELECT h.AllocDate AS `Date`, h.Credits, h.Comments FROM CreditHistory h WHERE h.UserID = UserID ORDER BY h.AllocDate, h.ID;
END //

CREATE PROCEDURE usp_Schemes(Name VARCHAR(100), ResetIncrease INT, AutoSchedule INT, Credits INT, JobsPages INT,
  ScheduleType INT, NextUpdate DATETIME, SchemeID INT, Method INT)
BEGIN
  IF Method = 1 THEN
    INSERT INTO Schemes (Name, ResetIncrease, AutoSchedule, Credits, JobsPages, ScheduleType, NextUpdate)
      VALUES (Name, ResetIncrease, AutoSchedule, Credits, JobsPages, ScheduleType, NextUpdate);
  ELSEIF Method = 2 THEN
    UPDATE Schemes s SET s.Name = Name, s.ResetIncrease = ResetIncrease, s.AutoSchedule = AutoSchedule, s.Credits = Credits,
      s.JobsPages = JobsPages, s.ScheduleType = ScheduleType, s.NextUpdate = NextUpdate WHERE s.ID = SchemeID;
  ELSEIF Method = 3 THEN DELETE FROM Schemes WHERE Schemes.ID = SchemeID;
  END IF;
END //

CREATE PROCEDURE usp_ReturnSchemes()
BEGIN
  SELECT s.ID, s.Name, s.ResetIncrease, s.AutoSchedule, s.Credits, s.JobsPages, s.ScheduleType, s.NextUpdate FROM Schemes s ORDER BY s.ID;
END //

CREATE PROCEDURE usp_ReturnScheme(ID INT)
BEGIN
  SELECT s.ID, s.Name, s.ResetIncrease, s.AutoSchedule, s.Credits, s.JobsPages, s.ScheduleType, s.NextUpdate FROM Schemes s WHERE s.ID = ID;
END //

CREATE PROCEDURE usp_ReturnCreditNames()
BEGIN
  SELECT s.ID, s.Name FROM Schemes s ORDER BY s.Name;
END //

CREATE PROCEDURE usp_GetDefaultScheme()
BEGIN
  SELECT d.SchemeID FROM UserDefaults d;
END //

CREATE PROCEDURE usp_SchemeSkipNext(SchemeID INT)
BEGIN
  UPDATE Schemes s SET s.NextUpdate = CASE s.ScheduleType WHEN 1 THEN s.NextUpdate + INTERVAL 1 DAY
    WHEN 2 THEN s.NextUpdate + INTERVAL 1 WEEK WHEN 3 THEN s.NextUpdate + INTERVAL 1 MONTH ELSE s.NextUpdate END
  WHERE s.ID = SchemeID;
END //

CREATE PROCEDURE usp_SchemeAutoAllocate(SchemeID INT)
BEGIN
  UPDATE Users u JOIN Schemes s ON s.ID = u.SchemeID
    SET u.Credits = IF(s.ResetIncrease = 1, u.Credits + s.Credits, s.Credits) WHERE s.ID = SchemeID;
  INSERT INTO CreditHistory (UserID, AllocDate, Credits, Comments)
    SELECT u.ID, NOW(), s.Credits, CONCAT('Scheme ', s.Name) FROM Users u JOIN Schemes s ON s.ID = u.SchemeID WHERE s.ID = SchemeID;
  CALL usp_SchemeSkipNext(SchemeID);
END //

CREATE PROCEDURE usp_PrinterGroups(GroupName VARCHAR(100), ID INT, Method INT)
BEGIN
  IF Method = 1 THEN INSERT INTO PrinterGroups (GroupName) VALUES (GroupName);
  ELSEIF Method = 2 THEN UPDATE PrinterGroups g SET g.GroupName = GroupName WHERE g.ID = ID;
  ELSEIF Method = 3 THEN DELETE FROM PrinterGroups WHERE PrinterGroups.ID = ID;
  END IF;
END //

CREATE PROCEDURE usp_ReturnPrinterGroups()
BEGIN
  SELECT g.ID, g.GroupName FROM PrinterGroups g ORDER BY g.ID;
END //

CREATE PROCEDURE usp_ReturnSpecificPrinterGroup(ID INT)
BEGIN
  SELECT g.ID, g.GroupName FROM PrinterGroups g WHERE g.ID = ID;
END //

CREATE PROCEDURE usp_Printers(Name VARCHAR(100), GroupID INT, ID INT, Method INT, CostPerSheet DECIMAL(10,2))
BEGIN
  IF Method = 1 THEN INSERT INTO Printers (Name, GroupID, Enabled, CostPerSheet) VALUES (Name, GroupID, 1, CostPerSheet);
  ELSEIF Method = 2 THEN UPDATE Printers p SET p.Name = Name, p.GroupID = GroupID, p.CostPerSheet = CostPerSheet WHERE p.ID = ID;
  END IF;
END //

CREATE PROCEDURE usp_PrinterEnableDisable(PrinterID INT)
BEGIN
  UPDATE Printers p SET p.Enabled = 1 - p.Enabled WHERE p.ID = PrinterID;
END //

CREATE PROCEDURE usp_ReturnDBPrinters()
BEGIN
  SELECT p.ID, p.Name, p.GroupID, p.Enabled, p.CostPerSheet FROM Printers p ORDER BY p.ID;
END //

CREATE PROCEDURE usp_ReturnDBPrintersEnable()
BEGIN
  SELECT p.ID, p.Name, p.GroupID, p.Enabled, p.CostPerSheet FROM Printers p WHERE p.Enabled = 1 ORDER BY p.ID;
END //

CREATE PROCEDURE usp_ReturnPrintersView()
BEGIN
  SELECT p.ID, p.Name, g.GroupName, p.Enabled, p.CostPerSheet FROM Printers p LEFT JOIN PrinterGroups g ON g.ID = p.GroupID ORDER BY p.ID;
END //

CREATE PROCEDURE usp_PrintJobSubmit(Printer VARCHAR(100), `User` VARCHAR(100), Machine VARCHAR(100), Doc VARCHAR(255),
  TotalPages INT, TotalSize INT)
submit: BEGIN
  DECLARE outcome INT DEFAULT 0;
  DECLARE cost INT;
  IF EXISTS (SELECT 1 FROM DuplicateSettings d JOIN Jobs j ON j.UserName = `User` AND j.Document = Doc AND j.Printer = Printer
      AND j.JobDate >= NOW() - INTERVAL d.Delay SECOND WHERE d.DetectDups = 1 AND d.DeleteDups = 1) THEN
    SELECT -2;
    LEAVE submit;
  END IF;
  IF NOT EXISTS (SELECT 1 FROM Printers p WHERE p.Name = Printer AND p.Enabled = 1) THEN
    SET outcome = 1;
  ELSEIF NOT EXISTS (SELECT 1 FROM Users u WHERE u.UserName = `User` AND u.Enabled = 1) THEN
    SELECT -2;
    LEAVE submit;
  ELSEIF EXISTS (SELECT 1 FROM Users u JOIN UserGroups g ON g.ID = u.GroupID WHERE u.UserName = `User` AND g.Override = 1) THEN
    SET outcome = 1;
  ELSE
    SELECT IF(s.JobsPages = 1, TotalPages, 1) INTO cost FROM Users u LEFT JOIN Schemes s ON s.ID = u.SchemeID WHERE u.UserName = `User` LIMIT 1;
    SET cost = COALESCE(cost, 1);
    IF (SELECT u.Credits FROM Users u WHERE u.UserName = `User` LIMIT 1) < cost THEN
      SELECT -1;
      LEAVE submit;
    END IF;
    UPDATE Users u SET u.Credits = u.Credits - cost WHERE u.UserName = `User`;
  END IF;
  INSERT INTO Jobs (JobDate, Printer, UserName, Machine, Document, Pages, Size, Cost)
    VALUES (NOW(), Printer, `User`, Machine, Doc, TotalPages, TotalSize,
      TotalPages * COALESCE((SELECT p.CostPerSheet FROM Printers p WHERE p.Name = Printer LIMIT 1), 0));
  SELECT outcome;
END //

CREATE PROCEDURE usp_ReturnDuplicateSettings()
BEGIN
  SELECT d.DetectDups, d.ManageQueue, d.DeleteDups, d.Delay FROM DuplicateSettings d;
END //

CREATE PROCEDURE usp_DuplicateSettings(DetectDups INT, DeleteDups INT, ManageQueue INT, `Delay` INT)
BEGIN
  UPDATE DuplicateSettings d SET d.DetectDups = DetectDups, d.DeleteDups = DeleteDups, d.ManageQueue = ManageQueue, d.Delay = `Delay`;
END //

CREATE PROCEDURE usp_UserNotification(Text VARCHAR(255), Method INT)
BEGIN
  IF Method = 1 THEN UPDATE UserNotification n SET n.Text = Text;
  ELSEIF Method = 2 THEN SELECT n.Text FROM UserNotification n;
  END IF;
END //

CREATE PROCEDURE usp_ADChangeSettings(Server VARCHAR(255), Username VARCHAR(255), Password VARCHAR(255))
BEGIN
  UPDATE ADSettings a SET a.Server = Server, a.Username = Username, a.Password = Password;
END //

CREATE PROCEDURE usp_GetADCon()
BEGIN
  SELECT a.Server, a.Username, a.Password FROM ADSettings a;
END //

CREATE PROCEDURE usp_StageADUsers(UserName VARCHAR(255), `Group` VARCHAR(255))
BEGIN
  INSERT INTO ADStage (UserName, GroupName) VALUES (UserName, `Group`);
END //

CREATE PROCEDURE usp_UserDisplayADImports(GroupImport INT, `Group` VARCHAR(255))
BEGIN
  SELECT DISTINCT s.UserName, s.GroupName AS `Group` FROM ADStage s
  WHERE s.UserName NOT IN (SELECT u.UserName FROM Users u)
    AND (GroupImport = 0 OR s.GroupName = `Group` OR SUBSTRING_INDEX(s.GroupName, ',', 1) = CONCAT('CN=', `Group`));
  DELETE FROM ADStage;
END //

CREATE PROCEDURE usp_UserImportFromAD(UserName VARCHAR(100))
BEGIN
  INSERT INTO Users (UserName, GroupID, SchemeID, Credits, Enabled)
    SELECT UserName, d.GroupID, d.SchemeID, COALESCE((SELECT s.Credits FROM Schemes s WHERE s.ID = d.SchemeID), 0), 1
    FROM UserDefaults d WHERE NOT EXISTS (SELECT 1 FROM Users u WHERE u.UserName = UserName);
END //

CREATE PROCEDURE usp_UserReport(UserID INT, Machine VARCHAR(100), DateFrom DATETIME, DateTo DATETIME)
BEGIN
  SELECT j.JobDate AS `Date`, j.UserName, j.Machine, j.Printer, j.Document, j.Pages, j.Cost FROM Jobs j
  WHERE j.JobDate BETWEEN DateFrom AND DateTo
    AND IF(UserID IS NULL, j.Machine = Machine, j.UserName = (SELECT u.UserName FROM Users u WHERE u.ID = UserID))
  ORDER BY j.JobDate, j.ID;
END //

CREATE PROCEDURE usp_ReturnMachineNames()
BEGIN
  SELECT DISTINCT j.Machine FROM Jobs j ORDER BY j.Machine;
END //

CREATE PROCEDURE usp_PopSummary()
BEGIN
  SELECT j.Printer, COUNT(*) AS Jobs, SUM(j.Pages) AS Pages FROM Jobs j GROUP BY j.Printer ORDER BY j.Printer;
END //

CREATE PROCEDURE usp_BackupDatabase(Path VARCHAR(255))
BEGIN
  DECLARE done INT DEFAULT 0;
  DECLARE name VARCHAR(64);
  DECLARE tables CURSOR FOR SELECT t.TABLE_NAME FROM information_schema.TABLES t WHERE t.TABLE_SCHEMA = DATABASE() ORDER BY t.TABLE_NAME;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET done = 1;
  OPEN tables;
  copy: LOOP
    FETCH tables INTO name;
    IF done = 1 THEN LEAVE copy; END IF;
    SET @backup = CONCAT('SELECT * FROM `', name, '` INTO OUTFILE ', QUOTE(CONCAT(Path, '/', name, '.txt')));
    PREPARE backup FROM @backup;
    EXECUTE backup;
    DEALLOCATE PREPARE backup;
  END LOOP;
  CLOSE tables;
END //

CREATE PROCEDURE usp_ArchiveDatabase(`Date` DATETIME)
BEGIN
  INSERT INTO JobsArchive SELECT * FROM Jobs j WHERE j.JobDate < `Date`;
  DELETE FROM Jobs WHERE Jobs.JobDate < `Date`;
END //

DELIMITER ;
