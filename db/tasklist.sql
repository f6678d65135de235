-- Schema, stored procedures and seed data of the task list, for MariaDB.
-- Every procedure keeps the name and parameter names that the program's SqlClient calls use.
-- "The caller" is the user whose Username and PasswordHash match; a procedure that takes them
-- acts only for a caller and otherwise returns its result sets empty.

CREATE TABLE Users (
	UserID BIGINT AUTO_INCREMENT PRIMARY KEY,
	Username VARCHAR(20) NOT NULL UNIQUE,
	PasswordHash VARCHAR(50) NOT NULL,
	IsManager TINYINT(1) NOT NULL DEFAULT 0,
	IsAdministrator TINYINT(1) NOT NULL DEFAULT 0,
	ShouldNotify TINYINT(1) NOT NULL DEFAULT 0,
	NotifyPeriod INT NOT NULL DEFAULT 24,
	StartupViewOption VARCHAR(20) NOT NULL DEFAULT 'LastTaskList',
	StartupTaskListID BIGINT NULL,
	LastTaskListID BIGINT NULL,
	NumberOfItems VARCHAR(20) NOT NULL DEFAULT '25'
);
CREATE TABLE TaskLists (
	TaskListID BIGINT AUTO_INCREMENT PRIMARY KEY,
	TaskListName VARCHAR(255) NOT NULL,
	IsArchived TINYINT(1) NOT NULL DEFAULT 0
);
CREATE TABLE TaskListUsers (
	TaskListID BIGINT NOT NULL,
	UserID BIGINT NOT NULL,
	PRIMARY KEY (TaskListID, UserID)
);
CREATE TABLE StatusTypes (
	StatusID BIGINT AUTO_INCREMENT PRIMARY KEY,
	Description VARCHAR(25) NOT NULL,
	FontFlags VARCHAR(500) NOT NULL DEFAULT '',
	Value INT NOT NULL
);
CREATE TABLE Categories (
	CategoryID BIGINT AUTO_INCREMENT PRIMARY KEY,
	Description VARCHAR(25) NOT NULL,
	IconUrl VARCHAR(500) NOT NULL DEFAULT ''
);
CREATE TABLE Tasks (
	TaskID BIGINT AUTO_INCREMENT PRIMARY KEY,
	TaskListID BIGINT NOT NULL,
	UserID BIGINT NOT NULL,
	Subject VARCHAR(255) NOT NULL DEFAULT '',
	Body TEXT NOT NULL,
	CreatedDate DATETIME NOT NULL,
	ModifiedDate DATETIME NOT NULL,
	Status INT NOT NULL,
	CategoryID BIGINT NOT NULL,
	IsArchived TINYINT(1) NOT NULL DEFAULT 0
);
CREATE TABLE StatusShowPreferences (
	UserID BIGINT NOT NULL,
	StatusID BIGINT NOT NULL,
	PRIMARY KEY (UserID, StatusID)
);
CREATE TABLE StatusSortOrder (
	UserID BIGINT NOT NULL,
	StatusID BIGINT NOT NULL,
	SortOrder INT NOT NULL,
	PRIMARY KEY (UserID, StatusID)
);
CREATE TABLE Settings (
	NotificationEmail VARCHAR(5000) NOT NULL DEFAULT ''
);

DELIMITER //

CREATE FUNCTION TaskList_CallerID(pUsername VARCHAR(20), pPasswordHash VARCHAR(50)) RETURNS BIGINT READS SQL DATA
	RETURN (SELECT u.UserID FROM Users u WHERE u.Username = pUsername AND u.PasswordHash = pPasswordHash)//

CREATE FUNCTION TaskList_IsManagerCaller(pUsername VARCHAR(20), pPasswordHash VARCHAR(50)) RETURNS TINYINT(1) READS SQL DATA
	RETURN EXISTS (SELECT 1 FROM Users u WHERE u.Username = pUsername AND u.PasswordHash = pPasswordHash AND (u.IsManager = 1 OR u.IsAdministrator = 1))//

CREATE FUNCTION TaskList_IsAdministratorCaller(pUsername VARCHAR(20), pPasswordHash VARCHAR(50)) RETURNS TINYINT(1) READS SQL DATA
	RETURN EXISTS (SELECT 1 FROM Users u WHERE u.Username = pUsername AND u.PasswordHash = pPasswordHash AND u.IsAdministrator = 1)//

