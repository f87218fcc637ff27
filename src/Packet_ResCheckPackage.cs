/*
 * Package-check reply; a non-zero res means the package was already bought.
 */
using UnityEngine;

public class Packet_ResCheckPackage : Packet
{
    public int res;
}
