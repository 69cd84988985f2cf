-- Master database (read only by the game): src/Resources/database.bytes, built by build_databases.py.
-- Tables and columns as the Mst_* classes in ORMAccessMst.cs map them and its queries use them.
-- price_type: 0 coin, other diamond (BirdShop, DecorationShopManager).
-- item_type, sale_type: 1 diamond, 2 coin (ORMAccessMst.ItemType; CatStatusWindow SellDiamond = 1).

-- Birds. image_id is the bird's own number (UnlockManager looks the owned bird up by it).
-- size is the adult scale in percent (MainManager.NewHamsterScale turns it into state04).
-- stage_no: >= 0 the stage whose clear unlocks it (0 = the starting bird), negative = ORMAccessMst.SpecialStageNo
-- (-1 event only, -2 purchase, -3 mix: condition_patterns1 is the per-mille chance, -8 shop, -10 gacha).
-- skill_id / skill_score_id are 1-based rows of mst_skill; description and detail are text-table keys.
CREATE TABLE mst_cat (
	id INTEGER PRIMARY KEY,
	name TEXT,
	name_en TEXT,
	image_id INTEGER,
	pattern_id INTEGER,
	size INTEGER,
	need_stroke INTEGER,
	need_eat INTEGER,
	skill_id INTEGER,
	skill_score_id INTEGER,
	skill_value INTEGER,
	stage_no INTEGER,
	condition_patterns1 INTEGER,
	condition_patterns1_value INTEGER,
	condition_patterns2 INTEGER,
	condition_patterns2_value INTEGER,
	condition_patterns3 INTEGER,
	condition_patterns3_value INTEGER,
	description TEXT,
	detail TEXT,
	price_type INTEGER,
	price INTEGER,
	sale_type INTEGER,
	sale_price INTEGER
);
INSERT INTO mst_cat (id, name, name_en, image_id, pattern_id, size, need_stroke, need_eat, skill_id, skill_score_id, skill_value, stage_no,
	condition_patterns1, condition_patterns1_value, condition_patterns2, condition_patterns2_value, condition_patterns3, condition_patterns3_value,
	description, detail, price_type, price, sale_type, sale_price) VALUES
	(1, '文鳥', 'Java Sparrow', 1, 1, 100, 10, 5, 1, 4, 10, 0, 0, 0, 0, 0, 0, 0, 'CatDescription1', 'CatDetail1', 0, 100, 2, 50),
	(2, 'セキセイインコ', 'Budgerigar', 2, 1, 100, 15, 8, 2, 4, 10, 5, 0, 0, 0, 0, 0, 0, 'CatDescription2', 'CatDetail2', 0, 200, 2, 100),
	(3, 'オカメインコ', 'Cockatiel', 3, 1, 120, 20, 10, 3, 5, 15, 10, 0, 0, 0, 0, 0, 0, 'CatDescription3', 'CatDetail3', 0, 300, 2, 150),
	(4, 'ジュウシマツ', 'Bengalese Finch', 4, 1, 90, 25, 12, 1, 5, 15, 20, 0, 0, 0, 0, 0, 0, 'CatDescription4', 'CatDetail4', 0, 400, 2, 200),
	(5, 'カナリア', 'Canary', 5, 1, 100, 30, 15, 2, 6, 20, -2, 0, 0, 0, 0, 0, 0, 'CatDescription5', 'CatDetail5', 1, 10, 1, 1),
	(6, 'コザクラインコ', 'Lovebird', 6, 1, 110, 30, 15, 3, 6, 20, -8, 0, 0, 0, 0, 0, 0, 'CatDescription6', 'CatDetail6', 0, 1000, 2, 300),
	(7, 'キンカチョウ', 'Zebra Finch', 7, 1, 90, 30, 15, 1, 4, 20, -8, 0, 0, 0, 0, 0, 0, 'CatDescription7', 'CatDetail7', 1, 30, 2, 300),
	(8, 'ボタンインコ', 'Masked Lovebird', 8, 2, 110, 40, 20, 2, 5, 25, -3, 50, 0, 0, 0, 0, 0, 'CatDescription8', 'CatDetail8', 1, 50, 1, 2),
	(9, 'ヨウム', 'Grey Parrot', 9, 2, 130, 50, 25, 3, 6, 30, -1, 0, 0, 0, 0, 0, 0, 'CatDescription9', 'CatDetail9', 1, 80, 1, 3),
	(10, 'オウム', 'Cockatoo', 10, 2, 130, 50, 25, 1, 6, 30, -10, 0, 0, 0, 0, 0, 0, 'CatDescription10', 'CatDetail10', 1, 100, 1, 5);