-- Log in

CREATE PROCEDURE TaskList_LogUserIn(Username VARCHAR(20), PasswordHash VARCHAR(50))
	SELECT u.UserID FROM Users u WHERE u.Username = Username AND u.PasswordHash = PasswordHash//

CREATE PROCEDURE TaskList_LogUserInFromCookie(Username VARCHAR(20))
	SELECT u.UserID FROM Users u WHERE u.Username = Username//

CREATE PROCEDURE TaskList_GetUserInformation(Username VARCHAR(20), UserID BIGINT)
	SELECT u.Username, u.PasswordHash, u.UserID, u.IsManager, u.IsAdministrator, u.ShouldNotify, u.NotifyPeriod
	FROM Users u WHERE u.UserID = UserID//

-- Task lists

CREATE PROCEDURE TaskList_GetUserTaskLists(Username VARCHAR(20), PasswordHash VARCHAR(50), UserToLookUpID BIGINT)
	SELECT l.TaskListID, l.TaskListName FROM TaskLists l JOIN TaskListUsers a ON a.TaskListID = l.TaskListID
	WHERE a.UserID = UserToLookUpID AND l.IsArchived = 0 AND TaskList_CallerID(Username, PasswordHash) IS NOT NULL
	ORDER BY l.TaskListName//

CREATE PROCEDURE TaskList_GetTaskListList(Username VARCHAR(20), PasswordHash VARCHAR(50))
	SELECT l.TaskListID, l.TaskListName FROM TaskLists l JOIN TaskListUsers a ON a.TaskListID = l.TaskListID
	WHERE a.UserID = TaskList_CallerID(Username, PasswordHash) AND l.IsArchived = 0
	ORDER BY l.TaskListName//

CREATE PROCEDURE TaskList_CreateTaskList(Username VARCHAR(20), PasswordHash VARCHAR(50), TaskListName VARCHAR(255))
BEGIN
	IF TaskList_IsManagerCaller(Username, PasswordHash) THEN
		INSERT INTO TaskLists (TaskListName) VALUES (TaskListName);
		INSERT INTO TaskListUsers (TaskListID, UserID) VALUES (LAST_INSERT_ID(), TaskList_CallerID(Username, PasswordHash));
	END IF;
END//

CREATE PROCEDURE TaskList_RenameTaskList(Username VARCHAR(20), PasswordHash VARCHAR(50), TaskListID BIGINT, NewName VARCHAR(255))
	UPDATE TaskLists l SET l.TaskListName = NewName
	WHERE l.TaskListID = TaskListID AND TaskList_IsManagerCaller(Username, PasswordHash)//

CREATE PROCEDURE TaskList_DeleteTaskList(Username VARCHAR(20), PasswordHash VARCHAR(50), TaskListID BIGINT)
BEGIN
	IF TaskList_IsManagerCaller(Username, PasswordHash) THEN
		UPDATE TaskLists l SET l.IsArchived = 1 WHERE l.TaskListID = TaskListID;
		UPDATE Tasks t SET t.IsArchived = 1 WHERE t.TaskListID = TaskListID;
	END IF;
END//

CREATE PROCEDURE TaskList_GetUsersAssignedToTaskList(Username VARCHAR(20), PasswordHash VARCHAR(50), TaskListID BIGINT)
	SELECT u.UserID, u.Username FROM Users u JOIN TaskListUsers a ON a.UserID = u.UserID
	WHERE a.TaskListID = TaskListID AND TaskList_CallerID(Username, PasswordHash) IS NOT NULL
	ORDER BY u.Username//

CREATE PROCEDURE TaskList_AddUserToTaskList(Username VARCHAR(20), PasswordHash VARCHAR(50), UserID BIGINT, TaskListID BIGINT)
	INSERT IGNORE INTO TaskListUsers (TaskListID, UserID)
	SELECT TaskListID, UserID FROM DUAL WHERE TaskList_IsManagerCaller(Username, PasswordHash)//

