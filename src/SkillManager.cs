/*
 * Holds judgement timing windows and skill values for one play. The constructor converts each time
 * window into tune units with timePerTune and widens the first two windows when the perfect item
 * is active. O2Judgement reads the windows and the middle-note count, and O2Life reads health.
 */
using UnityEngine;
using BRIVONOR;

public class SkillManager
{
    public delegate void OnItemEnd ( int index );

    /// <summary>
    /// Ascending windows in the same unit as timePerTune.
    /// </summary>
    public float[] JUDGEMENT_TIME = new float[] { 0.04f, 0.08f, 0.16f, 0.18f, 0.2f };

    public float health = 0;
    public int oneTouchCount = 0;
    public float[] JUDGEMENT_TUNE; // 프렛보드에 판정 부분
    public float judgeExtention = 0.0f;
    public int[] judgeChangeCount = { 0, 0, 0 }; // 체인지 판정
    public bool isRevival = false;
	public int ignoreMidnoteCount = 3;


    private bool[] _isOneTouch;
    private JudgementDelegate _judgementDelegate;

    public SkillManager ( int keyCount , float timePerTune , JudgementDelegate judgementDelegate ) {
        if ( Singleton<ConsumableItemInfo>.I.GetIsPerfect() ) {     
            // Must run before the tune conversion below so the widened windows carry into
            // JUDGEMENT_TUNE.
            JUDGEMENT_TIME[ 0 ] = 0.08f;
            JUDGEMENT_TIME[ 1 ] = 0.12f;
        }

        _judgementDelegate = judgementDelegate;
        _isOneTouch = new bool[ keyCount ];
        JUDGEMENT_TUNE = new float[ JUDGEMENT_TIME.Length ];
        
        for(int i = 0 ; i < JUDGEMENT_TUNE.Length ; i++){
            // Example: with timePerTune 0.01, the 0.04 window becomes 4 and 0.18 becomes 18.
            JUDGEMENT_TUNE[ i ] = JUDGEMENT_TIME[ i ]/timePerTune;
        }
	}

	public int randomItemIndex {get;set;}
}
