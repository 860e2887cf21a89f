/*
 * Shows an approval message whose Okay button hides this screen and reopens the login screen,
 * while Successfull loads the next scene by build index. OnDisable strips every Okay listener, so
 * code that reopens this screen adds its own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class ApprovalManager : MonoBehaviour
{
    public static ApprovalManager Instance;
    public GameObject loginScreen;
    public TextMeshProUGUI message;
    public Button Okay;
    void Awake()
    {
        Instance = this;
        Okay.onClick.AddListener(() => { OnClickOkay(); });
    }
    public void OnClickOkay()
    {
        loginScreen.SetActive(true);
        gameObject.SetActive(false);
    }
    public void Successfull()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
    void OnDisable()
    {
        Okay.onClick.RemoveAllListeners();
    }
}
