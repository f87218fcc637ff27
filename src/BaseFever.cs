/*
 * Abstract fever gauge state; subclasses implement AddFever for a judgement type.
 */
using UnityEngine;

public abstract class BaseFever 
{
	public float _feverPoint;
	public float _feverRate;
	public float _maxFeverScore;
	
	protected float _scoreRate;
	
	protected JudgementDelegate _judgementDelegate;

	public abstract void AddFever(int judgementType);
	
}
