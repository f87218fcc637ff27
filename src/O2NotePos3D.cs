/*
 * Places 3D notes for 3, 4 or 5 tracks at fixed x positions mirrored around 0. Depth is
 * proportional to progress, and the lane height is scaled by BPM.
 */
using UnityEngine;

public class O2NotePos3D : BaseNotePos
{
    private float[] _posXList;
    private float[] _posXList_3 = new float[ 3 ]{ 180.0f , 0f , -180.0f };
    private float[] _posXList_4 = new float[ 4 ]{ 202.5f , 67.5f , -67.5f , -202.5f };
    private float[] _posXList_5 = new float[ 5 ]{ 216 , 108 , 0f , -108.0f , -216.0f };

    public O2NotePos3D ( int keyCount , float screenRate, float __bpm ) {
        
        // SetPosList runs before the loops below, but the loops scale the same arrays in place, so
        // the chosen list still receives the screenRate factor.
        SetPosList ( keyCount );
        // Width shrinks with more keys: 3 keys give screenRate and 5 keys give 0.6 × screenRate.
        _baseScale = new Vector3 ( ( 3.0f / keyCount ) * screenRate , 0.5f , 1.0f );
        for ( int i = 0 ; i < _posXList_3.Length ; i++ ) {
            _posXList_3[i] *= screenRate;
        }
        for ( int i = 0 ; i < _posXList_4.Length ; i++ ) {
            _posXList_4[i] *= screenRate;
        }
        for ( int i = 0 ; i < _posXList_5.Length ; i++ ) {
            _posXList_5[i] *= screenRate;
        }

        // At 150 BPM the height is unchanged; at 300 BPM it is halved.
        TUNE_HEIGHT = TUNE_HEIGHT / __bpm * 150f;
    }

    protected override void SetPosList ( int keyCount ) {
        switch ( keyCount ) {
            case 3:
                _posXList = _posXList_3;
                break;
            case 4:
                _posXList = _posXList_4;
                break;
            case 5:
                _posXList = _posXList_5;
                break;
            default:
                Debug.LogError ( "keyCount_error" );
                break;
        }
    }

    public override Vector3 GetNotePos ( float progress , int track ) {
        return new Vector3 ( _posXList[ track ] , 0f , progress * TUNE_HEIGHT );
    }

    public override Vector3 GetNoteRotation () {
        return new Vector3 ( 90f , 180f , 0f );
    }

    public override Vector3 GetNoteScale ( float progress ) {
        return _baseScale;
    }

    /// <summary>
    /// Progress 0 is the depth-zero position.
    /// </summary>
    public override bool CheckNoteEnd ( float progress ) {
        return progress >= 0f;
    }
}