CREATE PROCEDURE TaskList_RemoveUserFromTaskList(Username VARCHAR(20), PasswordHash VARCHAR(50), UserID BIGINT, TaskListID BIGINT)
	DELETE FROM TaskListUsers WHERE TaskListUsers.UserID = UserID AND TaskListUsers.TaskListID = TaskListID
	AND TaskList_IsManagerCaller(Username, PasswordHash)//

CREATE PROCEDURE TaskList_GetTaskListProperties(Username VARCHAR(20), PasswordHash VARCHAR(50), TaskListID BIGINT)
	SELECT COUNT(t.TaskID) AS TaskListItems, MAX(t.ModifiedDate) AS LastModified, MAX(t.CreatedDate) AS LastCreated
	FROM Tasks t WHERE t.TaskListID = TaskListID AND t.IsArchived = 0
	HAVING TaskList_CallerID(Username, PasswordHash) IS NOT NULL//

-- Users

CREATE PROCEDURE TaskList_GetUserList(Username VARCHAR(20), PasswordHash VARCHAR(50))
	SELECT u.UserID, u.Username FROM Users u WHERE TaskList_CallerID(Username, PasswordHash) IS NOT NULL
	ORDER BY u.Username//

CREATE PROCEDURE TaskList_AddUser(Username VARCHAR(20), PasswordHash VARCHAR(50), NewUserName VARCHAR(20), NewPasswordHash VARCHAR(50), IsManager TINYINT(1), IsAdministrator TINYINT(1))
	INSERT INTO Users (Username, PasswordHash, IsManager, IsAdministrator)
	SELECT NewUserName, NewPasswordHash, IsManager, IsAdministrator FROM DUAL WHERE TaskList_IsAdministratorCaller(Username, PasswordHash)//

CREATE PROCEDURE TaskList_ModifyUser(Username VARCHAR(20), PasswordHash VARCHAR(50), OldUserName VARCHAR(20), NewUserName VARCHAR(20), OldPasswordHash VARCHAR(50), NewPasswordHash VARCHAR(50), IsManager TINYINT(1), IsAdministrator TINYINT(1))
BEGIN
	IF TaskList_IsAdministratorCaller(Username, PasswordHash) THEN
		UPDATE Users u SET u.Username = NewUserName, u.PasswordHash = NewPasswordHash, u.IsManager = IsManager, u.IsAdministrator = IsAdministrator
		WHERE u.Username = OldUserName AND u.PasswordHash = OldPasswordHash;
	END IF;
END//

CREATE PROCEDURE TaskList_DeleteUser(Username VARCHAR(20), PasswordHash VARCHAR(50), UserIDToDelete BIGINT)
BEGIN
	IF TaskList_IsAdministratorCaller(Username, PasswordHash) THEN
		DELETE FROM TaskListUsers WHERE TaskListUsers.UserID = UserIDToDelete;
		DELETE FROM StatusShowPreferences WHERE StatusShowPreferences.UserID = UserIDToDelete;
		DELETE FROM StatusSortOrder WHERE StatusSortOrder.UserID = UserIDToDelete;
		DELETE FROM Users WHERE Users.UserID = UserIDToDelete;
	END IF;
END//

CREATE PROCEDURE TaskList_GetUserProperties(Username VARCHAR(20), PasswordHash VARCHAR(50), UserID BIGINT)
	SELECT COUNT(t.TaskID) AS TaskListItems, MAX(t.ModifiedDate) AS LastModified, MAX(t.CreatedDate) AS LastCreated
	FROM Tasks t WHERE t.UserID = UserID AND t.IsArchived = 0
	HAVING TaskList_CallerID(Username, PasswordHash) IS NOT NULL//

-- Tasks

CREATE PROCEDURE TaskList_Add(Username VARCHAR(20), PasswordHash VARCHAR(50), TaskListID BIGINT, Subject VARCHAR(255), Body TEXT, CreatedDate DATETIME, ModifiedDate DATETIME, Status INT, CategoryID BIGINT)
BEGIN
	DECLARE Caller BIGINT DEFAULT TaskList_CallerID(Username, PasswordHash);
	IF EXISTS (SELECT 1 FROM TaskListUsers a WHERE a.UserID = Caller AND a.TaskListID = TaskListID) THEN
		INSERT INTO Tasks (TaskListID, UserID, Subject, Body, CreatedDate, ModifiedDate, Status, CategoryID)
		VALUES (TaskListID, Caller, Subject, Body, CreatedDate, ModifiedDate, Status, CategoryID);
		UPDATE Users u SET u.LastTaskListID = TaskListID WHERE u.UserID = Caller;
	ELSE
		SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'User is not assigned to this task list';
	END IF;
