#!/usr/bin/env python3
"""Builds the game's SQLite database assets from the SQL sources beside this script.

Run by hand after changing a .sql file, then commit the output:
    python3 src/Data/build_databases.py
Each <name>.sql becomes src/Resources/<asset>.bytes (a TextAsset the game loads by name).
"""
import os
import sqlite3

HERE = os.path.dirname(os.path.abspath(__file__))
RESOURCES = os.path.normpath(os.path.join(HERE, "..", "Resources"))

# SQL source -> asset name (the TextAsset name the scene gives SimpleSQLManager.databaseFile).
ASSETS = {
    "master.sql": "database",   # ORMAccessMst.database and the master SimpleSQLManager
    "user.sql": "user",         # the user save database (ORMAccess, ORMAccessDeviceId)
    "hamster.sql": "hamster",   # the older app's database (ORMAccessHamster)
}


def build(sql_name, asset_name):
    with open(os.path.join(HERE, sql_name), encoding="utf-8") as f:
        script = f.read()
    path = os.path.join(RESOURCES, asset_name + ".bytes")
    if os.path.exists(path):
        os.remove(path)
    db = sqlite3.connect(path)
    db.executescript(script)
    db.commit()
    db.execute("VACUUM")
    db.close()
    print(path)


def main():
    os.makedirs(RESOURCES, exist_ok=True)
    for sql_name, asset_name in ASSETS.items():
        build(sql_name, asset_name)


if __name__ == "__main__":
    main()