-- Player levels: star is the stage stars needed for level id; the reward is item_num of item_type.
CREATE TABLE mst_level (
	id INTEGER PRIMARY KEY,
	star INTEGER,
	item_type INTEGER,
	item_num INTEGER
);
INSERT INTO mst_level (id, star, item_type, item_num) VALUES
	(1, 0, 2, 0),
	(2, 3, 2, 100),
	(3, 8, 1, 1),
	(4, 15, 2, 200),
	(5, 24, 1, 2),
	(6, 35, 2, 300),
	(7, 48, 1, 3),
	(8, 63, 2, 500);

-- Bird skills in the puzzle: type ORMAccessMst.SkillType (1 random, 2 choose, 3 score),
-- block ORMAccessMst.SkillBlock (1 one .. 5 bomb), change = blocks changed, power = score percent,
-- time = cool-down in minutes.
CREATE TABLE mst_skill (
	id INTEGER PRIMARY KEY,
	type INTEGER,
	change INTEGER,
	block INTEGER,
	power INTEGER,
	time INTEGER,
	description TEXT,
	description_en TEXT
);
INSERT INTO mst_skill (id, type, change, block, power, time, description, description_en) VALUES
	(1, 1, 3, 2, 0, 30, 'ランダムに3個のブロックを＋ブロックに変える', 'Turns 3 random blocks into plus blocks'),
	(2, 2, 1, 5, 0, 60, '選んだブロックを爆弾ブロックに変える', 'Turns the chosen block into a bomb'),
	(3, 1, 2, 3, 0, 45, 'ランダムに2個のブロックを縦ラインブロックに変える', 'Turns 2 random blocks into vertical line blocks'),
	(4, 3, 0, 0, 110, 0, 'スコアが10%アップ', 'Score +10%'),
	(5, 3, 0, 0, 120, 0, 'スコアが20%アップ', 'Score +20%'),
	(6, 3, 0, 0, 130, 0, 'スコアが30%アップ', 'Score +30%');

-- Breeding odds: probabilityN (percent) goes with born_idN.
CREATE TABLE mst_mix (
	id INTEGER PRIMARY KEY,
	probability1 INTEGER,
	probability2 INTEGER,
	probability3 INTEGER,
	probability4 INTEGER,
	probability5 INTEGER,
	born_id1 INTEGER,
	born_id2 INTEGER,
	born_id3 INTEGER,
	born_id4 INTEGER,
	born_id5 INTEGER
);
INSERT INTO mst_mix (id, probability1, probability2, probability3, probability4, probability5, born_id1, born_id2, born_id3, born_id4, born_id5) VALUES
	(1, 40, 30, 20, 8, 2, 1, 2, 3, 4, 8),
	(2, 40, 30, 20, 8, 2, 2, 3, 4, 6, 8),
	(3, 35, 30, 20, 10, 5, 3, 4, 6, 7, 8);

-- Coins for clearing stage id with one, two or three stars.
CREATE TABLE mst_stage_coin (
	id INTEGER PRIMARY KEY,
	star1 INTEGER,
	star2 INTEGER,
	star3 INTEGER
);
INSERT INTO mst_stage_coin (id, star1, star2, star3) VALUES
	(1, 10, 20, 30),
	(2, 10, 20, 30),
	(3, 15, 25, 40),
	(4, 15, 25, 40),
	(5, 20, 30, 50),
	(6, 20, 30, 50),
	(7, 25, 40, 60),
	(8, 25, 40, 60),
	(9, 30, 50, 80),
	(10, 30, 50, 80);

