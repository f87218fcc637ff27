/*
 * Tracks a fever gauge from 0 to 400. Each non-miss judgement raises it and a miss drops it to
 * zero. While the gauge is at 100 or above, each non-miss adds fever score into the shared
 * BaseScore. Gauge gain and score rate come from game data for the current chart's level and
 * difficulty, and every change is reported through the judgement delegate.
 */
using UnityEngine;
using BRIVONOR;

// O2 버전용 fever 이다.
public class O2Fever : BaseFever
{
	const int MAX_FEVER = 400;

	/// <summary>
	/// Ceiling for fever score at level 1; each level adds 1000, so level 3 gives 32000.
	/// </summary>
	const int BASE_MAX_FEVER_SCORE = 30000;
	BaseScore _score;
	float DEFAULT_DELAY = 6f;

	/// <summary>
	/// Gain factors per hundred-point band of the gauge, one entry per non-miss grade slot.
	/// </summary>
	FeverData[] feverData = new FeverData[(int)JUDGE_GRADE.MISS];
	JudgeData[] judgeData = new JudgeData[(int)JUDGE_GRADE.COUNT];

	public O2Fever ( int wholeNote, BaseScore score, JudgementDelegate jugementDelegate ) {
		_score = score;
		// 최대 스코어를 구한다
		MusicNoteData musicNoteData = MyGameInfo.I.GetMusicNoteData( BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID );
		int level = musicNoteData.note_level;
		_maxFeverScore = BASE_MAX_FEVER_SCORE + (level - 1) * 1000;
		_scoreRate = _maxFeverScore / wholeNote;

		// Picks the block of fever data rows for the current difficulty, stepping
		// JUDGE_GRADE.COUNT rows per difficulty type starting from type 1.
		int offSetIndex = ((int) BRIVONOR.Singleton<UserInfo>.I.GetDifficultyType() - 1) * (int)JUDGE_GRADE.COUNT;
		for ( int i = 0; i < feverData.Length; i++ ) {
			feverData[i] = MyGameInfo.I.GetFeverData( offSetIndex + i );
		}
		for ( int i = 0; i < judgeData.Length; i++ ) {
			judgeData[i] = MyGameInfo.I.GetJudgeData( i );
		}

		_judgementDelegate = jugementDelegate;
	}

	public override void AddFever(int judgementType) {
		bool isMiss = false;
		if (judgementType == (int) JUDGE_GRADE.MISS) {
			{
				// The end sound plays only if the gauge was at 200 or above when the miss
				// happened.
				if ( _feverPoint >= 200f )
					EffectSound.Instance.PlayEffectSound( SOUND_INDEX.FEVER_END );
			}
			_feverPoint = 0f;
			isMiss = true;
		} else {
			// The gain uses the factor of the band the gauge is in before the hit, e.g. 150 points
			// reads feverData[1].
			int idx = (int) (_feverPoint / 100f);
			// 기존 피버 포인트를 100으로 나눈몫
			if ( _feverPoint < MAX_FEVER )
				_feverPoint += feverData[idx].fever_weight * judgeData[judgementType].judge_weight;
			if ( _feverPoint > MAX_FEVER )
				_feverPoint = MAX_FEVER;

			// Fever score shrinks as the band rises: at 250 points idx is 2, so the hit adds
			// _scoreRate / 8; below 100 nothing is added.
			idx = (int) (_feverPoint / 100f);
			if ( idx > 0 ) {
				_score._scores[(int) O2Score.SCORE_TYPE.FEVER_SCORE] += _scoreRate / ( 4 * idx );
			}
		}

		_judgementDelegate.OnFever( _feverPoint, isMiss );
	}
}
