using UnityEngine;

#region ENUM_TYPE
public enum NOTE_TYPE
{
    NORMAL,
    LONG_MIDDLE,
    LONG_START,
    LONG_END,
}

public enum E_InputType
{
    TOUCH_SREEN,
    KEYBOARD,
}

public enum SERVER_TYPE
{
    DEVELOP,
}

/// <summary>
/// Explicit values start at 1, so 0 is not a valid OS.
/// </summary>
public enum OS_TYPE
{
    IOS = 1,
    ANDROID = 2,
}
    
public enum USER_TYPE
{
	ME,
	ENEMY,
	COUNT,
}

/// <summary>
/// Each value equals its key count, so an int cast gives the number of keys.
/// </summary>
public enum KEY_TYPE
{
    NONE = 0,
    _3KEY = 3,
    _4KEY = 4,
    _5KEY = 5,
    MAX = 6,
}

/// <summary>
/// Zero-based, so KEY_5 is 4.
/// </summary>
public enum KEY_INDEX
{
    KEY_1,
    KEY_2,
    KEY_3,
    KEY_4,
    KEY_5,
}

public enum GAME_MODE
{
    UNKNOWN = -1,
    ALBUM, // 싱글모드
    MULTI, // 대전모드
    SINGLE = ALBUM,
}

public enum BOAST_TYPE
{
    GRAPH, // 그래프
    RESULT, // 결과 
}

public enum LANGUAGE
{
	NONE,
	KOREAN,
	ENGLISH,
	JAPANESE,   // 일본
	GERMAN,     // 독일
	ITALIAN,    // 이탈리아
	SPANISH,    // 스페인
	FRENCH,     // 프랑스
	INDONESIAN, // 인도네시아
	PORTUGUESE, // 포르투갈
	VIETNAMESE, // 베트남
	TURKISH,    // 터키
	THAI,       // 태국
	RUSSIAN,    // 러시아
	INDIAN,     // 인도
	SCHINESE,   // 중국(간체)
	TCHINESE,   // 중국(번체)
	NULL = NONE,
}

public enum LANGUAGE2
{
    KOREAN,     //한국어
    CHINESE,    //中文
    ENGLISH,    //영어
}

public enum BGM_INDEX
{
    BASE,
    RESULT,
}

public enum SOUND_INDEX
{
    TITLE_DISK_MOVE,        //디스크슬롯 회전
	TITLE_DISK_SELECT,      //디스크슬롯 선택
    POPUP_OPEN,
    POPUP_CLOSE,
    BUTTON_BASE,            //일반 버튼 클릭
    GAME_START,
    BUTTON_BACK,
    READY_MUSIC_CHANGE,     //레디 커버 변경 (원래는 move)
    READY_SELECT_ITEM,      //레디 아이템 선택
    FEVER_START,                
	FEVER_END,
    COMBO_0,
	COMBO_1,
	COMBO_2,
    RESULT_FAIL_LIGHT,              //광기의 실패
    RESULT_WIN,
    RESULT_LOSE,
    RESULT_SCORE,                   //결과 스코어 집계
    RESULT_MARKER,                  //결과 최고콤보
    RANDOM_REWARD0,
    RANDOM_REWARD1,
    COMBO_BEGINNER = COMBO_0,
}

/// <summary>
/// COUNT follows the last mode and equals the number of modes.
/// </summary>
public enum MODE_INDEX
{
	//(lobby 에서 메뉴 순서 따름)
    STAGE,
    ARCADE,
    TOSS,
    ALBUM,
    COUNT,
}

public enum RESULT_TEXT
{
    TOTAL_SCORE ,
	jam,
    EXCELLENT ,
    GREAT ,
    GOOD ,
    MISS ,
    COMBO ,
    COUNT ,
}

/// <summary>
/// COUNT equals the number of change kinds; new kinds go before it.
/// </summary>
public enum JUDGE_CHANGE_TYPE
{
    MISS_TO_GOOD,   //기획에 따라 Bad -> Miss로 변경
    GOOD_TO_GREAT,  //기획에 따라 Excellent -> Great 으로 변경
    GREAT_TO_EXCELLENT,    //기획에 따라 Perfect -> Excellent로변경
    COUNT,
}

