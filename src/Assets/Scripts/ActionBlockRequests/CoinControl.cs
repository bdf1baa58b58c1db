/*
 * Keeps a coin balance in a network variable that only the server may write. Callers check
 * HasFunds before RemoveFunds, and GetFundCount reads zero until the object is spawned.
 */
using Unity.Netcode;

public class CoinControl : NetworkBehaviour
{
    private NetworkVariable<int> funds = new NetworkVariable<int>(writePerm: NetworkVariableWritePermission.Server);
    public bool HasFunds(int value)
    {
        return funds.Value >= value;
    }
    public void AddFunds(int value)
    {
        funds.Value = funds.Value + value;
    }
    public void RemoveFunds(int value)
    {
        funds.Value = funds.Value - value;
    }
    public int GetFundCount()
    {
        // An unspawned object reports zero instead of reading the variable.
        if(!IsSpawned)
        {
            return 0;
        }
        return funds.Value;
    }
}