END//

CREATE PROCEDURE TaskList_GetTaskList(Username VARCHAR(20), PasswordHash VARCHAR(50), TaskListID BIGINT)
BEGIN
	DECLARE Caller BIGINT DEFAULT TaskList_CallerID(Username, PasswordHash);
	SELECT t.TaskID, t.Subject, t.Body, s.Description AS Status, t.CategoryID, t.TaskListID, t.CreatedDate,
		t.ModifiedDate AS LastModifiedDate, u.Username AS LastModifiedBy, c.IconUrl
	FROM Tasks t
	LEFT JOIN StatusTypes s ON s.Value = t.Status
	LEFT JOIN Users u ON u.UserID = t.UserID
	LEFT JOIN Categories c ON c.CategoryID = t.CategoryID
	LEFT JOIN StatusSortOrder o ON o.UserID = Caller AND o.StatusID = s.StatusID
	WHERE t.TaskListID = TaskListID AND t.IsArchived = 0 AND Caller IS NOT NULL
	AND (NOT EXISTS (SELECT 1 FROM StatusShowPreferences p WHERE p.UserID = Caller)
		OR s.StatusID IN (SELECT p.StatusID FROM StatusShowPreferences p WHERE p.UserID = Caller))
	ORDER BY o.SortOrder IS NULL, o.SortOrder, s.Value, t.ModifiedDate DESC, t.TaskID DESC;
END//

CREATE PROCEDURE TaskList_Delete(Username VARCHAR(20), PasswordHash VARCHAR(50), TaskListID BIGINT, ID BIGINT)
	DELETE FROM Tasks WHERE Tasks.TaskID = ID AND Tasks.TaskListID = TaskListID
	AND TaskList_CallerID(Username, PasswordHash) IS NOT NULL//

CREATE PROCEDURE TaskList_GetTaskListItem(Username VARCHAR(20), PasswordHash VARCHAR(50), TaskID BIGINT, TaskListID BIGINT)
	SELECT t.TaskID, t.Body AS TaskBody, t.Subject AS TaskSubject, t.ModifiedDate AS ModifiedOn, t.CreatedDate AS CreatedOn,
		t.UserID, u.Username, t.Status AS TaskStatusValue, s.Description AS TaskStatusName, t.TaskListID, t.CategoryID
	FROM Tasks t LEFT JOIN Users u ON u.UserID = t.UserID LEFT JOIN StatusTypes s ON s.Value = t.Status
	WHERE t.TaskID = TaskID AND t.TaskListID = TaskListID AND TaskList_CallerID(Username, PasswordHash) IS NOT NULL//

CREATE PROCEDURE TaskList_GetStatusList(Username VARCHAR(20), PasswordHash VARCHAR(50))
	SELECT s.StatusID, s.Description, s.FontFlags, s.Value FROM StatusTypes s
	WHERE TaskList_CallerID(Username, PasswordHash) IS NOT NULL ORDER BY s.Value//

CREATE PROCEDURE TaskList_GetCategoryList(Username VARCHAR(20), PasswordHash VARCHAR(50))
	SELECT c.CategoryID, c.Description, c.IconUrl FROM Categories c
	WHERE TaskList_CallerID(Username, PasswordHash) IS NOT NULL ORDER BY c.Description//

-- Status preferences

CREATE PROCEDURE TaskList_ClearStatusShowPreferences(Username VARCHAR(20), PasswordHash VARCHAR(50))
	DELETE FROM StatusShowPreferences WHERE StatusShowPreferences.UserID = TaskList_CallerID(Username, PasswordHash)//

CREATE PROCEDURE TaskList_AddStatusShowPreference(Username VARCHAR(20), PasswordHash VARCHAR(50), StatusID BIGINT)
	INSERT IGNORE INTO StatusShowPreferences (UserID, StatusID)
	SELECT TaskList_CallerID(Username, PasswordHash), StatusID FROM DUAL WHERE TaskList_CallerID(Username, PasswordHash) IS NOT NULL//

