using System.Collections.Generic;
using Unity.Mathematics;
using Unity.Netcode;

/// <summary>
/// The block matrix of the game, allocated from the level data
/// </summary>
public class BlockGrid : NetworkBehaviour
{
    public int2 gridDimensions;
    public int defaultBlockType;
    public block[,] myBlockMatrix;
    BlockTileSelector blockTileSelector;

    /// <summary>
    /// Allocates the matrix: border round the edge, the default block elsewhere, then the level's blocks
    /// </summary>
    private void Start()
    {
        // Only the first game of the level file is used.
        GameData game = FindAnyObjectByType<LevelDataManager>().GetLevelData().games[0];
        blockTileSelector = game.rules.blockTileSelector;
        gridDimensions = game.rules.gridDimensions;
        defaultBlockType = blockTileSelector.defaultBlock;
        // Cells start as default structs (id 0), so the border check in AddBlockSingle lets the
        // first fill through.
        myBlockMatrix = new block[gridDimensions.x, gridDimensions.y];
        for (int x = 0; x < gridDimensions.x; x++)
        {
            for (int y = 0; y < gridDimensions.y; y++)
            {
                // In a 9x6 grid, for example, the edge is x 0 or 8 and y 0 or 5.
                bool isEdge = x == 0 || y == 0 || x == gridDimensions.x - 1 || y == gridDimensions.y - 1;
                AddBlockSingle(new int2(x, y), isEdge ? blockTileSelector.borderBlock : defaultBlockType, false, false);
            }
        }
        // Placed after the fill and without overwriteBorder, so a level block on the edge is
        // dropped.
        foreach (BlockPlacement placement in game.blocks)
        {
            AddBlockSingle(new int2(placement.x, placement.y), placement.blockType, false, false);
        }
    }
    /// <summary>
    /// Returns true if the tile is shown, i.e. any tile but the default empty one
    /// </summary>
    public bool IsRendered(int id)
    {
        // Tile id 0 alone counts as not drawn.
        return id != 0;
    }
    /// <summary>
    /// Returns true if the tile has nothing to collide with: the empty tile and pick-ups such as coins
    /// </summary>
    public bool IsEmptyBlock(int id)
    {
        // Coins are matched by tile id, so any block type sharing the coin's tile also counts as
        // empty.
        return !IsRendered(id) || id == TileId(blockTileSelector.coinBlock);
    }
    public bool IsBorderBlock(int id)
    {
        return id == TileId(blockTileSelector.borderBlock);
    }
    public int GetBlockType(int2 blockPosition)
    {
        return myBlockMatrix[blockPosition.x, blockPosition.y].blockType;
    }
    public bool IsActiveBlock(int2 blockPosition)
    {
        return myBlockMatrix[blockPosition.x, blockPosition.y].isActive;
    }
    /// <summary>
    /// Sets the block at the position to the block type, with that type's tile
    /// </summary>
    /// <param name="overwriteBorder">when false, a border block stays</param>
    /// <param name="isActive">marks the block active, e.g. a vault that is open</param>
    public void AddBlockSingle(int2 blockPosition, int blockType, bool overwriteBorder, bool isActive)
    {
        // No bounds check: a position off the matrix throws IndexOutOfRangeException, so callers
        // must check first.
        if (!overwriteBorder && IsBorderBlock(myBlockMatrix[blockPosition.x, blockPosition.y].id))
        {
            return;
        }
        // The tile id always follows from the block type; a type outside blockTypes throws
        // ArgumentOutOfRangeException.
        myBlockMatrix[blockPosition.x, blockPosition.y] = new block { id = TileId(blockType), blockType = blockType, isActive = isActive };
    }
    public void RemoveBlock(int2 blockPosition, bool keepBorder)
    {
        // The cell becomes the default type and inactive; keepBorder false lets a border cell be
        // cleared too.
        AddBlockSingle(blockPosition, defaultBlockType, !keepBorder, false);
    }
    /// <summary>
    /// Removes the blocks in the 3x3 square round the position, border blocks kept
    /// </summary>
    public void InitiateExplosion(int2 blockPosition)
    {
        for (int x = blockPosition.x - 1; x <= blockPosition.x + 1; x++)
        {
            for (int y = blockPosition.y - 1; y <= blockPosition.y + 1; y++)
            {
                // Cells off the matrix are skipped, so at (2,1) the square covers rows 0 to 2 and
                // row 0's border stays.
                if (x >= 0 && y >= 0 && x < gridDimensions.x && y < gridDimensions.y)
                {
                    RemoveBlock(new int2(x, y), true);
                }
            }
        }
    }
    public List<int2> GetEscapeBlocks()
    {
        return FindBlocks(new List<int> { blockTileSelector.escapeBlock });
    }
    /// <summary>
    /// A spin needs at least one block in the block pool, the prize blocks on the grid
    /// </summary>
    public bool CheckCanSpin()
    {
        // An empty prizeBlockTypes list always gives false.
        return FindBlocks(blockTileSelector.prizeBlockTypes).Count > 0;
    }
    /// <summary>
    /// Gives each block of the block pool a new random prize type
    /// </summary>
    [ServerRpc]
    public void RespinBlockPoolServerRpc()
    {
        // The positions are collected before any cell changes; each cell keeps its active flag.
        foreach (int2 blockPosition in FindBlocks(blockTileSelector.prizeBlockTypes))
        {
            AddBlockSingle(blockPosition, blockTileSelector.GetRandomPrizeBlockType(), false, IsActiveBlock(blockPosition));
        }
    }
    private int TileId(int blockType)
    {
        return blockTileSelector.blockTypes[blockType].tileId;
    }
    private List<int2> FindBlocks(List<int> blockTypes)
    {
        List<int2> blocks = new();
        for (int x = 0; x < gridDimensions.x; x++)
        {
            for (int y = 0; y < gridDimensions.y; y++)
            {
                if (blockTypes.Contains(myBlockMatrix[x, y].blockType))
                {
                    blocks.Add(new int2(x, y));
                }
            }
        }
        return blocks;
    }
}
