/*
 * Turns note timing offsets into judgement grades and routes each grade to the fever, score and
 * life objects it builds, which all report through the same delegate. Short notes are graded when
 * hit. A long note keeps a per-track grade from its head, which its middle and end notes reuse. A
 * per-track miss flag stops one broken long note from being penalized more than once. Timing
 * windows and the lenient middle-note count come from SkillManager. OnEnd is passed to the life
 * object as its game-over callback and writes the final result and bonuses into the user's result
 * info.
 */
using UnityEngine;
using BRIVONOR;

public class O2Judgement : BaseJudgement
{
    private SkillManager _skillManager;
    /// <summary>
    /// Set by any MISS, including suppressed long-note misses, and decides the no-miss bonus and
    /// the multiplayer result flag in OnEnd.
    /// </summary>
    private bool _isMissExist = false;

    /// <summary>
    /// Per track, true after a long-note part misses, so the rest of that long note skips fever,
    /// score and life until its LONG_END.
    /// </summary>
    private bool[] _longNoteMiss;

    private int _difficulty; //게임 난이도
    /// <summary>
    /// Middle notes this close to the end of their long note keep the head's grade even after the
    /// key is released.
    /// </summary>
    private int _ignoreMidnoteCount;

    public O2Judgement ( int keyCount , int wholeNote , float timePerTune , JudgementDelegate judgementDelegate ) {
        _judgementDelegate = judgementDelegate;
        _skillManager = new SkillManager(keyCount , timePerTune, _judgementDelegate );
        _ignoreMidnoteCount = _skillManager.ignoreMidnoteCount;
        _longNoteDown = new bool[keyCount];
        
        _wholeNote = wholeNote;
        _curLongNoteJudgement = new JUDGE_GRADE[ keyCount ];
        _curBotLongNoteJudgement = new JUDGE_GRADE[ keyCount ];

        // Every track starts with no live long-note grade, so middle notes judged before any head
        // hit fall into the miss branch.
        for ( int i = 0 ; i < _curLongNoteJudgement.Length ; i++ ) {
            _curLongNoteJudgement[ i ] = JUDGE_GRADE.MISS ;
        }
        _score = new O2Score ( _wholeNote , _judgementDelegate );
        _fever = new O2Fever ( _wholeNote , _score , _judgementDelegate );

        // The life object calls back into OnEnd when life reaches zero.
        _life = new O2Life ( _wholeNote , _skillManager , OnEnd , _judgementDelegate );
        // Applies judgement type 0 once so the life display receives its first OnLife value.
        _life.SetLife ( 0 );

        _longNoteMiss = new bool[keyCount];
        _isMissExist = false;
    }

    /// <summary>
    /// Compares the absolute offset against ascending windows; e.g. with windows 4, 8, 16, 18, an
    /// offset of -10 gives GREATE and anything above 18 stays MISS.
    /// </summary>
    protected override JUDGE_GRADE GetJudgementType ( float noteTune ) {
    	float tune = Mathf.Abs(noteTune);
        JUDGE_GRADE judgeGrade = JUDGE_GRADE.MISS;
        if (tune <= _skillManager.JUDGEMENT_TUNE[0]) {
            judgeGrade = JUDGE_GRADE.JAM;
        } else if (tune <= _skillManager.JUDGEMENT_TUNE[1]) {
            judgeGrade = JUDGE_GRADE.EXCELLENT;
        } else if (tune <= _skillManager.JUDGEMENT_TUNE[2]) {
            judgeGrade = JUDGE_GRADE.GREATE;
        } else if (tune <= _skillManager.JUDGEMENT_TUNE[3]) {
            judgeGrade = JUDGE_GRADE.GOOD;
        }
        return judgeGrade;
    }

    /**
     * 판정이 일어 났으면 true 아니면 false 리턴.
     */
    public override bool NoteJudgement ( BaseNote note ) {
        // On an auto-played track the note is graded JAM as soon as PlayAudio(true) returns true.
        if ( Singleton<UserInfo>.I.game_autoTrack[note._noteTrack] && note.PlayAudio ( true ) ) {
            Judgement ( note , JUDGE_GRADE.JAM );
            return true;
        }
        return false;
    }