CREATE PROCEDURE TaskList_GetUserStatusShowPreferences(Username VARCHAR(20), PasswordHash VARCHAR(50))
	SELECT s.StatusID, s.Description AS StatusDescription FROM StatusShowPreferences p JOIN StatusTypes s ON s.StatusID = p.StatusID
	WHERE p.UserID = TaskList_CallerID(Username, PasswordHash) ORDER BY s.Value//

CREATE PROCEDURE TaskList_UpdateSortOrderPreferences(Username VARCHAR(20), PasswordHash VARCHAR(50), StatusID BIGINT, SortOrder INT)
	REPLACE INTO StatusSortOrder (UserID, StatusID, SortOrder)
	SELECT TaskList_CallerID(Username, PasswordHash), StatusID, SortOrder FROM DUAL WHERE TaskList_CallerID(Username, PasswordHash) IS NOT NULL//

CREATE PROCEDURE TaskList_GetUserSortOrderPreferences(Username VARCHAR(20), PasswordHash VARCHAR(50))
BEGIN
	DECLARE Caller BIGINT DEFAULT TaskList_CallerID(Username, PasswordHash);
	SELECT s.StatusID, s.Description AS StatusDescription FROM StatusTypes s
	LEFT JOIN StatusSortOrder o ON o.UserID = Caller AND o.StatusID = s.StatusID
	WHERE Caller IS NOT NULL ORDER BY o.SortOrder IS NULL, o.SortOrder, s.Value;
END//

-- General options

CREATE PROCEDURE TaskList_ChangeStartupViewOption(Username VARCHAR(20), PasswordHash VARCHAR(50), StartupViewOption VARCHAR(20))
	UPDATE Users u SET u.StartupViewOption = StartupViewOption WHERE u.Username = Username AND u.PasswordHash = PasswordHash//

CREATE PROCEDURE TaskList_GetStartupViewOption(Username VARCHAR(20), PasswordHash VARCHAR(50))
	SELECT u.StartupViewOption FROM Users u WHERE u.Username = Username AND u.PasswordHash = PasswordHash//

CREATE PROCEDURE TaskList_ChangeStartupTaskListID(Username VARCHAR(20), PasswordHash VARCHAR(50), TaskListID BIGINT)
	UPDATE Users u SET u.StartupTaskListID = TaskListID WHERE u.Username = Username AND u.PasswordHash = PasswordHash//

CREATE PROCEDURE TaskList_GetStartupTaskListID(Username VARCHAR(20), PasswordHash VARCHAR(50))
BEGIN
	DECLARE Caller BIGINT DEFAULT TaskList_CallerID(Username, PasswordHash);
	SELECT x.TaskListID FROM (SELECT COALESCE(
		(SELECT a.TaskListID FROM Users u JOIN TaskListUsers a ON a.UserID = u.UserID JOIN TaskLists l ON l.TaskListID = a.TaskListID
			WHERE u.UserID = Caller AND l.IsArchived = 0 AND a.TaskListID = IF(u.StartupViewOption = 'SpecificTaskList', u.StartupTaskListID, u.LastTaskListID)),
		(SELECT l.TaskListID FROM TaskLists l JOIN TaskListUsers a ON a.TaskListID = l.TaskListID
			WHERE a.UserID = Caller AND l.IsArchived = 0 ORDER BY l.TaskListName LIMIT 1)) AS TaskListID) x
	WHERE x.TaskListID IS NOT NULL;
END//

CREATE PROCEDURE TaskList_GetNumberOfItemsToDisplayPerPage(Username VARCHAR(20), PasswordHash VARCHAR(50))
	SELECT u.NumberOfItems FROM Users u WHERE u.Username = Username AND u.PasswordHash = PasswordHash//

CREATE PROCEDURE TaskList_SetNumberOfItemsToDisplayPerPage(Username VARCHAR(20), PasswordHash VARCHAR(50), NumberOfItems VARCHAR(20))
	UPDATE Users u SET u.NumberOfItems = NumberOfItems WHERE u.Username = Username AND u.PasswordHash = PasswordHash//

