/*
 * One ranking entry, holding a score with the player's nickname and country.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankInfo
{
    public int score;
    public string nick_name;
    public string country;

}
