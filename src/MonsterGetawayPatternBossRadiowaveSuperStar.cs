/// <summary>
/// Radiowave Super Star: no specials; it flees like a plain monster.
/// </summary>
public class MonsterGetawayPatternBossRadiowaveSuperStar : MonsterGetawayPatternNormal
{
	public MonsterGetawayPatternBossRadiowaveSuperStar() { }
}
