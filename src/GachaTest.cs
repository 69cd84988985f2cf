// Own code: GachaTest, the earlier name of the collection gacha (CollectionRoulette); Prize holds its RouletteList.
// A join, not a second class: GachaTest.RouletteList is CollectionRoulette.RouletteList.
global using GachaTest = CollectionRoulette;
