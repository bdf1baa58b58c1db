// Stand-in for Unity.Collections: CoinControl imports the namespace and uses nothing of it.
namespace Unity.Collections
{
}
