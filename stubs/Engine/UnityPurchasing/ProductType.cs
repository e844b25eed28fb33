// Stand-in for the Unity Purchasing (IAP) plug-in (namespace UnityEngine.Purchasing): the kinds of
// product. The store calls are in Purchasing.cs.
namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
}
