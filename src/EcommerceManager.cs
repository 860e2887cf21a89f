/*
 * Sends marketplace requests for a colony: cancelling, creating, listing and buying sales, and
 * fetching average prices. Each public static method builds a parameter dictionary holding the
 * api_token kept by BackendManager. CallAPI then runs DOCallAPI as a coroutine on the Instance set
 * in Awake, so an awake EcommerceManager and a filled userCredentials are both needed first.
 * Cancel, create and buy hand the reply to the caller's callback. List and average-price replies
 * go to OnConnectListSales and OnConnectAveragePrices instead, which rebuild the public sales and
 * averagePrices lists and call nobody back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using JsonFx.Json;

public class EcommerceManager : MonoBehaviour
{
    /// <summary>
    /// The last EcommerceManager to run Awake; every static request method dispatches its coroutine
    /// through it.
    /// </summary>
    public static EcommerceManager Instance;
    /// <summary>
    /// Replaced as a whole by OnConnectListSales on each successful list reply.
    /// </summary>
    public List<Sale> sales = new List<Sale>();
    /// <summary>
    /// Replaced as a whole by OnConnectAveragePrices on each successful average-price reply.
    /// </summary>
    public List<AveragePrice> averagePrices = new List<AveragePrice>();

    /// <summary>
    /// DOCallAPI joins this and the endpoint name with a slash, so "list" is requested at apiURL +
    /// "/list".
    /// </summary>
    public string apiURL = "https://demoapi.example/api/v1/sales";

    void Awake()
    {
        Instance = this;
    }

    #region Public Methods

    /// <summary>
    /// Asks the server to cancel sale_id in the given colony; the server's reply, or a failure
    /// Response built locally, goes to OnFinished.
    /// </summary>
    public static void CancelSale(string colony, int sale_id, Action<Response> OnFinished)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("api_token", BackendManager.Instance.userCredentials.api_token);
        data.Add("colony", colony);
        data.Add("sale_id", sale_id);

        CallAPI("cancel", OnFinished, "POST", data);
    }

    /// <summary>
    /// Lists quantity units of a resource code at price_per_unit for the colony; the outcome
    /// reaches the caller only through OnFinished.
    /// </summary>
    public static void CreateSale(string colony, int resource, int quantity, int price_per_unit, Action<Response> OnFinished)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("api_token", BackendManager.Instance.userCredentials.api_token);
        data.Add("resource", resource);
        data.Add("quantity", quantity);
        data.Add("price_per_unit", price_per_unit);
        data.Add("colony", colony);

        CallAPI("create", OnFinished, "POST", data);
    }

    /// <summary>
    /// Has no caller callback: the reply rebuilds Instance.sales, so read that list only after the
    /// request coroutine has finished.
    /// </summary>
    public static void ListSales(string colony, int top_number, int quantity)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("api_token", BackendManager.Instance.userCredentials.api_token);
        data.Add("colony", colony);
        // -1 acts as "no limit", and both fields are sent only when neither is -1, so ListSales(c,
        // 10, -1) sends neither top_number nor quantity.
        if (top_number != -1 && quantity != -1)
        {
            data.Add("top_number", top_number);
            data.Add("quantity", quantity);
        }

        CallAPI("list", Instance.OnConnectListSales, "POST", data);
    }

    /// <summary>
    /// Requests purchase of sale_id in the colony; success or failure comes back through
    /// OnFinished.
    /// </summary>
    public static void Buy(string colony, int sale_id, Action<Response> OnFinished)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("api_token", BackendManager.Instance.userCredentials.api_token);
        data.Add("colony", colony);
        data.Add("sale_id", sale_id);

        CallAPI("buy", OnFinished, "POST", data);
    }

    /// <summary>
    /// Sends only the token; the reply rebuilds averagePrices through OnConnectAveragePrices.
    /// </summary>
    public static void AveragePrices()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("api_token", BackendManager.Instance.userCredentials.api_token);

        CallAPI("average-price", Instance.OnConnectAveragePrices, "POST", data);
    }


    #endregion

    #region API Call Code

    /// <summary>
    /// Starts DOCallAPI on Instance and returns at once, so the callback fires on a later frame.
    /// parameters may be null.
    /// </summary>
    public static void CallAPI(string endpoint, Action<Response> OnFinished, string httpMethod, Dictionary<string, object> parameters = null)
    {
        Debug.Log("Started: " + endpoint);

        Instance.StartCoroutine(Instance.DOCallAPI(endpoint, OnFinished, httpMethod, parameters));
    }

    /// <summary>
    /// Runs one request. It reports failure at once through OnFinished when the device has no
    /// network; otherwise it sends the request and waits. For POST the parameters are serialized
    /// into a JSON body with a JSON content type, and other methods send no body. A reply with no
    /// error is parsed with JsonFx into ServerResponse and its response member is passed on, while
    /// an error string becomes Response(false, error). Without a callback, failures are logged and
    /// successful replies are not parsed.
    /// </summary>
    private IEnumerator DOCallAPI(string endpoint, Action<Response> OnFinished, string httpMethod, Dictionary<string, object> parameters = null)
    {
        Debug.Log("End: " + endpoint);
        // Checked before any request object is built, so offline calls still report back through
        // the usual callback.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            string mes = "API Call Failed for " + endpoint + ": No internet.";
            if (OnFinished != null)
            {
                OnFinished(new Response(false, mes));
            }
            else
            {
                Debug.LogError(mes);
            }
        }
        else
        {
            string url = apiURL + "/" + endpoint;
            Debug.Log("url: " + url);
            using (UnityWebRequest www = new UnityWebRequest(url, httpMethod))
            {
                www.downloadHandler = new DownloadHandlerBuffer();
                if (httpMethod.ToUpper() == "POST")
                {
                    www.SetRequestHeader("Content-Type", "application/json");
                    // Send POST request with the Parameters in the right place (not on the url)
                    string json = JsonConvert.SerializeObject(parameters);
                    if (Application.isEditor)
                    {
                       Debug.Log("JSON going to Server: " + json);
                    }
                    
                    var bodyRaw = Encoding.UTF8.GetBytes(json);
                    www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                }
                yield return www.SendWebRequest();
                // Success needs both an empty error string and no network error; every other
                // outcome takes the failure branch.
                if (string.IsNullOrEmpty(www.error) && !www.isNetworkError)
                {
                    if (OnFinished != null)
                    {
                        if (Application.isEditor)
                        {
                            Debug.Log("CallAPI with url: " + url + "  using httpMethod: " + httpMethod);
                            Debug.Log("ServerResponse was: " + www.downloadHandler.text);
                        }
                        
                        ServerResponse serverResponse = JsonFx.Json.JsonReader.Deserialize<ServerResponse>(www.downloadHandler.text);

                        OnFinished(serverResponse.response);
                    }
                }
                else
                {
                    if (OnFinished != null)
                    {
                        OnFinished(new Response(false, www.error));
                    }
                    else
                    {
                        Debug.LogError(www.error);
                    }

                }
            }
        }
    }

    #endregion

    #region API calls methods
    /// <summary>
    /// Rebuilds averagePrices from a successful reply: items in data that are not dictionaries are
    /// dropped, and each remaining dictionary becomes one AveragePrice. On failure the list is left
    /// as it was and only the message is logged.
    /// </summary>
    public void OnConnectAveragePrices(Response response)
    {
        if (response.status == true)
        {
            List<Dictionary<string, object>> gotValues = new List<Dictionary<string, object>>();
            foreach (var value in response.data)
            {
                // Exact type match, so only items that deserialized to Dictionary<string, object>
                // are kept; nulls and other shapes are skipped.
                if (value != null && value.GetType() == typeof(Dictionary<string, object>))
                {
                    gotValues.Add(value as Dictionary<string, object>);
                }
            }
            Dictionary<string, object>[] avgPrices = gotValues.ToArray();

            int id = 0;
            int resource = 0;
            string avgPrice = "";
            int available = 0;

            // Cleared only once the reply is known to be good, so a failed call keeps the previous
            // prices.
            EcommerceManager.Instance.averagePrices.Clear();
            for (int i = 0; i < avgPrices.Length; i++)
            {
                Dictionary<string, object> values = avgPrices[i];
                if (values.ContainsKey("id"))
                {
                    // These are direct casts, so a value of another runtime type throws and leaves
                    // the list holding only the entries added so far.
                    id = (int)values["id"];
                }
                if (values.ContainsKey("resource"))
                {
                    resource = (int)values["resource"];
                }
                if (values.ContainsKey("avg_price"))
                {
                    // avg_price is kept as the server's string, not parsed into a number.
                    avgPrice = (string)values["avg_price"];
                }
                if (values.ContainsKey("available"))
                {
                    available = (int)values["available"];
                }
                EcommerceManager.Instance.averagePrices.Add(new AveragePrice()
                {
                    id = id,
                    resource = resource,
                    avgPrice = avgPrice,
                    available = available
                });
            }
            Debug.Log("response:" + response.data);
        }
        else
        {
            Debug.LogWarning("Error: " + response.msg);
        }
    }

    /// <summary>
    /// Filters data as OnConnectAveragePrices does, but resets every field for each entry. A
    /// missing key or a null value therefore leaves 0 or an empty string; for example, a sale whose
    /// locked_by is null gets locked_by 0.
    /// </summary>
    public void OnConnectListSales(Response response)
    {
        if (response.status == true)
        {
            List<Dictionary<string, object>> gotValues = new List<Dictionary<string, object>>();
            foreach (var value in response.data)
            {
                if (value != null && value.GetType() == typeof(Dictionary<string, object>))
                {
                    gotValues.Add(value as Dictionary<string, object>);
                }
            }
            Dictionary<string, object>[] sales = gotValues.ToArray();

            // Cleared only on success and after filtering, so a failed list call keeps the last
            // known sales.
            Instance.sales.Clear();

            for (int i = 0; i < sales.Length; i++)
            {
                Dictionary<string, object> values = sales[i];
                int id = 0;
                int resource = 0;
                int user_id = 0;
                string colony = "";
                int quantity = 0;
                string price_per_unit = "";
                int locked_by = 0;
                string expire_at = "";
                int ordered_by = 0;
                string ordered_at = "";
                string created_at = "";
                string updated_at = "";

                if (values.ContainsKey("id"))
                {
                    id = (int)values["id"];
                }
                if (values.ContainsKey("resource"))
                {
                    resource = (int)values["resource"];
                }
                if (values.ContainsKey("user_id"))
                {
                    user_id = (int)values["user_id"];
                }
                if (values.ContainsKey("colony"))
                {
                    colony = (string)values["colony"];
                }
                if (values.ContainsKey("quantity"))
                {
                    quantity = (int)values["quantity"];
                }
                if (values.ContainsKey("resource"))
                {
                    resource = (int)values["resource"];
                }
                if (values.ContainsKey("price_per_unit"))
                {
                    price_per_unit = (string)values["price_per_unit"];
                }
                // These fields may arrive as null; the null check keeps the cast from throwing and
                // leaves the default in place.
                if (values.ContainsKey("locked_by") && values["locked_by"] != null)
                {
                    locked_by = (int)values["locked_by"];
                }
                if (values.ContainsKey("expire_at") && values["expire_at"] != null)
                {
                    expire_at = (string)values["expire_at"];
                }
                if (values.ContainsKey("ordered_by") && values["ordered_by"] != null)
                {
                    ordered_by = (int)values["ordered_by"];
                }
                if (values.ContainsKey("ordered_at") && values["ordered_at"] != null)
                {
                    ordered_at = (string)values["ordered_at"];
                }
                if (values.ContainsKey("created_at") && values["created_at"] != null)
                {
                    created_at = (string)values["created_at"];
                }
                if (values.ContainsKey("updated_at") && values["updated_at"] != null)
                {
                    updated_at = (string)values["updated_at"];
                }

                Instance.sales.Add(new Sale()
                {
                    id = id,
                    resource = resource,
                    user_id = user_id,
                    colony = colony,
                    quantity = quantity,
                    price_per_unit = price_per_unit,
                    locked_by = locked_by,
                    expire_at = expire_at,
                    ordered_by = ordered_by,
                    ordered_at = ordered_at,
                    created_at = created_at,
                    updated_at = updated_at

                });
            }
            Debug.Log("response:" + response.data);
        }
        else
        {
            Debug.LogWarning("Error: " + response.msg);
        }

    }
    #endregion
}

#region Classes

/// <summary>
/// One marketplace listing as rebuilt by OnConnectListSales; the price and the timestamps stay
/// strings exactly as received.
/// </summary>
[Serializable]
public class Sale
{
    public int id;
    public int resource; //Refer to Resource ID table
    public int user_id;
    public string colony = "";
    public int quantity;
    public string price_per_unit = "";
    public int locked_by;
    public string expire_at = "";
    public int ordered_by;
    public string ordered_at = "";
    public string created_at = "";
    public string updated_at = "";
}

/// <summary>
/// One row of the average-price reply; avgPrice holds the server's string value.
/// </summary>
[Serializable]
public class AveragePrice
{
    public int id;
    public int resource;
    public string avgPrice;
    public int available;
}

/// <summary>
/// Wrapper holding an array of AveragePrice under data.
/// </summary>
public class AveragePrices
{
    public AveragePrice[] data;
}

/// <summary>
/// Reply shape with status, msg and an AveragePrice array; DOCallAPI parses replies into
/// ServerResponse instead.
/// </summary>
[Serializable]
public class ServerResponses
{
    public bool status;
    public string msg;
    public AveragePrice[] data;
}

#endregion
