/// <summary>
/// 업적, 특별한 트리거 처리 필요...Mission 용도
/// 클래스를 상속
/// </summary>
public class AchievementBase
{
	public AchievementBase()
	{
		
	}
	
	/// <summary>
	/// create maps each value to its subclass.
	/// </summary>
	public enum AC_TYPE
	{
		UNLOCKTURN,			// 앨범의 턴을 보고.
		SKIN,				// 스킨 갯수
		MULTI,				// 대결 승리 횟수
		PLAYMUSIC,			// 특정 곡을 클리어하면 업적발동.
		GRADE,				// 곡 평가로 처리
	}
	
	/// <summary>
	/// An unmatched type returns null. Subclasses override Execute; the base only logs.
	/// </summary>
	public static AchievementBase create(AC_TYPE type)
	{
		AchievementBase achievement = null;
		switch(type)
		{
		case AC_TYPE.UNLOCKTURN:
			achievement = new AchievementUnlockTurn();
			break;
		case AC_TYPE.SKIN:
			achievement = new AchievementSkin();
			break;
		case AC_TYPE.MULTI:
			achievement = new AchievementMulti();
			break;
		case AC_TYPE.PLAYMUSIC:
			achievement = new AchievementPlayMusic();
			break;
		case AC_TYPE.GRADE:
			achievement = new AchievementGrade();
			break;
		}
		
		return achievement;
	}
	public virtual void Execute()
	{
		UnityEngine.Debug.Log("Base Execute");
	}
}
