public enum eMonsterIdleType
{
	/// <summary>
	/// Normal is 0; only two bosses have an idle type of their own.
	/// </summary>
	Normal,								/**< 通常.				*/
	BossRadiowaveTV,					/**< オフィス・ラジオ波TV		*/
	BossRadiowaveSuperStar,				/**< オフィス・ラジオ波SUPERSTAR	*/
}
