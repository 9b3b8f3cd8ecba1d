using UnityEngine;

/// <summary>
/// shortcut and reusable LayerMask 
/// </summary>
public struct Mask
{
    /// <summary>
    /// Bit positions match the Layers indices.
    /// </summary>
    public static LayerMask Player           = 1 << 8;
    public static LayerMask Enemy            = 1 << 9;
    public static LayerMask Ground           = 1 << 10;
    public static LayerMask Vehicle          = 1 << 14;
    public static LayerMask Water            = 1 << 4;
    public static LayerMask Consumable       = 1 << 13;
    public static LayerMask NoCollideNPC     = 1 << 21;       // NPC no collide mask

}
