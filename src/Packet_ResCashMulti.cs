/*
 * Multiplay reply; a res of 0 lets dia replace the stored diamonds.
 */
using UnityEngine;

public class Packet_ResCashMulti : Packet
{
    public int res;
    public int dia;
}
