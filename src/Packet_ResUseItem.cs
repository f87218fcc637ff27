/*
 * In-game purchase reply; a res of 0 lets dia replace the stored diamonds.
 */
using System.Collections.Generic;
using UnityEngine;

public class Packet_ResUseItem : Packet
{
    public int res;
    public List<int> item_ids;
    public int dia;
}
