using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block type: the tile it shows and its modifiers
/// </summary>
[System.Serializable]
public class BlockTypeData
{
    public int tileId;
    public List<BlockModifier> modifiers = new();
}

/// <summary>
/// The level's block types and which of them play each part of the game
/// </summary>
[System.Serializable]
public class BlockTileSelector
{
    /// <summary>
    /// A block type is an index into this list; the fields below hold such indexes.
    /// </summary>
    public List<BlockTypeData> blockTypes;
    public int defaultBlock;
    public int borderBlock;
    public int coinBlock;
    public int openSafe;
    public int winningSlotsBlock;
    public int escapeBlock;
    public List<int> prizeBlockTypes;

    public int GetCoinBlock()
    {
        return coinBlock;
    }
    public int GetOpenSafe()
    {
        return openSafe;
    }
    public int GetWinningSlotsBlock()
    {
        return winningSlotsBlock;
    }
    /// <summary>
    /// Returns a random one of the level's prize block types
    /// </summary>
    public int GetRandomPrizeBlockType()
    {
        // The upper bound is exclusive, so every listed type can come up; an empty list throws.
        return prizeBlockTypes[Random.Range(0, prizeBlockTypes.Count)];
    }
    /// <summary>
    /// Returns the modifiers of the block type
    /// </summary>
    public List<BlockModifier> RequestBlockModifier(int blockType)
    {
        // Gives the level's own list, so a caller that changes it changes the level data.
        return blockTypes[blockType].modifiers;
    }
}