/// <summary>
/// Runs from JAM = 0 to MISS; UNKNOWN = -1 lies outside that range.
/// </summary>
public enum JUDGE_GRADE
{
	UNKNOWN = -1,
	JAM = 0,
	EXCELLENT,
	GREATE,
	GOOD,
	MISS,
	COUNT,
}

/// <summary>
/// Values run from STAR = 1 to E = 9 with no 0, so 0 is never a valid grade.
/// </summary>
public enum GAME_SCORE_GRADE
{
	UNKNOWN = -1,
	STAR = 1,
	SSS = 2,
	SS = 3,
	S = 4,
	A = 5,
	B = 6,
	C = 7,
	D = 8,
	E = 9,	
}

// 스킨종류
public enum SKIN_TYPE
{
	BASE,
	DRAGON,		//화룡점정 노트
	RAINBOW,		//무지개 노트
	SNOW,		//눈꽃 노트
}

/// <summary>
/// Values are explicit with gaps; reordering members does not change them.
/// </summary>
public enum SHOP_ITEM_TYPE
{
	DIAMOND = 1,	//다이아몬드
	DISC = 3,	//디스크
	SKIN = 11,	//스킨
	SKIN_PACKAGE = 12,	//스킨 패키지 
	PACKAGE = 13, 		//깅짜 패키지 상품
}

public enum SHOP_TAB
{
	DIAMOND, //다이아몬드
	DISC, //디스크
	SKIN, //스킨
	EVENT_PACKAGE, //이벤트 패키지
	FREEDIA, //무료보석
}

public enum SEARCH_TYPE
{   
    LEVEL,
    TITLE,
    ARTIST,
}

public enum POPUP_TYPE
{
    NONE,
    BASE,
    PRICE,
    INPUT,
    MUSICIAN_INFO_SHOP,
    MUSICIAN_INFO_MYROOM,
    INFO,
    VIP_INFO,
    CLAUSE,
    APP_QUIT,
    IMAGE,
    // popup-data ids for OpenPopup(POPUP_TYPE, ...), not kinds
    POPUP_PURCHASE = 19,
    POPUP_GOTO_BUY_DIAMOND = 66,
    POPUP_NETWORKERROR69 = 69,
    CONNECT_FAIL = 76,
    POPUP_NETWORKERROR77 = 77,
    POPUP_RELOAD = 50,
}

public enum GameDataType
{
    Popup = 0,
   
}

public enum ALBUM_TAB
{
    ALL,        // "전체곡" 앨범
    NEW,        // "신곡" 앨범
    MY_ALBUM,   // "내 앨범" 앨범
}

public enum DIFFICULTY_TYPE
{
    NONE,
    EASY,
    NORMAL,
    HARD,
    MAX,
}

public enum LOADING_STATE
{
    NONE,
    LOADING_PATCH_INFO,
    LOADING_PATCH,
    COMPLETE_PATCH,
    LOADING_IMG,
    COMPLETE_IMG,
    COMPLETE_ALL,
}

public enum SKILL_TIME
{
    START,
    CONDITIONAL,
    END,
}

public enum SKILL_TYPE
{
    HEALTH,
    JUDGE,
    NOTE,
}

/// <summary>
/// NONE = -1 keeps NOTE at 0, so COUNT equals the number of real parts.
/// </summary>
public enum SKIN_PARTS
{
    NONE = -1,
    NOTE = 0,
    JUDGEMENT,
    BG,
    FEVER,
    TOUCH,
    COUNT,
    // after the parts, so ToString() keeps the part names
    MAX = COUNT,
    NUM = COUNT,
    NOTE_LINE = NOTE,
    FEVER_TIME_AFTER = BG,
    FEVER_UI_AFTER = FEVER,
}

public enum TRACK_TYPE
{
    TEMPO,
    SPEED,
    NOTE,
    AUTONOTE,
    MAX,
}
#endregion
