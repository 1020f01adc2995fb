-- SpreadsheetWebIO database (SQLite)
CREATE TABLE Applications (
    intApplicationId INTEGER PRIMARY KEY,
    strApplicationName TEXT NOT NULL,
    strApplicationKey TEXT NOT NULL UNIQUE,
    bitStatus INTEGER NOT NULL DEFAULT 1,
    bitDisableCache INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE Users (
    intUserId INTEGER PRIMARY KEY,
    strUserName TEXT NOT NULL UNIQUE,
    strPassword TEXT NOT NULL,
    intRoleId INTEGER
);

-- the links that a role holds, e.g. ViewAllData
CREATE TABLE RoleRestrictions (
    intRoleId INTEGER NOT NULL,
    strLinkName TEXT NOT NULL
);

-- saved records of an application and the user who saved them
CREATE TABLE Records (
    intRecordId INTEGER PRIMARY KEY,
    intApplicationId INTEGER NOT NULL REFERENCES Applications,
    strUserName TEXT NOT NULL
);

CREATE TABLE RecordValues (
    intRecordId INTEGER NOT NULL REFERENCES Records,
    strFieldName TEXT NOT NULL,
    strValue TEXT
);

CREATE TABLE WebServiceLog (
    intLogId INTEGER PRIMARY KEY,
    strOperation TEXT NOT NULL,
    strUsername TEXT,
    strDescription TEXT,
    bitError INTEGER NOT NULL,
    bitSuccess INTEGER NOT NULL,
    dtLogDate TEXT NOT NULL
);
