/*
 * Runs a key-based licence countdown kept in PlayerPrefs. Start checks reachability, then
 * Initialized either resumes a saved length through Tick or shows the licence objects, and on
 * first run grants a seven-day Free licence through ResetTimer. UseKey posts the typed key through
 * CallAPI and the DOCallAPI coroutine, and GetKeysResponse passes dictionary entries to SplitKeys,
 * which lists them and can apply the first one. ResetTimer saves the start instant and shows an
 * accept prompt; LoadScene then calls Tick, which loads the next build scene and enables counting.
 * The static singleton, dates and tick flag outlive scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;


public class LicenseController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; the static CallAPI starts its coroutine on this instance.
    /// </summary>
    public static LicenseController Instance; // Global instance
    private static DateTime currentDate;
    /// <summary>
    /// Start instant of the current licence, restored from the "sysString" preference.
    /// </summary>
    private static DateTime oldDate;

    public GameObject[] LicenseGameObject;

    public Text TimeDisplay;

    /// <summary>
    /// Check is the licence span set by Tick, and Default is the zero lower bound used by
    /// CalculateTime.
    /// </summary>
    private static TimeSpan Check;
    private static TimeSpan Default;
    private static bool CanTick; //To activate the countdown every time this timer deactivate itself, otherwise It will always activate and deactivate

    public InputField keyInput;

    /// <summary>
    /// DOCallAPI appends "/" and the endpoint name to this base.
    /// </summary>
    private string apiURL = "http://api.licence-server.example/api/v1/licence/key";

    /// <summary>
    /// CallAPI returns silently until Init sets this, which Awake does.
    /// </summary>
    private static bool initialized;
    /// <summary>
    /// SplitKeys adds one entry per listed key, and nothing shown here clears the list between
    /// calls.
    /// </summary>
    private List<LicenceData> potentialKeys = new List<LicenceData>();

    public Transform leaderboardContainer;
    public GameObject leaderboardEntryPrefab;

    public Button button;

    public Text Message;
    public Text LicenseType;
    public LicenceData currentLicense;
    /// <summary>
    /// When this is true, the first key in the next response is applied with ResetTimer, and then
    /// the flag is cleared.
    /// </summary>
    bool showKeys = false;

    public GameObject loading;
    public GameObject Accept;
    public Text AcceptText;
    public GameObject internetNotconnected;

    /// <summary>
    /// This is the length from the last ResetTimer, and LoadScene passes it to Tick.
    /// </summary>
    private int lenght;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            // A duplicate destroys its own GameObject but still falls through to Init, which only
            // sets the static flag.
            Destroy(gameObject);
        }
        Init();
    }
    /// <summary>
    /// Sends the input text as the single "key" field; the argument decides whether the first
    /// returned key is applied.
    /// </summary>
    public void UseKey(bool showKeys)
    {
        string keyValue = keyInput.text;
        Dictionary<string, object> outPara = new Dictionary<string, object>
        {
            {"key", keyValue}
        };
        this.showKeys = showKeys;
        GetKeys(outPara, GetKeysResponse);
    }
    private void Start()
    {
        // With no network, the offline object is shown and Initialized is skipped, so neither the
        // saved licence nor the first-run grant is handled.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            internetNotconnected.SetActive(true);
            return;
        }
        Initialized();
        
    }
    public void Initialized()
    { 
        // Written by Save; it is 0 when nothing has been saved, because GetInt defaults to 0.
        int len = PlayerPrefs.GetInt("len");
        Debug.Log("2");
        if (len > 0)
        {

            Tick(len);
        }
        else ToggleObjectStates(true);
        // The first-run grant runs after the branch above, so on a first run the licence objects
        // are shown and then the accept prompt opens with seven days.
        if (PlayerPrefs.GetInt("firstTime", 0) == 0)
        {
            Debug.Log("3");
            PlayerPrefs.SetInt("firstTime", 1);
            ResetTimer(7, "jdcsdjihkcbkwdjcbhwdjcbdwkjckd", LicenseTypeEnum.Type.Free);
        }
    }
    void ToggleObjectStates(bool state)
    {
        foreach (GameObject item in LicenseGameObject)
        {
            item.SetActive(state);
        }
    }
    void Tick(int len)
    {

        // A length of exactly 2 is read as minutes and any other as days: 7 gives 7 days, and 2
        // gives 2 minutes.
        if (len != 2)
        {
            Check = TimeSpan.FromDays(len);
        }
        else
        {
            Check = TimeSpan.FromMinutes(len);
        }
        string yk = PlayerPrefs.GetString("yk");
        int type=PlayerPrefs.GetInt("type");
        // currentLicense is rebuilt only when a key was saved; otherwise it stays as it was.
        if (!string.IsNullOrEmpty(yk))
        {
            currentLicense = new LicenceData(yk,new KeyData("true",len, type));
        }
        // Restores the instant that Save wrote as DateTime binary text. If it is missing, the
        // fallback is the static currentDate, which is DateTime.MinValue before its first
        // assignment, so the elapsed time exceeds any span.
        oldDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("sysString", currentDate.ToBinary().ToString())));

        Default = TimeSpan.Zero;
        CanTick = true;
        // This loads the next scene by build index; DontDestroyOnLoad keeps the controller, so
        // Update keeps counting in that scene.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    // Update is called once per frame
    void Update()
    {
        CalculateTime();
    }

    /// <summary>
    /// The elapsed time since oldDate must lie strictly between zero and Check for the countdown to
    /// show. A negative or zero gap, as when the clock is set back, or a gap beyond Check, stops
    /// ticking and shows the licence objects again.
    /// </summary>
    void CalculateTime()
    {
        if (CanTick)
        {
            currentDate = DateTime.Now;
            TimeSpan Differnce = currentDate - oldDate;
            if (Differnce > Default && Differnce < Check)
            {
                ToggleObjectStates(false);
                // The remaining span is shown as days:hours:minutes:seconds; 1 day 2 h 3 m 4 s
                // left shows "01:02:03:04".
                TimeSpan newDifferences = Check - Differnce;
                string time = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", newDifferences.Days, newDifferences.Hours, newDifferences.Minutes, newDifferences.Seconds);
                if (LicenseType != null)
                    LicenseType.text = "License type: " + currentLicense.keyData.Type.ToString();
                TimeDisplay.text = time;
            }
            else if (Differnce <= Default)
            {
                CanTick = false;
                ToggleObjectStates(true);
            }

            if (Differnce > Check)
            {
                CanTick = false;
                ToggleObjectStates(true);
            }
        }
    }

    /// <summary>
    /// Stores the start instant as DateTime binary text so that FromBinary restores it exactly,
    /// along with the length, key and the type as an int.
    /// </summary>
    void Save(int len, string yk, LicenseTypeEnum.Type type)
    {
        PlayerPrefs.SetString("sysString", DateTime.Now.ToBinary().ToString());
        PlayerPrefs.SetInt("len", len);
        PlayerPrefs.SetString("yk", yk);
        PlayerPrefs.SetInt("type", (int)type);


        string a = "";
        // Here a length of 2 is read as hours when the end-time text is built; any other length is
        // read as days.
        if (len != 2)
        {
            a = DateTime.Now.AddDays(len).ToString();
        }
        else
        {
            a = DateTime.Now.AddHours(len).ToString();

        }
        PlayerPrefs.SetString("endTime", a);
        // currentLicense must already be set, because Save writes into it.
        currentLicense.endTime = a;
        print("License has been purchased by this time: " + DateTime.Now);
        print("End time: " + a);


    }

    /// <summary>
    /// Saves, then reloads oldDate from the value just written so that the countdown starts now.
    /// CanTick is not set and no scene is loaded; that waits for LoadScene.
    /// </summary>
    public void ResetTimer(int len, string yk, LicenseTypeEnum.Type type)
    {
        Save(len, yk, type);

        currentDate = DateTime.Now;
        oldDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("sysString", currentDate.ToBinary().ToString())));
        lenght = len;
        Accept.SetActive(true);
        AcceptText.text = $"You have received " + type.ToString() + " License for " + len + " days\n Click Accept to proceed";
    }
   
    private void OnDisable()
    {
        // Counting stops here, and only Tick sets CanTick back to true.
        CanTick = false;
    }

  
    public void Init()
    {
        initialized = true;
    }

    void GetKeysResponse(Response response)
    {
        // This hides the loading object that DOCallAPI showed before sending.
        loading.SetActive(false);
        if (response.status)
        {
            List<Dictionary<string, object>> Keys = new List<Dictionary<string, object>>();
            foreach (object leader in response.data)
            {
                // Only items whose runtime type is exactly Dictionary<string, object> are kept;
                // other items in data are dropped.
                if (leader.GetType() == typeof(Dictionary<string, object>))
                {
                    Keys.Add(leader as Dictionary<string, object>);
                }
            }

            SplitKeys(Keys);
            Debug.Log("call successful");
        }
        else
        {
            Debug.LogWarning("Error: " + response.msg);
        }
    }

    /// <summary>
    /// Destroys the container's previous rows, then instantiates one prefab row per entry. The
    /// prefab needs children named Key, Active, Validity, Type and Expire that carry Text
    /// components.
    /// </summary>
    public void SplitKeys(List<Dictionary<string, object>> leaders)
    {
        var leaderboardList = leaders.ToArray();

        foreach (Transform child in leaderboardContainer)
        {
            Destroy(child.gameObject);
        }

        for (int i = 0; i < leaderboardList.Length; i++)
        {
            var leader = leaderboardList[i];
            var instance =
                Instantiate(leaderboardEntryPrefab);
            instance.transform.SetParent(leaderboardContainer);
            instance.transform.localScale = Vector3.one;
            var key = instance.transform.Find("Key").GetComponent<Text>();
            var active = instance.transform.Find("Active").GetComponent<Text>();
            var validity = instance.transform.Find("Validity").GetComponent<Text>();
            var type = instance.transform.Find("Type").GetComponent<Text>();
            var expire = instance.transform.Find("Expire").GetComponent<Text>();

            // The casts fix the entry shape: "key" is a string, "active" a bool, "validity" a
            // string holding an int, and "type" an int. Any other shape throws.
            string mKey = (string)leader["key"];
            bool mActive = (bool)leader["active"];
            int mValidity = int.Parse((string)leader["validity"]);
            int mType = (int)leader["type"];
            key.text = "Key: " + mKey;
            active.text = "Active State: " + mActive.ToString();
            validity.text = "Validity State: " + mValidity.ToString();
            type.text = "Type: " + ((LicenseTypeEnum.Type)mType).ToString();
            // The expiry shown is now plus the validity in days, not a date from the server.
            expire.text = "Expires: " + DateTime.Now.AddDays(mValidity).ToString();

            potentialKeys.Add(new LicenceData(mKey, new KeyData(mActive.ToString(),  mValidity, mType)));

            // The flag is cleared before ResetTimer, so only the first entry is applied.
            if (showKeys)
            {
                showKeys = false;
                ResetTimer(mValidity, mKey, (LicenseTypeEnum.Type)mType);
            }
        }
    }

    public static void GetKeys(Dictionary<string, object> parameters, Action<Response> OnFinished)
                {
        // Sends a POST to the "check-validity" endpoint with the given fields as a JSON body.
        CallAPI("check-validity", OnFinished, "POST", parameters);
    }

    /// <summary>
    /// A static entry point that runs DOCallAPI on the singleton; before Init it returns without
    /// calling OnFinished.
    /// </summary>
    public static void CallAPI(string endpoint, Action<Response> OnFinished, string httpMethod, Dictionary<string, object> parameters = null)
    {
        if (!initialized)
                {
                    return;
                }

        Instance.StartCoroutine(Instance.DOCallAPI(endpoint, OnFinished, httpMethod, parameters));
                }

    /// <summary>
    /// Builds a flat JSON object by hand, with commas between items: Int32 and Boolean values go in
    /// bare, and every other value goes in as text inside quotes. The UseKey payload becomes
    /// {"key": "abc"}. A null value throws at GetType.
    /// </summary>
    static string JsonFromDictionary(Dictionary<string, object> dict)
    {
        string output = "{";
        int i = 0;
        foreach (KeyValuePair<string, object> item in dict)
        {
            string temptext = "\"" + item.Key + "\": ";

            if (item.Value.GetType() == typeof(System.Int32) || item.Value.GetType() == typeof(System.Boolean))//if numeric, don't add quotes
            {
                temptext = temptext + item.Value + (i < dict.Count - 1 ? "," : "");
            }
            else//otherwise add quotes
            {
                temptext = temptext + "\"" + item.Value + "\"" + (i < dict.Count - 1 ? "," : "");
            }

            output += temptext;
            i++;
        }
        output += "}";
        return output;
    }
    public void LoadScene()
    {
       
        // Uses the length stored by the last ResetTimer; before any ResetTimer it is 0, which Tick
        // reads as zero days.
        Tick(lenght);
    }
    IEnumerator DOCallAPI(string endpoint, Action<Response> OnFinished, string httpMethod, Dictionary<string, object> parameters = null)
    {
        // With no reachability, a failed Response goes to OnFinished, or the error is logged when
        // there is no callback.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            string noInternetDebug = "API Call Failed for " + endpoint + ": No internet.";

            if (OnFinished != null)
            {
                OnFinished(new Response(false, noInternetDebug, null));
            }
            else
            {
                Debug.LogError(noInternetDebug);
            }
        }
        else
        {
            loading.SetActive(true);
            string url = apiURL + "/" + endpoint;
            Debug.Log("url: " + url);
            using (UnityWebRequest www = new UnityWebRequest(url, httpMethod))
            {
                www.downloadHandler = new DownloadHandlerBuffer();
                // Only POST gets a body, sent as UTF-8 JSON with a matching content type; other
                // methods send no body.
                if (httpMethod.ToUpper() == "POST")
                {
                    www.SetRequestHeader("Content-Type", "application/json");
                    string json = JsonFromDictionary(parameters);
                    if (Application.isEditor)
                    {
                        Debug.Log("JSON going to Server: " + json);
                    }

                    byte[] jsonToSend = new System.Text.UTF8Encoding().GetBytes(json);
                    www.uploadHandler = new UploadHandlerRaw(jsonToSend);
                }

                yield return www.SendWebRequest();
                // On success the body is parsed as a ServerResponse wrapper and its inner response
                // is passed on; if OnFinished is null, a successful body is discarded.
                if (string.IsNullOrEmpty(www.error) && !www.isNetworkError)
                {
                    if (OnFinished != null)
                    {
                        if (Application.isEditor)
                        {
                            Debug.Log("CallAPI with url: " + url + "  using httpMethod: " + httpMethod);
                            Debug.Log("ServerResponse was: " + www.downloadHandler.text);
                        }

                        // The body must carry a top-level "response" object with status, msg and
                        // data.
                        ServerResponse response = JsonReader.Deserialize<ServerResponse>(www.downloadHandler.text);
                        OnFinished(response.response);
                    }
                }
                else
                {
                    if (OnFinished != null)
                    {
                        OnFinished(new Response(false, www.error, null));
                    }
                    else
                    {
                        Debug.LogError(www.error);
                    }
                }
            }
        }
    }
}
/// <summary>
/// This wrapper matches a server body whose top-level field is "response"; the parameterless
/// constructor serves deserialization.
/// </summary>
[Serializable]
class ServerResponse
{
    public Response response;

    public ServerResponse()
    {
    }

    public ServerResponse(Response response)
    {
        this.response = response;
    }
}

[Serializable]
public class Response
{
    public bool status;
    public string msg;
    public List<object> data = new List<object>();

    public Response()
    {
    }

    /// <summary>
    /// This constructor replaces the default empty list, so data is null for the failure responses
    /// built in DOCallAPI.
    /// </summary>
    public Response(bool status, string msg, List<object> data = null)
    {
        this.status = status;
        this.msg = msg;
        this.data = data;
    }
}
[Serializable]
public class LicenceData
{
    public string Key;
    /// <summary>
    /// Filled only by Save, with the computed end time as text.
    /// </summary>
    public string endTime;
    public KeyData keyData;

    public LicenceData(string Key, KeyData keyData)
    {
        this.Key = Key;
        this.keyData = keyData;
    }
}
/// <summary>
/// The int type from PlayerPrefs or the server is cast to the enum here, and Active is kept as
/// text.
/// </summary>
[Serializable]
public class KeyData
{
    public string Active;
    public LicenseTypeEnum.Type Type;
    public int Validity;

    public KeyData(string Active, int Validity, int Type)
    {
        this.Type = (LicenseTypeEnum.Type)Type;
        this.Active = Active;
        this.Validity = Validity;
    }
}


public class LicenseTypeEnum
{
    /// <summary>
    /// The int values 0 to 3 of these members are what get stored under "type" and read from server
    /// entries.
    /// </summary>
    public enum Type { Regular, Basic, Season, Free }
}
