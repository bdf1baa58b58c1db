/*
 * Holds at most one prize block type at a time, because AddRandomItem refuses while the queue is
 * non-empty. itemCount mirrors the queue's size as a server-written network value that
 * GetItemCount exposes once the object is spawned.
 */
using System.Collections.Generic;
using Unity.Netcode;

public class ItemControl : NetworkBehaviour
{
    public Queue<int> inventory = new();
    private NetworkVariable<int> itemCount = new NetworkVariable<int>(writePerm: NetworkVariableWritePermission.Server);
    /// <summary>
    /// Returns true if item was added
    /// </summary>
    /// <param name="blockTileSelector"></param>
    /// <returns></returns>
    public bool AddRandomItem(BlockTileSelector blockTileSelector)
    {
        if(HasItem())
        {
            return false;
        }
        inventory.Enqueue(blockTileSelector.GetRandomPrizeBlockType());
        itemCount.Value = 1;
        return true;
    }
    public int DequeueItem()
    {
        itemCount.Value = 0;
        // Queue.Dequeue throws on an empty queue, so callers check HasItem first.
        return inventory.Dequeue();
    }
    public bool HasItem()
    {
        return inventory.Count > 0;
    }

    public int GetItemCount()
    {
        if(!IsSpawned)
        {
            return 0;
        }
        return itemCount.Value;
    }
}
