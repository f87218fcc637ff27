/*
 * Declares the judgement operations for short, long and killed notes, and holds the score, fever
 * and life objects and the per-track long-note arrays that subclasses work with.
 */
using UnityEngine;

public abstract class BaseJudgement
{
	public JudgementDelegate _judgementDelegate;
	public bool[] _longNoteDown { get; set; }
	public JUDGE_GRADE[] _curLongNoteJudgement { get; set; }
	public JUDGE_GRADE[] _curBotLongNoteJudgement { get; set; }

	protected BaseScore _score;
	protected BaseFever _fever;
	protected BaseLife _life;

	/// <summary>
	/// Fixed at five slots; an index outside 0 to 4 throws.
	/// </summary>
	protected int[] _judgementCount = new int[5];
	
	protected int _wholeNote;
	protected float _playTime;
	
	
	protected abstract JUDGE_GRADE GetJudgementType(float noteTime);
	public abstract bool NoteJudgement(BaseNote note);
	public abstract bool ShortNoteJudgement(BaseNote note, float noteTune);
	public abstract bool LongNoteJudgemnet(BaseNote note, float noteTune);
	public abstract bool KilledNoteJudgement(BaseNote note, float noteTune);
	public abstract void Judgement(BaseNote note, JUDGE_GRADE judgementType);
	public abstract void OnEnd(bool isGameOver);
}
