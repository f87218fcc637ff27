/// <summary>
/// Abstract score state with combo counters; subclasses implement AddScore for a judgement type.
/// </summary>
public abstract class BaseScore
{
	public double _totalScore;
	public double[] _scores;
	public float _maxComboScore;
	public int _comboCount;
	public int _maxCombo;
	
	protected float _scoreRate;
	
	protected JudgementDelegate _judgementDelegate;
	
	public abstract void AddScore(int judgementType);
	
}
