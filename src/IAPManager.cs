using UnityEngine;
using Billing;

/// <summary>
/// In-app purchases of the products in Products.Items through the store, reported to the shop
/// that owns this manager.
/// </summary>
public class IAPManager : MonoBehaviour
{
    private LollipopShopUI m_Owner;

    public static IAPManager Create()
    {
        return new GameObject("IAPManager").AddComponent<IAPManager>();
    }

    public void Init(LollipopShopUI owner)
    {
        m_Owner = owner;
        Store.Register(Products.Items.Keys);
    }

    /// <summary>
    /// Sends the purchase to the store; false, and nothing sent, for an id that is not a product.
    /// </summary>
    public bool BuyItem(string productId)
    {
        if (!Products.Items.ContainsKey(productId))
            return false;

        Store.Purchase(productId, OnPurchased);
        return true;
    }

    public void Dispose()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// An answer that comes after Dispose is dropped.
    /// </summary>
    private void OnPurchased(string productId, PurchaseResult result)
    {
        if (this == null)
            return;

        switch (result)
        {
            case PurchaseResult.Paid:
                m_Owner.OnBuySuccess(productId);
                break;
            case PurchaseResult.Cancelled:
                m_Owner.OnBuyFail(productId);
                break;
            default:
                m_Owner.PurchaseProductUnavailable(productId);
                break;
        }
    }
}
