/*
 * Keeps a life gauge whose maximum is 100 plus the skill health bonus. Each miss takes a fixed
 * chunk and each hit heals by a grade weight scaled to the note count. When life hits zero it
 * calls the game-over callback once.
 */
using UnityEngine;
using BRIVONOR;

public class O2Life : BaseLife
{
    const float DEFAULT_LIFE_MAX = 100;
    /// <summary>
    /// About 4.76 per miss, so 21 misses from 100 empty the base gauge.
    /// </summary>
    const float DEFAULT_LIFE_DROP_RATE = ( DEFAULT_LIFE_MAX / 21 );

    SkillManager _skillManager;
    /// <summary>
    /// Heal weight per judgement type, read only for non-miss types.
    /// </summary>
    float[] JUDGEMENT_LIFE = new float[] { 2f, 1.5f, 1f, 0.5f, 0f };

    public O2Life ( int wholeNote , SkillManager skillManager , OnGameover onGameover , JudgementDelegate judgementDelegate ) {
        _skillManager = skillManager;
        _onGameover = onGameover;
        // Spreads 100 points of healing over the chart; e.g. 500 notes give 0.2, so a weight of 2
        // heals 0.4.
        _lifeRate = DEFAULT_LIFE_MAX / wholeNote;
        _lifePoint = _maxLifePoint = DEFAULT_LIFE_MAX + _skillManager.health;
        _judgementDelegate = judgementDelegate;
    }

    public override void SetLife ( int judgementType ) {
        // While this item is active, life is reported unchanged and never drops.
        if ( Singleton<ConsumableItemInfo>.I.GetIsLIfe() ) {
            _judgementDelegate.OnLife ( _lifePoint , _maxLifePoint );
            return;
        }

        if ( judgementType == ( int ) JUDGE_GRADE.MISS ) {
            _lifePoint -= DEFAULT_LIFE_DROP_RATE;
            if ( _lifePoint < 0 ) {
                _lifePoint = 0;
            }
        } else {
            _lifePoint += JUDGEMENT_LIFE[judgementType] * _lifeRate;
            if ( _lifePoint > _maxLifePoint ) {
                _lifePoint = _maxLifePoint;
            }
        }

        _judgementDelegate.OnLife ( _lifePoint , _maxLifePoint );

        // The game-over flag check keeps the callback from firing again after the game has ended.
        if(_lifePoint <= 0 && !Singleton<UserInfo>.I.game_isGameOver){
            _lifePoint = 0;
            _onGameover ( true );
        }
    }
}