-- Cage training: exp is the threshold to leave level id (ascending), stamina the stamina of that level,
-- item_type / item_num the reward for leaving it.
CREATE TABLE mst_training (
	id INTEGER PRIMARY KEY,
	exp INTEGER,
	stamina INTEGER,
	item_type INTEGER,
	item_num INTEGER
);
INSERT INTO mst_training (id, exp, stamina, item_type, item_num) VALUES
	(1, 10, 3, 2, 50),
	(2, 30, 3, 2, 100),
	(3, 60, 4, 1, 1),
	(4, 100, 4, 2, 150),
	(5, 150, 5, 1, 2),
	(6, 210, 5, 2, 200),
	(7, 280, 6, 1, 3),
	(8, 360, 6, 2, 300),
	(9, 450, 7, 1, 5),
	(10, 550, 8, 2, 500);

-- Collection items: condition ORMAccessMst.ConditionType (1 stage), condition_value, description a text-table key.
CREATE TABLE mst_collection (
	id INTEGER PRIMARY KEY,
	condition INTEGER,
	condition_value INTEGER,
	description TEXT
);
INSERT INTO mst_collection (id, condition, condition_value, description) VALUES
	(1, 1, 1, 'Collection1'),
	(2, 1, 2, 'Collection2'),
	(3, 1, 3, 'Collection3'),
	(4, 1, 5, 'Collection4'),
	(5, 1, 7, 'Collection5'),
	(6, 1, 10, 'Collection6');

-- Race rivals: at least three per difficulty (GetRaceMst_RivalList draws three at random).
-- head_item / clothes_item / face_item are mst_accessory ids.
CREATE TABLE mst_race_rival (
	id INTEGER PRIMARY KEY,
	difficult INTEGER,
	cpu_level INTEGER,
	head_item INTEGER,
	clothes_item INTEGER,
	face_item INTEGER,
	speed INTEGER,
	gluttonous INTEGER,
	stamina INTEGER,
	guts INTEGER
);
INSERT INTO mst_race_rival (id, difficult, cpu_level, head_item, clothes_item, face_item, speed, gluttonous, stamina, guts) VALUES
	(1, 1, 1, 0, 0, 0, 10, 10, 10, 10),
	(2, 1, 1, 1, 0, 0, 12, 8, 10, 10),
	(3, 1, 2, 0, 1, 0, 10, 12, 8, 10),
	(4, 1, 2, 0, 0, 1, 8, 10, 12, 12),
	(5, 2, 3, 1, 1, 0, 20, 18, 20, 18),
	(6, 2, 3, 2, 0, 1, 22, 20, 18, 20),
	(7, 2, 4, 0, 2, 1, 18, 22, 20, 22),
	(8, 2, 4, 1, 1, 1, 20, 20, 22, 20),
	(9, 3, 5, 2, 2, 1, 32, 30, 30, 28),
	(10, 3, 5, 2, 1, 2, 30, 32, 28, 30),
	(11, 3, 6, 1, 2, 2, 34, 28, 32, 30),
	(12, 3, 6, 2, 2, 2, 32, 32, 32, 32);

-- Accessory stats by type (15 head, 16 body, 17 face: ORMAccess.CategoryType), id and level 1-10.
CREATE TABLE mst_accessory (
	type INTEGER,
	id INTEGER,
	level INTEGER,
	speed INTEGER,
	gluttonous INTEGER,
	stamina INTEGER,
	guts INTEGER,
	PRIMARY KEY (type, id, level)
);
WITH RECURSIVE lv(level) AS (SELECT 1 UNION ALL SELECT level + 1 FROM lv WHERE level < 10)
INSERT INTO mst_accessory (type, id, level, speed, gluttonous, stamina, guts)
	SELECT 15, 1, level, level, 0, 0, 0 FROM lv UNION ALL
	SELECT 15, 2, level, level, 0, 0, level FROM lv UNION ALL
	SELECT 16, 1, level, 0, 0, level, 0 FROM lv UNION ALL
	SELECT 16, 2, level, 0, level, level, 0 FROM lv UNION ALL
	SELECT 17, 1, level, 0, level, 0, 0 FROM lv UNION ALL
	SELECT 17, 2, level, level, 0, 0, level FROM lv;

