using System;

/// <summary>
/// A value that a block type applies, e.g. the cost of a vault or a slot machine
/// </summary>
[Serializable]
public class BlockModifier
{
    /// <summary>
    /// Its meaning depends on the block type and its place in that type's list.
    /// </summary>
    public float modifierValue;
}