CREATE PROCEDURE TaskList_GetNotificationEmail()
	SELECT s.NotificationEmail FROM Settings s//

CREATE PROCEDURE TaskList_UpdateNotificationEmail(Username VARCHAR(20), PasswordHash VARCHAR(50), NotificationEmail VARCHAR(5000))
	UPDATE Settings s SET s.NotificationEmail = NotificationEmail WHERE TaskList_IsAdministratorCaller(Username, PasswordHash)//

CREATE PROCEDURE TaskList_UpdateUserNotification(Username VARCHAR(20), PasswordHash VARCHAR(50), ShouldNotify TINYINT(1), NotifyPeriod BIGINT)
	UPDATE Users u SET u.ShouldNotify = ShouldNotify, u.NotifyPeriod = NotifyPeriod WHERE u.Username = Username AND u.PasswordHash = PasswordHash//

-- Categories and status types

CREATE PROCEDURE TaskList_AddCategory(Description VARCHAR(25), IconUrl VARCHAR(500), OUT ReturnValue INT)
BEGIN
	INSERT INTO Categories (Description, IconUrl) VALUES (Description, IconUrl);
	SET ReturnValue = LAST_INSERT_ID();
END//

CREATE PROCEDURE TaskList_GetCategoryByID(CategoryID BIGINT)
	SELECT c.CategoryID, c.Description, c.IconUrl FROM Categories c WHERE c.CategoryID = CategoryID//

CREATE PROCEDURE TaskList_UpdateCategory(CategoryID BIGINT, Description VARCHAR(25), IconUrl VARCHAR(500))
	UPDATE Categories c SET c.Description = Description, c.IconUrl = IconUrl WHERE c.CategoryID = CategoryID//

CREATE PROCEDURE TaskList_DeleteCategory(CategoryID BIGINT)
	DELETE FROM Categories WHERE Categories.CategoryID = CategoryID//

CREATE PROCEDURE TaskList_AddStatusType(Description VARCHAR(25), StatusFontFlags VARCHAR(500), OUT ReturnValue INT)
BEGIN
	INSERT INTO StatusTypes (Description, FontFlags, Value)
	SELECT Description, StatusFontFlags, COALESCE(MAX(s.Value), 0) + 1 FROM StatusTypes s;
	SET ReturnValue = LAST_INSERT_ID();
END//

CREATE PROCEDURE TaskList_GetStatusTypeByID(StatusID BIGINT)
	SELECT s.StatusID, s.Description, s.FontFlags FROM StatusTypes s WHERE s.StatusID = StatusID//

CREATE PROCEDURE TaskList_UpdateStatusType(StatusID BIGINT, Description VARCHAR(25), StatusFontFlags VARCHAR(500))
	UPDATE StatusTypes s SET s.Description = Description, s.FontFlags = StatusFontFlags WHERE s.StatusID = StatusID//

CREATE PROCEDURE TaskList_DeleteStatusType(StatusID BIGINT)
BEGIN
	DELETE FROM StatusShowPreferences WHERE StatusShowPreferences.StatusID = StatusID;
	DELETE FROM StatusSortOrder WHERE StatusSortOrder.StatusID = StatusID;
	DELETE FROM StatusTypes WHERE StatusTypes.StatusID = StatusID;
END//

DELIMITER ;

-- Seed data: the first account is admin / admin (administrator and manager).
INSERT INTO Users (Username, PasswordHash, IsManager, IsAdministrator) VALUES ('admin', '21232F297A57A5A743894A0E4A801FC3', 1, 1);
INSERT INTO TaskLists (TaskListName) VALUES ('General');
INSERT INTO TaskListUsers (TaskListID, UserID) VALUES (1, 1);
INSERT INTO StatusTypes (Description, FontFlags, Value) VALUES
	('Open', '<Font color="#000000">', 1),
	('In Progress', '<Font color="#0000CC">', 2),
	('Closed', '<Font color="#888888">', 3);
INSERT INTO Categories (Description, IconUrl) VALUES ('General', 'images/blank.gif'), ('Bug', 'images/blank.gif');
INSERT INTO Settings (NotificationEmail) VALUES ('');
