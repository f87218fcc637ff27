/*
 * Abstract life gauge; subclasses implement SetLife for a judgement type and can report game over
 * through _onGameover.
 */
using UnityEngine;

public abstract class BaseLife
{
	public delegate void OnGameover(bool isGameover);
	protected OnGameover _onGameover;
	
	public float _lifePoint;
	public float _maxLifePoint;
	public float _lifeRate;
	
	protected JudgementDelegate _judgementDelegate;
	
	public abstract void SetLife(int judgementType);
}
