// The start: does the Unity engine's part in loading the scene, and no more.
using System.Reflection;
using Unity.Netcode;
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// Starts an empty scene, creates the game's objects, spawns and starts them, and returns the requests manager
    /// </summary>
    public static AP_BlockMatrixRequestsManager Load()
    {
        // Clearing first drops the components of an earlier load, so FindAnyObjectByType and the
        // loop below see only this scene's objects.
        MonoBehaviour.scene.Clear();
        new GameObject().AddComponent<LevelDataManager>();
        GameObject grid = new();
        grid.transform.position = new Vector3(3, -2, 0);
        grid.AddComponent<BlockGrid>();
        GameObject player = new();
        player.AddComponent<ItemControl>();
        player.AddComponent<CoinControl>();
        AP_BlockMatrixRequestsManager manager = player.AddComponent<AP_BlockMatrixRequestsManager>();
        // Components start in the order they were added: level data, grid, then the player's
        // components.
        foreach (MonoBehaviour component in MonoBehaviour.scene)
        {
            if (component is NetworkBehaviour networkBehaviour)
            {
                // Set before Start, as a spawn would; an unspawned CoinControl adds no funds, as
                // the tests show.
                networkBehaviour.IsSpawned = true;
            }
            // The scripts' Start methods are private, hence NonPublic; a component without one is
            // skipped.
            component.GetType().GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
        }
        return manager;
    }

    public static void Main()
    {
        AP_BlockMatrixRequestsManager manager = Load();
        Debug.Log($"Started: grid {manager.blockSystems.gridDimensions.x}x{manager.blockSystems.gridDimensions.y}, coin id {manager.GetCoinId()}, funds {manager.coinControl.GetFundCount()}");
    }
}
