using System;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

/// <summary>
/// Loads the level file once and hands on its data
/// </summary>
public class LevelDataManager : MonoBehaviour
{
    LevelData levelData;

    public LevelData GetLevelData()
    {
        // Parsed on the first call and cached, so every caller shares one LevelData, whether or
        // not this component has started.
        return levelData ??= JsonUtility.FromJson<LevelData>(Resources.Load<TextAsset>("LevelData").text);
    }
}

[Serializable]
public class LevelData
{
    public List<GameData> games;
}

/// <summary>
/// One game: its rules and the blocks it starts with
/// </summary>
[Serializable]
public class GameData
{
    public GameRules rules;
    public List<BlockPlacement> blocks;
}

[Serializable]
public class GameRules
{
    public int2 gridDimensions;
    public BlockTileSelector blockTileSelector;
}

[Serializable]
public class BlockPlacement
{
    public int x;
    public int y;
    public int blockType;
}
