-- Schema of RsnK.mdb for the Jet stand-in (an SQLite file): sqlite3 RsnK.mdb < RsnK.sql
-- AttMdb lists the map generations; each Identity names a table MAP_VIEW<Identity>.
-- The extent is in centimetres of the zone 座標系; 登録範囲TOP is the lower Y.
CREATE TABLE MAP_INSTALL (CODE INT, 名称 TEXT);
CREATE TABLE AttMdb (Identity TEXT);
CREATE TABLE MAP_VIEW01 (CODE INT, 統廃合CODE INT, 座標系 SMALLINT,
    登録範囲LEFT INT, 登録範囲TOP INT, 登録範囲RIGHT INT, 登録範囲BOTTOM INT);
INSERT INTO AttMdb (Identity) VALUES ('01');
