using System.Collections.Generic;
using Unity.Mathematics;
using Unity.Netcode;
using UnityEngine;


/// <summary>
/// Routes gameplay requests to the block grid, checking bounds, funds and the item queue before
/// changing any cell.
/// </summary>
public class AP_BlockMatrixRequestsManager : NetworkBehaviour
{
    public BlockGrid blockSystems;
    public ItemControl itemControl;
    public CoinControl coinControl;
    public BlockTileSelector blockTileSelector;
    LevelDataManager levelManager;

    //Converts world space position's x and y to a matrix space int2 i.e. matrix[x,y] can be returned at by the int2. int2.x = matrix.x, int2.y = matrix.y
    public int2 WorldSpaceToMatrixSpace(float2 worldSpace)
    {
        // Rounds the offset from the grid origin to the nearest cell. With origin (10,5), world
        // (12.4,6.6) gives cell (2,2). The result is not bounds-checked.
        return new int2(Mathf.RoundToInt(worldSpace.x - blockSystems.transform.position.x), Mathf.RoundToInt(worldSpace.y - blockSystems.transform.position.y));
    }
    public float2 MatrixToWorldSpace(float2 matrixSpace)
    {
        // Inverse mapping with no rounding. With origin (10,5), cell (2,2) gives world (12,7).
        return new float2(matrixSpace.x + blockSystems.transform.position.x, matrixSpace.y + blockSystems.transform.position.y);
    }
    public Vector2 MatrixToWorldSpaceVector(float2 matrixSpace)
    {
        return new Vector2(matrixSpace.x + blockSystems.transform.position.x, matrixSpace.y + blockSystems.transform.position.y);
    }
    public float MatrixToWorldSpaceX(float matrixSpace)
    {
        return matrixSpace + blockSystems.transform.position.x;
    }
    public float MatrixToWorldSpaceY(float matrixSpace)
    {
        return matrixSpace + blockSystems.transform.position.y;
    }
    /// <summary>
    /// Returns the coin block ID as a numerical value
    /// </summary>
    /// <returns></returns>
    public int GetCoinId()
    {
        return blockTileSelector.GetCoinBlock();
    }
    /// <summary>
    /// Performs necessary calls to hook subscribers and obtain references for implicit classes
    /// </summary>
    private void Start()
    {
        blockSystems = FindAnyObjectByType<BlockGrid>();
        levelManager = FindAnyObjectByType<LevelDataManager>();
        itemControl = FindAnyObjectByType<ItemControl>();
        coinControl = FindAnyObjectByType<CoinControl>();


        // Needs levelManager, which is assigned above. The tile selector comes from the first game
        // entry's rules.
        blockTileSelector = levelManager.GetLevelData().games[0].rules.blockTileSelector;
    }
    private void AllocateBlockSystem()
    {

    }
    [ServerRpc()]
    public void RequestExplosionServerRpc(int blockPositionX, int blockPositionY)
    {
        int2 blockPosition = new int2(blockPositionX, blockPositionY);
        // Out-of-bounds requests are dropped with no reply to the caller.
        if (IsOutOfBounds(blockPosition))
        {
            return;
        }
        blockSystems.InitiateExplosion(blockPosition);
    }

    /// <summary>
    /// Quickly increments currency.
    /// </summary>
    public void IncrementFunds()
    {
        coinControl.AddFunds(1);
    }

    /// <summary>
    /// Attempt to open the vault
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public bool RequestVaultOpen(int x, int y)
    {
        int2 blockPosition = new int2(x, y);
        if (IsOutOfBounds(blockPosition))
        {
            return false;
        }
        // The cost is the first modifier of this cell's block type. The type must have at least
        // one modifier, because indexing an empty list throws. Mathf.RoundToInt rounds .5 to even,
        // so 2.5 gives 2.
        int cost = Mathf.RoundToInt(CallModifierOnCollision(blockPosition)[0].modifierValue);
        if (!coinControl.HasFunds(cost) || blockSystems.IsActiveBlock(blockPosition))//If there are not enough funds/vault is currently open
        {
            return false;
        }
        // Fails without charging when the single item slot is already filled.
        if (!itemControl.AddRandomItem(blockTileSelector))
        {
            return false;
        }
        // Funds are removed only after both checks pass, so a failed request costs nothing.
        coinControl.RemoveFunds(cost);

        blockSystems.AddBlockSingle(blockPosition, blockTileSelector.GetOpenSafe(), false, true);
        return true;
    }
    public bool RequestSlotSpin(int x, int y)
    {
        int2 blockPosition = new int2(x, y);
        if (IsOutOfBounds(blockPosition))
        {
            return false;
        }
        int cost = Mathf.RoundToInt(CallModifierOnCollision(blockPosition)[0].modifierValue);
        if (!coinControl.HasFunds(cost) || blockSystems.IsActiveBlock(blockPosition))//If there are not enough funds/slot is currently active
        {
            return false;
        }
        // Spin availability is checked before anything changes, so a refused spin leaves funds and
        // the grid untouched.
        if (!blockSystems.CheckCanSpin())
        {
            return false;
        }
        blockSystems.RespinBlockPoolServerRpc();
        blockSystems.AddBlockSingle(blockPosition, blockTileSelector.GetWinningSlotsBlock(), false, true);
        coinControl.RemoveFunds(cost);
        return true;
    }
    /// <summary>
    /// Returns true if an item is contained in the queue
    /// </summary>
    /// <returns></returns>
    public bool HasItem()
    {
        return itemControl.HasItem();
    }
    /// <summary>
    /// Attempts to place a block, if there was an item in queue
    /// </summary>
    /// <param name="blockPosition"></param>
    /// <returns></returns>
    public bool RequestPlaceBlock(int2 blockPosition)
    {
        // This also rejects out-of-bounds cells, because the collision check treats them as solid.
        // The queued item is kept when the cell is taken.
        if (RequestCollisionCheck(blockPosition, false))
        {
            return false;
        }
        if (!itemControl.HasItem())
        {
            return false;
        }
        // The item is consumed only once the cell is confirmed free.
        int blockType = itemControl.DequeueItem();
        blockSystems.AddBlockSingle(blockPosition, blockType, false, true);
        return true;
    }

