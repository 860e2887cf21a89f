/*
 * A Unity component for one UI screen that caches its name and Image and shows or hides the screen
 * by toggling its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenIdentity : MonoBehaviour
{
    public ScreenIdentity Screen;
    public Image ScreenImage;
    public string ScreenName;
    public GameObject NPC;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetUp()
    {
        ScreenName = gameObject.name;
        Screen = gameObject.GetComponent<ScreenIdentity>();
        // GetComponentInChildren searches this GameObject itself before its children, so an Image
        // here would be picked first.
        ScreenImage = gameObject.GetComponentInChildren<Image>();
    }

    public void Close(bool fade = true)
    {
        // Deactivating also hides all child objects.
        gameObject.SetActive(false);
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }
}
