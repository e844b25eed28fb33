// Stand-in for the Unity Purchasing (IAP) plug-in (namespace UnityEngine.Purchasing). Only the
// kinds of product for now; the diamond shop adds the store calls it needs, where a purchase
// answers unpaid.
namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
}
