/*
 * Places 2D notes for 3, 4 or 5 tracks along straight lanes from a narrow top row to a wide bottom
 * row, with perspective-like speed and shrinking. Each lane stores its end point, its unit
 * direction from start to end and its length. A hyperbolic remap of progress decides where on the
 * lane a note sits and how big it is. Progress 0 reaches the lane end.
 */
using UnityEngine;

public class O2NotePos2D : BaseNotePos
{
    private Vector3[] _startPosList;
    private Vector3[] _endPosList;
    private Vector3[] _dirList;
    private float[] _heightList;

    /// <summary>
    /// Lane endpoints per key count; every lane starts at y 348 and ends at y -222, fanning
    /// outward.
    /// </summary>
    private Vector3[] _startPosList_3 = new Vector3[] { new Vector3 ( -92f , 348f , -1f ) , new Vector3 ( -32f , 348f , -1f ) , new Vector3 ( 32f , 348f , -1f ) };
    private Vector3[] _endPosList_3 = new Vector3[] { new Vector3 ( -430f , -222f , -1f ) , new Vector3 ( -149f , -222f , -1f ) , new Vector3 ( 149f , -222f , -1f ) };
    private Vector3[] _startPosList_4 = new Vector3[] { new Vector3 ( -87f , 348f , -1f ) , new Vector3 ( -32f , 348f , -1f ) , new Vector3 ( 32f , 348f , -1f ) , new Vector3 ( 87f , 348f , -1f ) };
    private Vector3[] _endPosList_4 = new Vector3[] { new Vector3 ( -430f , -222f , -1f ) , new Vector3 ( -149f , -222f , -1f ) , new Vector3 ( 149f , -222f , -1f ) , new Vector3 ( 430f , -222f , -1f ) };
    private Vector3[] _startPosList_5 = new Vector3[] { new Vector3 ( -93f , 348f , -1f ) , new Vector3 ( -46.5f , 348f , -1f ) , new Vector3 ( 0f , 348f , -1f ) , new Vector3 ( 46.5f , 348f , -1f ) , new Vector3 ( 93f , 348f , -1f ) };
    private Vector3[] _endPosList_5 = new Vector3[] { new Vector3 ( -430f , -222f , -1f ) , new Vector3 ( -215f , -222f , -1f ) , new Vector3 ( 0f , -222f , -1f ) , new Vector3 ( 215f , -222f , -1f ) , new Vector3 ( 430f , -222f , -1f ) };

    public O2NotePos2D ( int keyCount , float screenRate ) {
        SetPosList ( keyCount );
    }

    /// <summary>
    /// Unsupported key counts only log an error here.
    /// </summary>
    protected override void SetPosList ( int keyCount ) {
        switch ( keyCount ) {
            case 3:
                _startPosList = _startPosList_3;
                _endPosList = _endPosList_3;
                break;
            case 4:
                _startPosList = _startPosList_4;
                _endPosList = _endPosList_4;
                break;
            case 5: 
                _startPosList = _startPosList_5;
                _endPosList = _endPosList_5;
                break;
            default:
                Debug.LogError ( "keyCount_error" );
                break;
        }

        _heightList = new float[_startPosList.Length];
        _dirList = new Vector3[_startPosList.Length];

        // The direction is normalized after its length is stored, so direction times length
        // rebuilds the full lane vector.
        for ( int i = 0 ; i < _startPosList.Length ; i++ ) {
            _dirList[i] = _endPosList[i] - _startPosList[i];
            _heightList[i] = _dirList[i].magnitude;
            _dirList[i].Normalize ();
        }
    }

    public override Vector3 GetNoteRotation () {
        return Vector3.zero;
    }

    public override Vector3 GetNotePos ( float progress , int track ) {
        float CIRCLE_PERSPEC_ADJ_FACTOR = GetReprogress(progress);
        // A factor of 0 puts the note at the lane end, and 1 puts it at the lane start.
        Vector3 pos = _endPosList[track] - _dirList[track] * _heightList[track] * CIRCLE_PERSPEC_ADJ_FACTOR;
        // Depth runs from -0.02 at progress -1 to 0 at progress 0, so nearer notes sit at a higher
        // z.
        pos.z = -0.01f * ( 1f - progress );
        return pos;
    }

    public override Vector3 GetNoteScale ( float progress ) {
        float CIRCLE_PERSPEC_ADJ_FACTOR = GetReprogress(progress);
        // The scale runs from 1 at the lane end down to 0.2 at the lane start.
        float scale = 1f - (0.8f * CIRCLE_PERSPEC_ADJ_FACTOR);
        return new Vector3(scale, scale, scale);
    }

    public override bool CheckNoteEnd ( float progress ) {
        float CIRCLE_PERSPEC_ADJ_FACTOR = GetReprogress(progress);
        // The factor reaches 0 exactly at progress 0, so this is true for progress 0 and above.
        return CIRCLE_PERSPEC_ADJ_FACTOR <= 0f;
    }

    private float GetReprogress(float progress){
    	if(progress > 0.15f){
            progress = 0.15f;
        }
        // Example: progress -1 gives 1, -0.5 gives about 0.78 and 0 gives 0, so notes speed up as
        // they approach. Clamping at 0.15 caps the factor at -0.84 and keeps the denominator away
        // from zero at 0.4.
        return 0.56f / (progress - 0.4f) + 1.4f;
    }
}
