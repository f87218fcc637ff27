/*
 * Callbacks for note judgements, score and combo, life against its maximum, fever with reset flag,
 * and game end.
 */
using UnityEngine;

public interface JudgementDelegate
{
    void OnJudgement(BaseNote note, JUDGE_GRADE judgeGrade, int judgeChangeIndex);
    void OnScore(double totalScore, int comboCount);
    void OnLife(float lifePoint, float maxLife);
    void OnFever(float feverPoint, bool isReset);
    void OnEndGame(bool isGameOver);

}
