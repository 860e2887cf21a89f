/*
 * Registers this object's children as screens and switches between them by name. Start activates
 * each child, sets it up and adds it, opens Login, then logs in with stored credentials when
 * BackendManager allows auto-login. Every open goes through DelayLoad: all screens close, Loading
 * shows for loadTime seconds, then the target opens and Loading closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;
    public float loadTime = 2f;
    public List<ScreenIdentity> Screens = new List<ScreenIdentity>();
    public ScreenIdentity loading;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        foreach (Transform t in transform)
        {
            // Each child is activated before SetUp, so inactive children are set up too.
            t.gameObject.SetActive(true);
            t.gameObject.GetComponent<ScreenIdentity>().SetUp();
            Screens.Add(t.gameObject.GetComponent<ScreenIdentity>());
        }

        loading = GetScreen("Loading");

        OpenScreen(GetScreen("Login"));

        var userDetails = JsonUtility.FromJson<UserCredentials>(PlayerPrefs.GetString("UserCredentials", ""));
        if (userDetails != null && BackendManager.Instance.autoLogin)
        {
            LoginManager.Instance.Login(userDetails.playerDetails.email, userDetails.playerDetails.password);
        }
    }

    /// <summary>
    /// A second open within loadTime starts another coroutine; the first still opens its screen
    /// once its own wait ends.
    /// </summary>
    IEnumerator DelayLoad(ScreenIdentity screenToOpen)
    {
        CloseAll();
        loading.Open();
        yield return new WaitForSeconds(loadTime);
        screenToOpen.Open();
        // When the target is Loading itself, it stays open.
        if (screenToOpen != loading)
            loading.Close(true);
    }

    public void OpenScreen(ScreenIdentity screenToOpen)
    {
        if (screenToOpen != null)
            StartCoroutine(DelayLoad(screenToOpen));
    }

    /// <summary>
    /// Returns the screen before it opens, so callers can fill it in during the delay; returns null
    /// if no screen has that name.
    /// </summary>
    public ScreenIdentity OpenScreen(string screen)
    {
        var screenToOpen = GetScreen(screen);
        if (screenToOpen != null)
            StartCoroutine(DelayLoad(screenToOpen));

        return screenToOpen;
    }
    public void CloseScreen(string screen)
    {
        // An unknown name makes GetScreen return null, and this line then throws
        // NullReferenceException.
        GetScreen(screen).Close(true);
    }

    public void Open(string screen)
    {
        OpenScreen(GetScreen(screen));
    }

    public void CloseAll()
    {
        for (int i = 0; i < Screens.Count; i++)
        {
            Screens[i].Close(false);
        }
    }

    /// <summary>
    /// Scans the whole list, so with duplicate names the last match wins; a miss is logged and
    /// returns null.
    /// </summary>
    private ScreenIdentity GetScreen(string screen)
    {
        ScreenIdentity s = null;
        for (int i = 0; i < Screens.Count; i++)
        {
            if (Screens[i].ScreenName == screen)
                s = Screens[i];
        }
        if (s == null)
            Debug.Log("It empty: " + screen);
        return s;
    }
}
