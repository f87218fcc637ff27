/*
 * Shows tip strings from a range of text ids one at a time. Start reads the id range and the
 * text's starting x, then shows the first tip. Text 1280 units wide or narrower stays still and
 * changes every viewTime seconds. Wider text waits stopTime seconds, then scrolls left and changes
 * once it has scrolled its own width. ChangeTipText resets the position and all three timers.
 */
using UnityEngine;

public class Tip : MonoBehaviour 
{
    public TextMesh text;

    public ScrolledText scrolledText;

    /// <summary>
    /// Seconds a short tip stays on screen before the next one.
    /// </summary>
    private float viewTime = 10;
    /// <summary>
    /// Pause in seconds after a tip appears before a long tip starts scrolling.
    /// </summary>
    private float stopTime = 1;

    /// <summary>
    /// World x of the text at start, used to reset it and to measure how far it has scrolled.
    /// </summary>
    private float startPos;
    private float curTime;
    private float textWidth;
    private float scrollTime;

    //Tip 텍스트 출력 범위 정보 (stringtable.xml에 정한대로 텍스트 ID Index가 결정된다 
    private int _iTipTextID_Start = 0;
    private int _iTipTextID_End   = 0;
    private int _iTipTextID_Curr  = 0;

    void Start () 
    {
        curTime = Time.time;

        //Tip 텍스트 출력 범위 정보 셋팅
        MyGameInfo.I.GetTextIndex_AlbumNotice( out _iTipTextID_Start, out _iTipTextID_End ); //앨범 공지
        // The first ChangeTipText increments before reading, so the first tip shown is Start + 1.
        _iTipTextID_Curr = _iTipTextID_Start;

        startPos = text.transform.position.x;

        ChangeTipText();
	}
	
	void Update ()
    {	
        ScrollTipText();

        // Scrolling runs every frame; the timed change below applies only to tips 1280 wide or
        // narrower.
        if (Time.time - curTime < viewTime)
            return;

        if (textWidth > 1280f)
            return;

        curTime = Time.time;

		ChangeTipText();
	}

    private void ScrollTipText()
    {
        if (textWidth<= 1280f)
            return;

        if (Time.time - scrollTime < stopTime)
            return;
    
        Vector3 tempVec = text.transform.localPosition;
        // Moves 100 units per second regardless of frame rate.
        tempVec.x -= Time.deltaTime * 100;
        text.transform.localPosition = tempVec;

        // Once the scroll distance reaches the text's width, the next tip is shown and the text
        // jumps back to startPos.
        if (-tempVec.x + startPos >= textWidth)
        {
            ChangeTipText();
        }
    }
    /// <summary>
    /// Moves to the next id in the range and wraps: with Start 100 and End 102, ids go 101, 102,
    /// 100, 101.
    /// </summary>
    void ChangeTipText()
    {
        string strTxt = null;
        // Tries at most 10 ids and skips missing or empty texts; if all 10 are empty, the last
        // lookup's result is shown.
        for(int i=0; i< 10; ++i)
        {
            ++_iTipTextID_Curr;
            if( _iTipTextID_Curr < _iTipTextID_Start || _iTipTextID_Curr > _iTipTextID_End )
            {
                _iTipTextID_Curr = _iTipTextID_Start;
            }

            strTxt = MyGameInfo.I.GetText( _iTipTextID_Curr ); //!< STRING_TABLE.xml Text ID

            if(null != strTxt && string.IsNullOrEmpty(strTxt) == false)
            {
                break;
            }
        }
        text.text = strTxt;

        Vector3 tempVec = text.transform.localPosition;
        tempVec.x = startPos;
        text.transform.localPosition = tempVec;
        // Width is measured from the new text's rendered bounds, so it has to be computed after
        // text.text is set.
        textWidth = text.renderer.bounds.max.x - text.transform.position.x;
        // Restarts both the scroll pause and the view timer for the new tip.
        scrollTime = Time.time;
        curTime = Time.time;
    }

}
