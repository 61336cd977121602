/**
 * 実績項目.
 */
public enum eAchieveItem
{
	/// <summary>
	/// Tens digit picks the category, units digit the tier, so Kill_B is 800012.
	/// </summary>
	Composite_A = 800001,
	Composite_B = 800002,
	Composite_C = 800003,

	Kill_A      = 800011,
	Kill_B      = 800012,
	Kill_C      = 800013,
	
	Launch_A    = 800021,
	Launch_B    = 800022,
	Launch_C    = 800023,
	
	PlayTime_A  = 800031,
	PlayTime_B  = 800032,
	PlayTime_C  = 800033,
}