    /// <summary>
    /// Returns true if an object is at the requested block position
    /// </summary>
    /// <param name="blockPosition">position of the block in 2d space to check</param>
    /// <param name="includeModifierBlocks">when true, any rendered block counts as a collision</param>
    /// <returns></returns>
    public bool RequestCollisionCheck(int2 blockPosition, bool includeModifierBlocks)
    {
        // Outside the grid counts as a collision, so grid edges act as walls.
        if (IsOutOfBounds(blockPosition))
        {
            return true;
        }
        // With modifiers included, any rendered block collides. Otherwise, only non-empty blocks
        // collide.
        if (includeModifierBlocks)
        {
            if (!blockSystems.IsRendered(blockSystems.myBlockMatrix[blockPosition.x, blockPosition.y].id))
            {
                return false;
            }
        }
        else if (blockSystems.IsEmptyBlock(blockSystems.myBlockMatrix[blockPosition.x, blockPosition.y].id))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns true if the player position is on an escape block
    /// </summary>
    /// <param name="playerPos"></param>
    /// <returns></returns>
    public bool RequestEscapeBlockCheck(int2 playerPos)
    {
        List<int2> escapeBlocks = blockSystems.GetEscapeBlocks();
        foreach (int2 escapeBlock in escapeBlocks)
        {
            if (playerPos.Equals(escapeBlock))
            {
                return true;
            }
        }
        return false;
    }

    private bool IsOutOfBounds(int2 blockPosition)
    {
        // The valid range is 0 to gridDimensions-1 on each axis. Dimensions (8,6) accept x 0–7 and
        // y 0–5.
        if (blockPosition.x > blockSystems.gridDimensions.x-1 || blockPosition.y > blockSystems.gridDimensions.y-1)
        {
            return true;
        }
        if (blockPosition.x < 0 || blockPosition.y < 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// If the current block type matches the check param, delete the requested block. Essentially type check then delete.
    /// </summary>
    /// <param name="blockPosition"></param>
    /// <param name="expectedBlockType"></param>
    /// <returns></returns>
    public bool RequestBlockTypeDeletion(int2 blockPosition, int expectedBlockType)
    {
        if (IsOutOfBounds(blockPosition))
        {
            return false;
        }
        // On a type mismatch, the block stays in place and false is returned.
        if (blockSystems.GetBlockType(blockPosition) != expectedBlockType)
        {
            return false;
        }
        blockSystems.RemoveBlock(blockPosition, true);
        return true;
    }
    /// <summary>
    /// Returns the modifiers of the block type at the requested position
    /// </summary>
    /// <returns></returns>
    public List<BlockModifier> CallModifierOnCollision(int2 blockPosition)
    {
        if (IsOutOfBounds(blockPosition))
        {
            Debug.Log("This item is out of bounds");
            // An empty list means callers that read [0] must check bounds first.
            return new List<BlockModifier>();
        }
        // Modifiers are looked up by blockType, not by id.
        int blockTypeId = blockSystems.myBlockMatrix[blockPosition.x, blockPosition.y].blockType;
        return blockTileSelector.RequestBlockModifier(blockTypeId);
    }
    /// <summary>
    /// Check to see if a modifier can be applied to the matrix position
    /// </summary>
    /// <param name="blockPosition"></param>
    /// <returns></returns>
    public bool RequestModifierCheck(int2 blockPosition)
    {
        if (IsOutOfBounds(blockPosition))
        {
            // Out of bounds returns true here, unlike the border check, which returns false.
            return true;
        }
        // Cells with id 0 never take a modifier.
        if (blockSystems.myBlockMatrix[blockPosition.x, blockPosition.y].id == 0) //Default cannot be collided with
        {
            return false;
        }
        int blockTypeId = blockSystems.myBlockMatrix[blockPosition.x, blockPosition.y].blockType;
        if (blockTypeId != blockSystems.defaultBlockType)
        {
            return true;
        }
        return false;
    }

    public bool RequestModifierCheckIsBorder(int2 blockPosition)
    {
        if (IsOutOfBounds(blockPosition))
        {
            return false;
        }
        int blockId = blockSystems.myBlockMatrix[blockPosition.x, blockPosition.y].id;
        if (blockSystems.IsBorderBlock(blockId))
        {
            return true;
        }
        return false;
    }
    public block RequestBlock(int2 blockPosition)
    {
        // No bounds check here, so callers must pass a cell inside the grid.
        return blockSystems.myBlockMatrix[blockPosition.x, blockPosition.y];
    }
    public void RequestKickAction(int2 blockPosition)
    {
    }
}
