/*
 * Abstract note layout: subclasses map a progress value and track to a position, scale, rotation
 * and end test, using the public height and shown-range settings.
 */
using UnityEngine;

public abstract class BaseNotePos
{
	protected Vector3 _baseScale;

	public float SHOWN_TIME = 5F;
	public float SHOWN_TUNE = 2F;
	public float BASE_TIME_HEIGHT = 250.0f;
	public float BASE_TUNE_HEIGHT = 400.0F;
	public float TIME_HEIGHT = 250.0f;
	public float TUNE_HEIGHT = 450.0f;
	
	
	protected abstract void SetPosList(int keyCount);
	public abstract Vector3 GetNotePos(float progress, int track);
	public abstract Vector3 GetNoteRotation();
	public abstract Vector3 GetNoteScale(float progress);
	public abstract bool CheckNoteEnd(float progress);
}
