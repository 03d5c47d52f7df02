/// <summary>
/// Keys for per-level story texts, numbered in order from Cabin1 = 0: five Cabin, ten Club, eleven
/// Sewers, ten Subway and twelve Shantytown entries; inserting a member shifts every later value.
/// </summary>
public enum StoryLocalizedID
{
    Cabin1,
	Cabin2,
	Cabin3,
	Cabin4,
	Cabin5,

    Club1,
	Club2,
	Club3,
	Club4,
	Club5,
	Club6,
	Club7,
	Club8,
	Club9,
	Club10,

    Sewers1,
	Sewers2,
	Sewers3,
	Sewers4,
	Sewers5,
	Sewers6,
	Sewers7,
	Sewers8,
	Sewers9,
	Sewers10,
    Sewers11,

    Subway1,
	Subway2,
	Subway3,
	Subway4,
	Subway5,
	Subway6,
	Subway7,
	Subway8,
	Subway9,
	Subway10,
    
    Shantytown1,
	Shantytown2,
	Shantytown3,
	Shantytown4,
	Shantytown5,
	Shantytown6,
	Shantytown7,
	Shantytown8,
	Shantytown9,
	Shantytown10,
	Shantytown11,
	Shantytown12,
}