    public override bool ShortNoteJudgement ( BaseNote note , float noteTune ) {
    	if(note._noteInfo.type == NOTE_TYPE.NORMAL || note._noteInfo.type == NOTE_TYPE.LONG_START){
		    JUDGE_GRADE judgeGrade = GetJudgementType ( noteTune );
		    if ( judgeGrade != JUDGE_GRADE.MISS ) {
		        // The first hit on a long head records the track as held and stores the head's
		        // grade for the middle and end notes that follow.
		        if(note._noteInfo.type == NOTE_TYPE.LONG_START && !note._isPlayed){
		            _longNoteDown[ note._noteTrack ] = true;
		            _curLongNoteJudgement[ note._noteTrack ] = judgeGrade;
		            note._isPlayed = true;
		        }
		        note.PlayAudio ( false );
		        Judgement ( note , judgeGrade );
		        return true;
		    }
		}
		return false;
    }

    public override bool LongNoteJudgemnet ( BaseNote note , float noteTune ) {
        if ( note._noteInfo.type == NOTE_TYPE.LONG_START ) {
            // Returns true for any head past the GOOD window, but grades MISS only when the head
            // was never hit and the track is not held.
            if ( noteTune > _skillManager.JUDGEMENT_TUNE[3] ) {
                if(!note._isPlayed && !_longNoteDown[note._noteTrack]){
                    _curLongNoteJudgement[ note._noteTrack ] = JUDGE_GRADE.MISS;
                    Judgement(note, JUDGE_GRADE.MISS);
                    note._isPlayed = true;
                }
                return true;
            }
        } else if ( note._noteInfo.type == NOTE_TYPE.LONG_MIDDLE ) {
            if (note.PlayAudio (true)) {
                if ( _curLongNoteJudgement[ note._noteTrack ] != JUDGE_GRADE.MISS ) {
                    // Example: with _ignoreMidnoteCount 3, _lastIdx 20 and _idx 18, the gap of 2
                    // keeps the head grade even though the key is up.
                    if (_longNoteDown[ note._noteTrack ] || note._longNoteFirst._lastIdx - note._idx < _ignoreMidnoteCount) {
                        Judgement(note, _curLongNoteJudgement[ note._noteTrack ]);
                    } else {
                        Judgement(note, JUDGE_GRADE.MISS);
                        // Once released early, the track's grade becomes MISS, so the later middle
                        // and end notes of this long note also miss.
                        _curLongNoteJudgement[note._noteTrack] = JUDGE_GRADE.MISS;
                    }
                } else {
                    _curLongNoteJudgement[note._noteTrack] = JUDGE_GRADE.MISS;
                    Judgement(note, JUDGE_GRADE.MISS);
                    // A head that was never judged gets its own MISS here as well, recorded
                    // against this middle note.
                    if(note._longNoteFirst._isPlayed == false){
                        note._longNoteFirst._isPlayed = true;
                        Judgement(note, JUDGE_GRADE.MISS);
                    }
                }
                return true;
            }
        } else if ( note._noteInfo.type == NOTE_TYPE.LONG_END ) {
            if (note.PlayAudio (true)) {
                // The end note takes the stored grade, then the track resets to MISS for the next
                // long note.
                Judgement(note, _curLongNoteJudgement[note._noteTrack]);    
                if (_curLongNoteJudgement[note._noteTrack] != JUDGE_GRADE.MISS) {
                    _curLongNoteJudgement[ note._noteTrack ] = JUDGE_GRADE.MISS;
                }
                return true;
            }
        }
        return false;
    }

    public override bool KilledNoteJudgement ( BaseNote note , float noteTune ) {
        // Only unplayed NORMAL notes past the GOOD window are killed as misses; long-note parts
        // are handled by LongNoteJudgemnet.
        if ( !note._isPlayed && noteTune > _skillManager.JUDGEMENT_TUNE[3] && note._noteInfo.type == NOTE_TYPE.NORMAL) {
            Judgement ( note , JUDGE_GRADE.MISS );
            return true;
        }
        return false;
    }

