/*
 * Ad reward reply; ResFreeDia stores total_dia as the balance and passes get_dia to the popup.
 */
using UnityEngine;

public class Packet_ResAdReward : Packet
{
    public int res;
    public int get_dia;
    public int total_dia;
}
