/*
 * Checks the requests manager against a freshly loaded scene and the level file: the fixed cells
 * below are the level's coin, vault, slot machine, an empty cell and a cell outside the grid, and
 * each test traces funds, items and block types through the manager's requests.
 */
using Unity.Mathematics;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads the scene anew; one class, so none run in parallel
/// </summary>
public class RequestsManagerTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test runs Scene.Load again, which clears
    /// the shared scene list first; no test sees another's funds or blocks.
    /// </summary>
    AP_BlockMatrixRequestsManager manager = Scene.Load();
    int2 coin = new int2(1, 1);
    int2 vault = new int2(3, 2);
    int2 slot = new int2(4, 2);
    int2 empty = new int2(2, 2);
    int2 outside = new int2(8, 1);

    void AddFunds(int count)
    {
        for (int i = 0; i < count; i++)
        {
            manager.IncrementFunds();
        }
    }

    [Fact]
    public void StartJoinsTheSceneAndTheLevel()
    {
        Assert.Same(MonoBehaviour.FindAnyObjectByType<BlockGrid>(), manager.blockSystems);
        Assert.Same(MonoBehaviour.FindAnyObjectByType<ItemControl>(), manager.itemControl);
        Assert.Same(MonoBehaviour.FindAnyObjectByType<CoinControl>(), manager.coinControl);
        Assert.Equal(new[] { 8, 9 }, manager.blockTileSelector.prizeBlockTypes);
    }

    [Fact]
    public void CoordinatesShiftByTheGridPosition()
    {
        // The grid object sits at (3, -2), so matrix (2, 3) maps to world (5, 1). Going back, 5.2
        // - 3 = 2.2 gives 2 and 0.9 + 2 = 2.9 gives 3, so the conversion rounds to the nearest
        // cell rather than truncating.
        Assert.Equal(new float2(5, 1), manager.MatrixToWorldSpace(new float2(2, 3)));
        Assert.Equal(new int2(2, 3), manager.WorldSpaceToMatrixSpace(new float2(5.2f, 0.9f)));
        Assert.Equal(new Vector2(5, 1), manager.MatrixToWorldSpaceVector(new float2(2, 3)));
        Assert.Equal(new Vector2(5, 1), new Vector2(manager.MatrixToWorldSpaceX(2), manager.MatrixToWorldSpaceY(3)));
    }

    [Fact]
    public void CoinIdIsTheLevelsCoinBlockType()
    {
        Assert.Equal(2, manager.GetCoinId());
    }

    [Fact]
    public void FundsAddAndRemove()
    {
        AddFunds(2);
        Assert.False(manager.coinControl.HasFunds(3));
        manager.coinControl.RemoveFunds(1);
        Assert.Equal(1, manager.coinControl.GetFundCount());
        // This CoinControl is not created by Scene.Load, so Start never runs and nothing marks it
        // spawned; the test expects it to ignore AddFunds.
        CoinControl unspawned = new();
        unspawned.AddFunds(1);
        Assert.Equal(0, unspawned.GetFundCount());
    }

    [Fact]
    public void VaultOpensOnceForItsCost()
    {
        AddFunds(4);
        Assert.True(manager.RequestVaultOpen(3, 2));
        Assert.Equal(1, manager.itemControl.GetItemCount());
        Assert.Contains(manager.itemControl.DequeueItem(), manager.blockTileSelector.prizeBlockTypes);
        Assert.Equal(4, manager.RequestBlock(vault).blockType);
        AddFunds(2);
        // The vault's cost is 3, so 4 - 3 leaves 1 and the top-up gives 3. The refused second open
        // must leave those 3 coins untouched, since the vault has become type 4.
        Assert.False(manager.RequestVaultOpen(3, 2));
        Assert.Equal(3, manager.coinControl.GetFundCount());
    }

    [Fact]
    public void VaultRefusesWithoutFundsWithAnItemAndOutside()
    {
        AddFunds(2);
        Assert.False(manager.RequestVaultOpen(3, 2));
        AddFunds(1);
        // Holding an item is enough to refuse the vault even with 3 coins, the full cost.
        manager.itemControl.AddRandomItem(manager.blockTileSelector);
        Assert.False(manager.RequestVaultOpen(3, 2));
        Assert.False(manager.RequestVaultOpen(8, 1));
        Assert.Equal(3, manager.coinControl.GetFundCount());
        Assert.Single(manager.itemControl.inventory);
    }

    [Fact]
    public void SlotSpinsOnceForItsCost()
    {
        AddFunds(2);
        Assert.True(manager.RequestSlotSpin(4, 2));
        Assert.Contains(manager.RequestBlock(new int2(2, 3)).blockType, manager.blockTileSelector.prizeBlockTypes);
        Assert.Equal(6, manager.RequestBlock(slot).blockType);
        AddFunds(2);
        // A spin costs 2: 2 - 2 + 2 leaves 2 once the second spin on the changed slot (type 6) is
        // refused.
        Assert.False(manager.RequestSlotSpin(4, 2));
        Assert.Equal(2, manager.coinControl.GetFundCount());
    }

    [Fact]
    public void SlotRefusesWithoutFundsOrPrizeBlocks()
    {
        AddFunds(1);
        Assert.False(manager.RequestSlotSpin(4, 2));
        AddFunds(1);
        // The test relies on (2, 3) being the level's only prize block, so deleting it leaves
        // CheckCanSpin nothing to find and the refusal keeps both coins.
        manager.RequestBlockTypeDeletion(new int2(2, 3), 8);
        Assert.False(manager.RequestSlotSpin(4, 2));
        Assert.Equal(2, manager.coinControl.GetFundCount());
    }

    [Fact]
    public void PlacesTheHeldPrizeOnAFreeCell()
    {
        // Placing fails before any item is held; after the vault the held prize may only go on an
        // empty cell inside the grid.
        Assert.False(manager.RequestPlaceBlock(empty));
        AddFunds(3);
        manager.RequestVaultOpen(3, 2);
        int prize = manager.itemControl.inventory.Peek();
        Assert.False(manager.RequestPlaceBlock(slot));
        Assert.False(manager.RequestPlaceBlock(outside));
        Assert.True(manager.RequestPlaceBlock(empty));
        Assert.Equal(prize, manager.RequestBlock(empty).blockType);
        Assert.False(manager.HasItem());
    }

    [Fact]
    public void ExplosionClearsTheSquareButBorders()
    {
        // The 3x3 square round (2, 1) covers x 1 to 3 and y 0 to 2: the coin and vault are
        // cleared, border cell (2, 0) stays, and the slot at x 4 lies outside the square.
        manager.RequestExplosionServerRpc(2, 1);
        Assert.Equal(0, manager.RequestBlock(coin).blockType);
        Assert.Equal(0, manager.RequestBlock(vault).id);
        Assert.True(manager.RequestModifierCheckIsBorder(new int2(2, 0)));
        Assert.Equal(5, manager.RequestBlock(slot).blockType);
    }

    [Fact]
    public void CollisionBySolidCoinEmptyAndOutside()
    {
        Assert.True(manager.RequestCollisionCheck(vault, false));
        Assert.True(manager.RequestCollisionCheck(vault, true));
        Assert.False(manager.RequestCollisionCheck(coin, false));
        // The coin blocks movement only when the second argument is true; empty cells never do,
        // and cells outside the grid always do.
        Assert.True(manager.RequestCollisionCheck(coin, true));
        Assert.False(manager.RequestCollisionCheck(empty, false));
        Assert.False(manager.RequestCollisionCheck(empty, true));
        Assert.True(manager.RequestCollisionCheck(outside, false));
    }

    [Fact]
    public void EscapeOnlyOnTheEscapeBlock()
    {
        Assert.True(manager.RequestEscapeBlockCheck(new int2(6, 4)));
        Assert.False(manager.RequestEscapeBlockCheck(new int2(5, 4)));
    }

    [Fact]
    public void TypedDeletionRemovesOnlyTheExpectedType()
    {
        // Deletion needs the cell's type to match: the vault is type 3, so asking for type 2
        // leaves it in place.
        Assert.False(manager.RequestBlockTypeDeletion(vault, 2));
        Assert.False(manager.RequestBlockTypeDeletion(outside, 2));
        Assert.True(manager.RequestBlockTypeDeletion(coin, 2));
        Assert.Equal(0, manager.RequestBlock(coin).id);
        Assert.Equal(3, manager.RequestBlock(vault).blockType);
    }

    [Fact]
    public void VaultsFirstModifierIsItsCost()
    {
        Assert.Equal(3, manager.CallModifierOnCollision(vault)[0].modifierValue);
        Assert.Empty(manager.CallModifierOnCollision(outside));
    }

    [Fact]
    public void ModifierChecksByCellAndBorder()
    {
        Assert.False(manager.RequestModifierCheck(empty));
        Assert.True(manager.RequestModifierCheck(coin));
        Assert.True(manager.RequestModifierCheck(outside));
        Assert.True(manager.RequestModifierCheckIsBorder(new int2(0, 3)));
        Assert.False(manager.RequestModifierCheckIsBorder(coin));
        Assert.False(manager.RequestModifierCheckIsBorder(outside));
    }

    [Fact]
    public void RequestBlockGivesTheLevelsBlock()
    {
        // isActive is left at its default false, so the level's vault starts closed.
        Assert.Equal(new block { id = 13, blockType = 3 }, manager.RequestBlock(vault));
    }
}
