/// <summary>
/// Score grades of UserInfo.GetGradeByScore: R1 + the index of the first rank_ser row met, so
/// R1..R9 are GAME_SCORE_GRADE STAR..E (sprites Rank0..Rank8) and rank_ser holds MAX - 1 = 9
/// rows, best first. NONE (0) when no row is met.
/// </summary>
public enum RANK_TYPE
{
	NONE = 0,
	R1,
	R2,
	R3,
	R4,
	R5,
	R6,
	R7,
	R8,
	R9,
	MAX,
}
