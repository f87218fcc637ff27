/*
 * Accumulates note, combo and fever score in three buckets; the fever bucket is filled by the
 * fever object. Each hit adds grade weight times a per-note rate and extends the combo; a miss
 * only resets the combo. Totals are reported through the judgement delegate.
 */
using UnityEngine;
using BRIVONOR;

public class O2Score : BaseScore
{
    JudgeData[] judgeData = new JudgeData[(int)JUDGE_GRADE.COUNT];
    public enum SCORE_TYPE
    {
        NOTE_SCORE = 0, // 노트 스코어
        COMBO_SCORE = 1, // 콤보 스코어
        FEVER_SCORE = 2, // 피버 스코어
        COUNT = 3
    }

	 public O2Score ( int wholeNote, JudgementDelegate judgementDelegate )
    {
    	// Indexed by SCORE_TYPE; NOTE_SCORE and COMBO_SCORE are filled in AddScore.
    	_scores = new double[(int) SCORE_TYPE.COUNT];
        // 최대 스코어를 구한다
		MusicNoteData musicNoteData = MyGameInfo.I.GetMusicNoteData( BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID );
		
        int level = musicNoteData.note_level;
        // Score data rows start at level 1 in row 0.
        ScoreData scoreData = MyGameInfo.I.GetScoreData( level - 1 );
        // Spreads the level's base score evenly, e.g. 100000 over 1000 notes gives 100 per note
        // before the grade weight.
        _scoreRate = ( float ) scoreData.base_score / wholeNote;
        _maxComboScore = scoreData.combo_score;

        for ( int i = 0; i < judgeData.Length; i++ ) {
            judgeData[i] = MyGameInfo.I.GetJudgeData( i );
        }

        _judgementDelegate = judgementDelegate;
    }

    public override void AddScore ( int judgementType )
    {
        if ( judgementType != (int) JUDGE_GRADE.MISS ) {
            _comboCount++;
            if (_comboCount > _maxCombo) {
                _maxCombo = _comboCount;
            }

            _scores[ (int) SCORE_TYPE.NOTE_SCORE] += judgeData[ judgementType].judge_weight * _scoreRate;
            // Every 50th consecutive hit adds combo × 0.8, so hit 50 adds 40 and hit 100 adds 80.
            if ( _comboCount % 50 == 0 ) {
                _scores[ (int) SCORE_TYPE.COMBO_SCORE ] += _comboCount * 0.8f;
            }

            _totalScore = _scores[(int) SCORE_TYPE.NOTE_SCORE] + _scores[(int) SCORE_TYPE.COMBO_SCORE] + _scores[(int) SCORE_TYPE.FEVER_SCORE];
            _judgementDelegate.OnScore ( _totalScore , _comboCount );
        } else {
            // A miss does not notify the delegate, so the shown score and combo change only on the
            // next hit.
            _comboCount = 0;
        }
    }
}
