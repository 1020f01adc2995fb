-- sample rows for the start command and the tests
INSERT INTO Applications VALUES (1, 'Sales Calculator', 'sales-key', 1, 0);
INSERT INTO Applications VALUES (2, 'Retired Calculator', 'retired-key', 0, 0);

-- admin's role holds ViewAllData, clerk's does not
INSERT INTO Users VALUES (1, 'admin', 'admin-pass', 1);
INSERT INTO Users VALUES (2, 'clerk', 'clerk-pass', 2);
INSERT INTO RoleRestrictions VALUES (1, 'ViewAllData');
INSERT INTO RoleRestrictions VALUES (2, 'EditData');

INSERT INTO Records VALUES (1, 1, 'admin');
INSERT INTO Records VALUES (2, 1, 'clerk');
INSERT INTO Records VALUES (3, 1, 'admin');
INSERT INTO RecordValues VALUES (1, 'Region', 'North');
INSERT INTO RecordValues VALUES (1, 'Amount', '100');
INSERT INTO RecordValues VALUES (1, 'Cells', '<MergedSavingCells><Cells><MergedSavingCell><Value>3</Value></MergedSavingCell><MergedSavingCell><Value>10</Value></MergedSavingCell></Cells></MergedSavingCells>');
INSERT INTO RecordValues VALUES (2, 'Region', 'South');
INSERT INTO RecordValues VALUES (2, 'Amount', '40');
INSERT INTO RecordValues VALUES (2, 'Cells', '<MergedSavingCells><Cells><MergedSavingCell><Value>5</Value></MergedSavingCell><MergedSavingCell><Value>2</Value></MergedSavingCell></Cells></MergedSavingCells>');
INSERT INTO RecordValues VALUES (3, 'Region', 'North');
INSERT INTO RecordValues VALUES (3, 'Amount', '60');
INSERT INTO RecordValues VALUES (3, 'Cells', '<MergedSavingCells><Cells><MergedSavingCell><Value>4</Value></MergedSavingCell><MergedSavingCell><Value>6</Value></MergedSavingCell></Cells></MergedSavingCells>');
