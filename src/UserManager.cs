/*
 * Manages the logged-in user for the whole app: login and registration, a key-value store of
 * player data, and screenshot upload and download. BackendManager keeps one instance across scene
 * loads and exposes static methods that start coroutines on it. JSON requests go through CallAPI
 * and DOCallAPI, images through UploadPNG and DownloadImage. Login and Register remember the email
 * and password, then OnConnectSuccessful and HandleServerResponse turn the reply into a
 * UserCredentials holding the api_token that later requests, including EcommerceManager's, read.
 * The credentials are written to PlayerPrefs under "UserCredentials" whenever data is added, a
 * login succeeds or a save succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using JsonFx.Json;
using Newtonsoft.Json;
using UnityEngine.Networking;
using System.Text;


public class BackendManager : MonoBehaviour
{
    /// <summary>
    /// The first BackendManager to wake; any later copy destroys itself in Awake.
    /// </summary>
    public static BackendManager Instance;
    public string apiURL = "https://demoapi.example/api/v1";
    /// <summary>
    /// Set to true in every Awake, including that of a duplicate about to be destroyed.
    /// </summary>
    public static bool initialized;
    public UserCredentials userCredentials;
    public Texture2D Sprite;
    /// <summary>
    /// Derived from apiURL in Awake, so an Inspector change to apiURL also moves the upload
    /// endpoint.
    /// </summary>
    private string screenShotURL = "";
    /// <summary>
    /// Target that LoadScreenShot fills; LoadImage resizes it to the downloaded image, so the
    /// 355x355 size set in Start is only a starting value.
    /// </summary>
    public Texture2D tex;
    /// <summary>
    /// PNG bytes that UploadImage sends; set from Sprite in Start and replaced by SaveImage.
    /// </summary>
    public byte[] imageData;
    /// <summary>
    /// Captured by Login or Register, then copied over the player's email and password in
    /// HandleServerResponse.
    /// </summary>
    private string Email;
    private string Password;
    [HideInInspector]
    public UnityEvent OnConnect;
    [HideInInspector]
    public UnityEvent OnForgetPassword;
    [HideInInspector]
    public UnityEvent OnSaveImage;
    [HideInInspector]
    public UnityEvent OnSaveData;
    public bool autoLogin;

    public void Awake()
    {
        screenShotURL = apiURL + "/file/upload";
        // Keeps the first instance alive across scene loads; any later copy, such as one in a
        // reloaded scene, destroys its own GameObject.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
        initialized = true;
    }

    private void Start()
    {
        tex = new Texture2D(355, 355);
        // Sprite must be set and readable, since EncodeToPNG runs here at startup.
        imageData = Sprite.EncodeToPNG();
    }

    #region Public Methods

    /// <summary>
    /// Encodes the texture, keeps the bytes as imageData and uploads them; OnUploadSuccessful then
    /// records the returned URL and downloads the image back.
    /// </summary>
    public static void SaveImage(Texture2D tex)
    {
        Instance.imageData = tex.EncodeToPNG();
        BackendManager.UploadScreenShot(Instance.imageData, Instance.OnUploadSuccessful);
    }

    /// <summary>
    /// Merges each pair into the player's data, replacing an existing key in place, then sends the
    /// full data set. Each AddData call also rewrites PlayerPrefs, so a three-key dictionary is
    /// persisted three times before the upload starts.
    /// </summary>
    public static void SaveData(Dictionary<string, string> data)
    {
        foreach (KeyValuePair<string, string> d in data)
        {
            Instance.userCredentials.AddData(new DataToSave(d.Key, d.Value));
        }

        SaveData(Instance.SubmitDataSucces);
    }

    [ContextMenu("Test Save")]
    public void TestSave()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("Water", "Its water");
        data.Add("Colony", "Fibonacci");
        BackendManager.SaveData(data);
    }

    [ContextMenu("Test Get")]
    public void TestGet()
    {
        Debug.Log("Getting:" + GetData("Water"));
    }

    /// <summary>
    /// Returns the stored value for Key, or the literal "Empty" when no entry matches.
    /// </summary>
    public static string GetData(string Key)
    {
        return Instance.userCredentials.GetData(Key);
    }

    /// <summary>
    /// On success it fires OnSaveData, marks the player saved and persists the credentials; on
    /// failure it only logs and leaves saved unchanged.
    /// </summary>
    private void SubmitDataSucces(Response response)
    {
        if (response.status == true)
        {
            OnSaveData?.Invoke();
            Instance.userCredentials.playerDetails.saved = true;
            string playerDetailsString = JsonUtility.ToJson(Instance.userCredentials);
            PlayerPrefs.SetString("UserCredentials", playerDetailsString);
        }
        else
        {
            Debug.LogWarning("Error: " + response.msg);
        }
    }

    /// <summary>
    /// Null bytes leave tex untouched.
    /// </summary>
    private void LoadScreenShot(byte[] screenShotData)
    {
        if (screenShotData != null)
        {
            tex.LoadImage(screenShotData);
            tex.Apply();
        }
    }

    /// <summary>
    /// Takes the URL from any dictionary in data that carries screen_shot_url, the last one
    /// winning, fires OnSaveImage, then downloads that URL. If no item carries it, the previously
    /// stored URL is downloaded again.
    /// </summary>
    private void OnUploadSuccessful(Response response)
    {
        if (response.status == true)
        {
            foreach (var value in response.data)
            {
                if (value is Dictionary<string, object> values && values.ContainsKey("screen_shot_url"))
                {
                    userCredentials.playerDetails.screenShotURL = (string)values["screen_shot_url"];
                }
            }
            OnSaveImage?.Invoke();
            StartCoroutine(DownloadImage(userCredentials.playerDetails.screenShotURL));
        }
        else
        {
            Debug.LogWarning("Error: " + response.msg);
        }
    }
    /// <summary>
    /// Shared callback for Login and Register. On success it builds the credentials from the reply,
    /// fires OnConnect, then loads the next scene by build index. On failure it opens the Approval
    /// screen through UIManager, shows the server message and re-adds the Okay handler, because
    /// ApprovalManager removes all its listeners when disabled.
    /// </summary>
    public void OnConnectSuccessful(Response response)
    {
        if (response.status == true)
        {
            Debug.Log("Connect SUCCESS: " + response.status);
            // Starts from any stored copy, falling back to a new instance; HandleServerResponse
            // then replaces playerDetails and api_token.
            UserCredentials uc = JsonUtility.FromJson<UserCredentials>(PlayerPrefs.GetString("UserCredentials", ""));
            if (uc == null)
            {
                uc = new UserCredentials();
            }
            // Runs before OnConnect and the scene load, so userCredentials and PlayerPrefs are
            // already filled when those happen.
            HandleServerResponse(response, uc);
            OnConnect?.Invoke();
            Successfull();

            Debug.Log("call successful");
        }
        else
        {
            Debug.LogWarning("Error: " + response.msg);
            ScreenIdentity scr = UIManager.Instance.OpenScreen("Approval");
            scr.gameObject.GetComponent<ApprovalManager>().message.text = response.msg + "  Please try again";
            scr.gameObject.GetComponent<ApprovalManager>().Okay.onClick.AddListener(() => { scr.gameObject.GetComponent<ApprovalManager>().OnClickOkay(); });
        }
    }

    /// <summary>
    /// Rebuilds playerDetails from the reply. Each dictionary in data supplies name, email and
    /// screenshot URL when present, and all of its pairs are appended to data as strings through
    /// ToString. A screen_shot_url also starts a download. The token comes from the first item of
    /// data, then the captured email and password overwrite the player's, and the result becomes
    /// userCredentials and is saved to PlayerPrefs.
    /// </summary>
    private void HandleServerResponse(Response response, UserCredentials uc)
    {
        // A new Player, so entries loaded from PlayerPrefs are not carried into this session's
        // data.
        uc.playerDetails = new Player();
        List<Dictionary<string, object>> gotValues = new List<Dictionary<string, object>>();
        foreach (var value in response.data)
        {
            if (value != null && value.GetType() == typeof(Dictionary<string, object>))
            {
                gotValues.Add(value as Dictionary<string, object>);
            }
        }
        foreach (var value in gotValues.ToArray())
        {
            if (value.ContainsKey("name"))
            {
                uc.playerDetails.name = (string)value["name"];
            }
            if (value.ContainsKey("email"))
            {
                uc.playerDetails.email = (string)value["email"];
            }
            if (value.ContainsKey("screen_shot_url"))
            {
                uc.playerDetails.screenShotURL = (string)value["screen_shot_url"];
                Instance.StartCoroutine(DownloadImage(uc.playerDetails.screenShotURL));
            }
            List<DataToSave> datas = new List<DataToSave>();
            // Every pair is copied, name and email included, through AddRange rather than AddData,
            // so repeated keys are not merged and PlayerPrefs is written only at the end.
            foreach(var d in value)
            {
                datas.Add(new DataToSave(d.Key, d.Value.ToString()));
            }
            uc.playerDetails.data.AddRange(datas);

        }
        Debug.Log("Got details: " + response.status + " - " + response.msg + "   " + response.data.Count);
        // The first item of data must be a string holding the token; a string item is skipped by
        // the dictionary filter above, so it never enters the loop.
        uc.api_token = (string)response.data[0];
        // Applied after the loop, so the values captured at login win over any email read from the
        // reply.
        uc.playerDetails.email = Instance.Email;
        uc.playerDetails.password = Instance.Password;
        userCredentials = uc;
        string playerDetailsString = JsonUtility.ToJson(uc);
        PlayerPrefs.SetString("UserCredentials", playerDetailsString);
    }

    /// <summary>
    /// Copies the yk, type and sysString PlayerPrefs entries into the player's data when non-empty;
    /// each copy goes through AddData and so rewrites the stored credentials.
    /// </summary>
    public void SaveKeyDetails()
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("yk")))
        {
            Instance.userCredentials.AddData(new DataToSave("yk", PlayerPrefs.GetString("yk")));
        }
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("type")))
        {
                Instance.userCredentials.AddData(new DataToSave("type", PlayerPrefs.GetString("type")));
        }
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("sysString")))
        {
            Instance.userCredentials.AddData(new DataToSave("sysString", PlayerPrefs.GetString("sysString")));
        }
    }

    /// <summary>
    /// The upload is a coroutine, so SaveKeyDetails runs right away, before any reply arrives.
    /// </summary>
    public void UploadImage()
    {
        BackendManager.UploadScreenShot(imageData, OnUploadSuccessful);
        SaveKeyDetails();
    }
    public void Successfull()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    /// <summary>
    /// Removes only the stored copy; userCredentials in memory is left as it is.
    /// </summary>
    public void ClearData()
    {
        PlayerPrefs.DeleteKey("UserCredentials");
    }

    #endregion

    #region API calls methods

    /// <summary>
    /// Captures any key containing "email" or "password", such as "user_email", then posts the
    /// whole dictionary, captured keys included, to auth/login.
    /// </summary>
    public static void Login(Dictionary<string, object> parameters)
    {
        foreach(KeyValuePair<string, object> param in parameters)
        {
            if (param.Key.Contains("email"))
            {
                Instance.Email = param.Value.ToString();
            }
            if (param.Key.Contains("password"))
            {
                Instance.Password = param.Value.ToString();
            }
        }
        CallAPI("auth/login", Instance.OnConnectSuccessful, "POST", parameters);
    }

    /// <summary>
    /// Same capture as Login before posting to auth/register; both replies go to
    /// OnConnectSuccessful.
    /// </summary>
    public static void Register(Dictionary<string, object> parameters)
    {
        foreach (KeyValuePair<string, object> param in parameters)
        {
            if (param.Key.Contains("email"))
            {
                Instance.Email = param.Value.ToString();
            }
            if (param.Key.Contains("password"))
            {
                Instance.Password = param.Value.ToString();
            }
        }
        CallAPI("auth/register", Instance.OnConnectSuccessful, "POST", parameters);
        Debug.Log("regis: auth/register");
    }

    /// <summary>
    /// Passes the reply straight to the caller's OnFinished.
    /// </summary>
    public static void ForgotPassword(Dictionary<string, object> parameters, Action<Response> OnFinished)
    {
        CallAPI("ForgotPassword", OnFinished, "POST", parameters);
    }

    /// <summary>
    /// Flattens the player's data into one JSON object under "data" next to api_token, and the
    /// first entry wins when a key repeats. Example: entries (Water, a) and (Water, b) send "data":
    /// {"Water": "a"}. Repeats can arise from HandleServerResponse, which appends without merging.
    /// </summary>
    public static void SaveData(Action<Response> OnFinished)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        Dictionary<string, object> data = new Dictionary<string, object>();

        for (int i = 0; i < Instance.userCredentials.playerDetails.data.Count; i++)
        {
            if (!data.ContainsKey(Instance.userCredentials.playerDetails.data[i].key))
            {
                data.Add(Instance.userCredentials.playerDetails.data[i].key, Instance.userCredentials.playerDetails.data[i].data);
            }
        }

        json.Add("api_token", Instance.userCredentials.api_token);
        json.Add("data", data);

        CallAPI("game/data/save", OnFinished, "POST", json);
    }

    /// <summary>
    /// Sends only the token; the caller handles the reply.
    /// </summary>
    public static void GetData(Action<Response> OnFinished)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json.Add("api_token", Instance.userCredentials.api_token);

        CallAPI("game/data/get", OnFinished, "POST", json);
    }

    #endregion

    #region API Call Code

    /// <summary>
    /// Starts DOCallAPI on the singleton and returns at once; the callback fires when the request
    /// completes on a later frame.
    /// </summary>
    public static void CallAPI(string endpoint, Action<Response> OnFinished, string httpMethod, Dictionary<string, object> parameters = null)
    {
        Debug.Log("Started: " + endpoint);
         
        Instance.StartCoroutine(Instance.DOCallAPI(endpoint, OnFinished, httpMethod, parameters));
    }
    /// <summary>
    /// Same pattern for multipart PNG uploads through UploadPNG.
    /// </summary>
    public static void UploadScreenShot(byte[] bytes, Action<Response> OnFinished)
    {
        Instance.StartCoroutine(Instance.UploadPNG(bytes, OnFinished));
    }
    /// <summary>
    /// Builds a flat JSON object by string concatenation: int and bool values are written bare,
    /// other values are quoted through their ToString, and a comma follows every pair but the last.
    /// Example: {a: 1, b: "x"} gives {"a": 1,"b": "x"}.
    /// </summary>
    private static string JsonFromDictionary(Dictionary<string, object> dict)
    {
        string gottenJson = "{";
        int pos = 0;
        foreach (KeyValuePair<string, object> keyValue in dict)
        {
            string line = "\"" + keyValue.Key + "\": ";
            if (keyValue.Value.GetType() == typeof(int) || keyValue.Value.GetType() == typeof(bool))
            {
                line = line + keyValue.Value + (pos < dict.Count - 1 ? "," : "");
            }
            else
            {
                line = line + "\"" + keyValue.Value + "\"" + (pos < dict.Count - 1 ? "," : "");
            }

            gottenJson = gottenJson + line;
            pos += 1;
        }
        gottenJson += "}";
        return gottenJson;
    }
    
    /// <summary>
    /// Waits for the end of the frame, then fetches the URL. On success it stores the bytes in
    /// screesh before setting hasScreenShot, whose setter builds the player's texture from them,
    /// and then fills tex as well. A network or HTTP error only clears hasScreenShot.
    /// </summary>
    IEnumerator DownloadImage(string screenShotURL)
    {
        yield return new WaitForEndOfFrame();

        using (UnityWebRequest www = UnityWebRequest.Get(screenShotURL))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                userCredentials.playerDetails.hasScreenShot = false;
            }
            else
            {
                if (Application.isEditor)
                {
                    Debug.Log("CallAPI with url: " + screenShotURL + "  using httpMethod: " + "Post");
                    Debug.Log("ServerResponse was: " + www.downloadHandler.text);
                }

                byte[] screenShotData = www.downloadHandler.data;
                // Must come before the hasScreenShot assignment, because the setter reads screesh.
                userCredentials.playerDetails.screesh = screenShotData;
                userCredentials.playerDetails.hasScreenShot = true;
                Instance.LoadScreenShot(screenShotData);
            }
        }
    }

    /// <summary>
    /// Posts the bytes as a multipart form with the token and an image/png file part, then parses
    /// the reply as DOCallAPI does. Unlike DOCallAPI it has no reachability check, and it tests
    /// isHttpError directly.
    /// </summary>
    private IEnumerator UploadPNG(byte[] bytes, Action<Response> OnFinished)
    {
        yield return new WaitForEndOfFrame();

        WWWForm form = new WWWForm();
        form.AddField("api_token", Instance.userCredentials.api_token);
        form.AddBinaryData("image", bytes, "screenShot.png", "image/png");

        using (UnityWebRequest www = UnityWebRequest.Post(screenShotURL, form))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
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
            else
            {
                if (OnFinished != null)
                {
                    if (Application.isEditor)
                    {
                        Debug.Log("CallAPI with url: " + screenShotURL + "  using httpMethod: " + "Post");
                        Debug.Log("ServerResponse was: " + www.downloadHandler.text);
                    }
                    ServerResponse serverResponse = JsonFx.Json.JsonReader.Deserialize<ServerResponse>(www.downloadHandler.text);

                    OnFinished(serverResponse.response);
                }
            }
        }
    }

    /// <summary>
    /// Same flow as EcommerceManager.DOCallAPI, but against this class's apiURL: offline check,
    /// JSON body for POST, JsonFx parse of the reply into ServerResponse, and Response(false,
    /// error) on failure. Without a callback, successes are dropped and failures logged.
    /// </summary>
    private IEnumerator DOCallAPI(string endpoint, Action<Response> OnFinished, string httpMethod, Dictionary<string, object> parameters = null)
    {
        Debug.Log("End: " + endpoint);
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
                // ToUpper lets "post" and "POST" both send the JSON body.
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
}

#region Classes

/// <summary>
/// Player profile persisted with the credentials; JsonUtility stores public fields, so the flag
/// that is saved is hasScreenshot rather than the property.
/// </summary>
[Serializable]
public class Player
{
    public string name;
    public string email;
    public string password;
    public string username;
    public Texture2D screenShot;
    public string screenShotURL;
    [HideInInspector]
    public byte[] screesh;
    public bool hasScreenshot;
    /// <summary>
    /// Setting true destroys any old texture and builds a new 355x355 one, loading screesh when
    /// present; setting false only clears the flag.
    /// </summary>
    public bool hasScreenShot
    {
        get { return hasScreenshot; }
        set { 
            if(value == true)
            {
                if (screenShot != null)
                    UnityEngine.Object.Destroy(screenShot);
                screenShot = new Texture2D(355, 355);
                if (screesh != null)
                {
                    screenShot.LoadImage(screesh);
                    screenShot.Apply();
                }
            }
            hasScreenshot = value; 
        }
    }
    /// <summary>
    /// Key-value store: AddData keeps keys unique, while HandleServerResponse appends without
    /// checking.
    /// </summary>
    public List<DataToSave> data = new List<DataToSave>();

    /// <summary>
    /// Set after a successful SaveData reply.
    /// </summary>
    public bool saved = false;
}

/// <summary>
/// Token plus player profile; this whole object is what PlayerPrefs holds under "UserCredentials".
/// </summary>
[Serializable]
public class UserCredentials
{
    public Player playerDetails;
    public string api_token;

    /// <summary>
    /// Appends a new key or replaces the existing entry in place, then writes this whole object to
    /// PlayerPrefs. playerDetails must be non-null, or the lookup throws.
    /// </summary>
    public void AddData(DataToSave data)
    {
        if(!Contains(data.key))
        {
            playerDetails.data.Add(data);

            var stored = JsonUtility.FromJson<UserCredentials>(PlayerPrefs.GetString("UserCredentials", ""));
            if (stored == null)
            {
                new UserCredentials();
            }
            string playerDetailsString = JsonUtility.ToJson(this);
            PlayerPrefs.SetString("UserCredentials", playerDetailsString);
            Debug.Log($"Saving key:{data.key}");

        }else
        {
            Debug.Log("Already has key");
            playerDetails.data[GetIndex(data.key)] = data;
            var stored = JsonUtility.FromJson<UserCredentials>(PlayerPrefs.GetString("UserCredentials", ""));
            if (stored == null)
            {
                new UserCredentials();
            }
            string playerDetailsString = JsonUtility.ToJson(this);
            PlayerPrefs.SetString("UserCredentials", playerDetailsString);
            Debug.Log($"Updating keys:{data.key}");

        }

    }

    /// <summary>
    /// Linear scan over every entry.
    /// </summary>
    public bool Contains(string key)
    {
        bool doesHas = false;
        for (int i = 0; i < playerDetails.data.Count; i++)
        {
            if (playerDetails.data[i].key == key)
            {
                doesHas = true;
            }
        }
        return doesHas;
    }

    /// <summary>
    /// Returns the last matching index, or 0 when nothing matches; AddData calls it only after
    /// Contains has found the key.
    /// </summary>
    public int GetIndex(string key)
    {
        int index = 0;
        for (int i = 0; i < playerDetails.data.Count; i++)
        {
            if (playerDetails.data[i].key == key)
            {
                index = i;
            }
        }
        return index;
    }

    /// <summary>
    /// The last match wins, and the literal "Empty" comes back for an unknown key.
    /// </summary>
    public string GetData(string key)
    {
        string value = "Empty";
        for (int i = 0; i < playerDetails.data.Count; i++)
        {
            if (playerDetails.data[i].key == key)
            {
                value = playerDetails.data[i].data;
            }
        }
        return value;
    }
}

/// <summary>
/// Reply shape with string data; the request code parses replies into ServerResponse instead.
/// </summary>
[Serializable]
public class ServerDataClass
{
    public bool status;
    public string msg;
    public string[] data;
}

/// <summary>
/// One key-value pair of player data, both kept as strings.
/// </summary>
[Serializable]
public class DataToSave
{
    public string key;
    public string data;

    public DataToSave(string key, string data)
    {
        this.key = key;
        this.data = data;
    }
}

#endregion
