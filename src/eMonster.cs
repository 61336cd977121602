/// <summary>
/// Boss_11's number is a stage: from it on, each 10 stages count one more of the ten showdowns
/// (zombie IDs 101, 111, ... 191), and the lobby takes that path only from stage 170.
/// </summary>
public enum eMonster
{
	Boss_11 = 170,
}