-- Cage decorations. The shop lists rows with delete_flag 0 plus those whose event_id is the current
-- event (EventRankingManager.EventDesignNo, 1-7), ordered by sort_id. Sizes are in cage pixels.
CREATE TABLE mst_decoration (
	id INTEGER PRIMARY KEY,
	name_jp TEXT,
	name TEXT,
	price_type INTEGER,
	price INTEGER,
	sale_type INTEGER,
	sale_price INTEGER,
	size_x INTEGER,
	size_y INTEGER,
	collider_x INTEGER,
	collider_y INTEGER,
	collider_size_x INTEGER,
	collider_size_y INTEGER,
	wallYTopGap INTEGER,
	wallYUnderGap INTEGER,
	wallXLeftGap INTEGER,
	wallXRightGap INTEGER,
	appealRibbon INTEGER,
	sound INTEGER,
	animation INTEGER,
	delete_flag INTEGER,
	event_id INTEGER,
	sort_id INTEGER
);
INSERT INTO mst_decoration (id, name_jp, name, price_type, price, sale_type, sale_price, size_x, size_y, collider_x, collider_y,
	collider_size_x, collider_size_y, wallYTopGap, wallYUnderGap, wallXLeftGap, wallXRightGap, appealRibbon, sound, animation,
	delete_flag, event_id, sort_id) VALUES
	(1, '植木鉢', 'Flower Pot', 0, 300, 2, 100, 120, 140, 0, -20, 100, 100, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1),
	(2, 'ベンチ', 'Bench', 0, 500, 2, 150, 200, 120, 0, -10, 180, 80, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2),
	(3, '噴水', 'Fountain', 1, 20, 2, 300, 220, 220, 0, -30, 180, 150, 20, 0, 0, 0, 1, 1, 1, 0, 0, 3),
	(4, '街灯', 'Street Lamp', 0, 800, 2, 200, 80, 260, 0, -100, 60, 60, 40, 0, 0, 0, 0, 0, 1, 0, 0, 4),
	(5, 'オルゴール', 'Music Box', 1, 30, 1, 1, 120, 120, 0, -10, 100, 90, 0, 0, 0, 0, 2, 1, 1, 0, 0, 5),
	(6, '鳥の置物', 'Bird Figure', 0, 1000, 2, 300, 100, 150, 0, -25, 90, 100, 0, 0, 0, 0, 0, 0, 0, 0, 0, 6),
	(7, 'イベントの旗', 'Event Flag', 1, 50, 1, 2, 100, 200, 0, -60, 60, 80, 30, 0, 0, 0, 1, 0, 1, 1, 1, 7);

-- Bird effects sold in the cage shop.
CREATE TABLE mst_effect (
	id INTEGER PRIMARY KEY,
	name_jp TEXT,
	name TEXT,
	price_type INTEGER,
	price INTEGER
);
INSERT INTO mst_effect (id, name_jp, name, price_type, price) VALUES
	(1, 'キラキラ', 'Sparkle', 0, 500),
	(2, 'ハート', 'Hearts', 0, 800),
	(3, '音符', 'Notes', 1, 20),
	(4, '虹', 'Rainbow', 1, 50);

-- Sales: the game takes its sale list from the server (SaleManager.MstSaleList); no query reads this table.
CREATE TABLE mst_sale (
	id INTEGER PRIMARY KEY,
	active_flag INTEGER,
	scene INTEGER,
	sales_img INTEGER,
	item_info TEXT,
	before INTEGER,
	after INTEGER,
	conditions_1 INTEGER,
	conditions_1_num INTEGER,
	conditions_2 INTEGER,
	conditions_2_num INTEGER,
	forcing INTEGER,
	need_ver INTEGER,
	sale_time INTEGER,
	title_jp TEXT,
	title_en TEXT,
	start_time INTEGER,
	end_time INTEGER
);
