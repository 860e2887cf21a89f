/*
 * Adds inspector context-menu commands that call EcommerceManager's sale, purchase and price
 * methods with fixed test values; the create, cancel and buy calls log their results through the
 * callbacks below.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestCommerce : MonoBehaviour
{
    [ContextMenu("Test cancel Sale")]
    public void CancelSale()
    {
        // Each command uses the same fixed game name.
        var game = "DutchLand";
        var saleId = 1;
        EcommerceManager.CancelSale(game, saleId, OnConnectCancelSale);
    }

    [ContextMenu("Test Create Sale")]
    public void CreateSale()
    {
        var game = "DutchLand";
        // Needs at least one entry in averagePrices; indexing an empty list throws.
        AveragePrice resource = EcommerceManager.Instance.averagePrices[0];
        EcommerceManager.CreateSale(game, resource.resource, 1, 2, OnConnectCreateSale);
    }

    [ContextMenu("Test List Sale")]
    public void ListSales()
    {
        var game = "DutchLand";
        var resources = 1;
        var page = 1;
        EcommerceManager.ListSales(game, resources, page);
    }

    [ContextMenu("Test List All Sales")]
    public void ListAllSales()
    {
        var game = "DutchLand";
        var resources = -1;
        var page = -1;
        EcommerceManager.ListSales(game, resources, page);
    }

    [ContextMenu("Test Buy")]
    public void Buy()
    {
        var game = "DutchLand";
        // Buys the first listed sale, so sales must hold at least one entry.
        var saleId = EcommerceManager.Instance.sales[0].id;
        EcommerceManager.Buy(game, saleId, OnConnectBuy);
    }

    [ContextMenu("Test Average Price")]
    public void AveragePrices()
    {
        EcommerceManager.AveragePrices();
    }

    /// <summary>
    /// Each callback only logs: a success message when status is true, otherwise the server's msg
    /// as a warning.
    /// </summary>
    public void OnConnectCancelSale(Response response)
    {
        if (response.status)
        {
            Debug.Log("Sale Cancelled");
        }
        else
        {
            Debug.LogWarning("Error: " + response.msg);
        }
    }

    public void OnConnectCreateSale(Response response)
    {
        if (response.status)
        {
            Debug.Log("Successfully Created Sale");
        }
        else
        {
            Debug.LogWarning("Error: " + response.msg);
        }
    }

    public void OnConnectBuy(Response response)
    {
        if (response.status)
        {
            Debug.Log("call successful");
        }
        else
        {
            Debug.LogWarning("Error: " + response.msg);
        }

    }

}