    public override void Judgement ( BaseNote note , JUDGE_GRADE judgeGrade ) {
    	int judgeCount = -1;
        int _track = note._noteTrack;
        NOTE_TYPE type = note._noteInfo.type;
        if ( judgeGrade == JUDGE_GRADE.MISS ) {
            _isMissExist = true;
        }    
        // Counts are taken before the suppression check, so the result tally includes every judged
        // part.
        _judgementCount[ ( int ) judgeGrade ]++;
        // Later parts of an already-missed long note stop here; the LONG_END clears the flag for
        // the next long note on the track.
        if ( type != NOTE_TYPE.NORMAL && _longNoteMiss[ _track ] ) {
            if ( type == NOTE_TYPE.LONG_END ) {
                _longNoteMiss[ _track ] = false;
            }
            return;
        }

        if ( _fever != null ) {
            _fever.AddFever ( ( int ) judgeGrade );
        }

        if ( _score != null ) {
            _score.AddScore ( ( int ) judgeGrade );
        }

        if ( _life != null ) {
            _life.SetLife ( ( int ) judgeGrade );
        }

        // The first miss on a long-note part sets the flag after it has been applied, so this one
        // is penalized and the following parts are not.
        if ( type != NOTE_TYPE.NORMAL && judgeGrade == JUDGE_GRADE.MISS && !_longNoteMiss[ _track ] ) {
            _longNoteMiss[ _track ] = true;
        }

        _judgementDelegate.OnJudgement ( note , judgeGrade, judgeCount );
    }

    public override void OnEnd( bool isGameOver ) {
        // Note score is rounded to nearest by adding 0.5 before truncation; combo and fever scores
        // are truncated.
        Singleton<UserInfo>.I.my_Result_Info.noteScore = (int)(_score._scores[(int) O2Score.SCORE_TYPE.NOTE_SCORE] + 0.5);
        double comboScore = _score._scores[(int)O2Score.SCORE_TYPE.COMBO_SCORE];
        double feverScore = _score._scores[(int)O2Score.SCORE_TYPE.FEVER_SCORE];
        Singleton<UserInfo>.I.my_Result_Info.comboScore = (int)comboScore;
        Singleton<UserInfo>.I.my_Result_Info.feverScore = (int)feverScore;

        // A finished game with no miss swaps in the maximum combo and fever scores. The bonus is
        // the gap to that maximum, e.g. max 1000 and earned 960.4 give (int)40.1 = 40.
        if ( !Singleton<UserInfo>.I.game_isGameOver && !Singleton<UserInfo>.I.game_isQuit && !_isMissExist ) {
            comboScore = _score._maxComboScore;
            feverScore = _fever._maxFeverScore;
            Singleton<UserInfo>.I.my_Result_Info.comboBonus = (int)(_score._maxComboScore - _score._scores[(int)O2Score.SCORE_TYPE.COMBO_SCORE] + 0.5);
            Singleton<UserInfo>.I.my_Result_Info.feverBonus = (int)(_fever._maxFeverScore - _score._scores[(int)O2Score.SCORE_TYPE.FEVER_SCORE] + 0.5);
        }

        Singleton<UserInfo>.I.my_Result_Info.maxCombo = _score._maxCombo;
        Singleton<UserInfo>.I.my_Result_Info.judgement = _judgementCount;
        Singleton<UserInfo>.I.my_Result_Info.totalScore = (int) (_score._scores[(int)O2Score.SCORE_TYPE.NOTE_SCORE] + comboScore + feverScore + 0.5);
        
        if ( Singleton<UserInfo>.I._eCurrGameMode == GAME_MODE.MULTI ) {
            // Sends the total score and whether no miss occurred, separated by '|'.
            NativeCall_MultiPlay.Instance.sendMessage ( "Result|" + Singleton<UserInfo>.I.my_Result_Info.totalScore + "|" + !_isMissExist );
        }

        _judgementDelegate.OnEndGame ( isGameOver );
    }
}
