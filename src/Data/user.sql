-- User save database: src/Resources/user.bytes, built by build_databases.py. SimpleSQLManager copies it to
-- the persistent data folder on first run; the game then writes it through ORMAccess and ORMAccessDeviceId.
-- Written by hand, not with CreateTable<T>: the [PrimaryKey] on Tbl_User_Item.category_id and
-- Tbl_Stage.Game_Mode would allow one row per category or mode, and the game keeps many.

-- One row per owned bird or item. Column order as the positional INSERT in ORMAccess.InsertDataItem needs:
-- category_id, item_id, use_flag, name, state01..state10. A row is found by (category_id, item_id, state03).
CREATE TABLE Tbl_User_Item (
	category_id INTEGER NOT NULL,
	item_id INTEGER NOT NULL,
	use_flag INTEGER NOT NULL DEFAULT -1,
	name TEXT DEFAULT '',
	state01 INTEGER DEFAULT 0,
	state02 INTEGER DEFAULT 0,
	state03 INTEGER DEFAULT 0,
	state04 INTEGER DEFAULT 0,
	state05 INTEGER DEFAULT 0,
	state06 INTEGER DEFAULT 0,
	state07 INTEGER DEFAULT 0,
	state08 INTEGER DEFAULT 0,
	state09 INTEGER DEFAULT 0,
	state10 INTEGER DEFAULT 0
);
CREATE INDEX Tbl_User_Item_key ON Tbl_User_Item (category_id, item_id, state03);

-- Stage progress, many rows per Game_Mode (100 = created stages). Column order as the positional INSERTs need.
CREATE TABLE Tbl_Stage (
	Game_Mode INTEGER NOT NULL,
	Stage_Id INTEGER NOT NULL,
	Stage_Data INTEGER DEFAULT 0
);

-- Key-value stores: one value per Id.
CREATE TABLE Tbl_Data_Int (
	Id INTEGER PRIMARY KEY,
	Data INTEGER DEFAULT 0
);
CREATE TABLE Tbl_Data_Str (
	Id INTEGER PRIMARY KEY,
	Data TEXT DEFAULT ''
);
-- ORMAccess.GetDataInt(int) reads Tbl_Data: the same rows as Tbl_Data_Int.
CREATE VIEW Tbl_Data AS SELECT Id, Data FROM Tbl_Data_Int;

-- Score history, appended by ORMAccess.UpdateDataScore (Score, Name, CountryCode, InsertTime).
CREATE TABLE Tbl_Score (
	Score INTEGER,
	Name TEXT,
	CountryCode TEXT,
	InsertTime TEXT
);

-- The device id, row id = 1 (ORMAccessDeviceId).
CREATE TABLE tbl_device_id (
	id INTEGER PRIMARY KEY,
	device_id TEXT
);
