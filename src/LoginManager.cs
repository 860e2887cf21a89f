/*
 * Sends login and password-reset requests from the login screen's fields to BackendManager,
 * opening the Loading screen first. Instance points at the most recently awakened LoginManager,
 * which UIManager uses for its automatic login. Successfull loads the next scene in build order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginManager : MonoBehaviour
{
    [Header("Component")]
    public static LoginManager Instance;
    public InputField Username;
    public InputField Password;
    public Button Submit;
    public Button Register;
    public Button Forgot;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Submit.onClick.AddListener(Login);
        Forgot.onClick.AddListener(ForgotPassword);
    }
    public void Login()
    {
        Login(Username.text, Password.text);
    }
    /// <summary>
    /// The username argument goes to the backend under the key email.
    /// </summary>
    public void Login(string username, string password)
    {
        UIManager.Instance.OpenScreen("Loading");
        Dictionary<string, object> credential = new Dictionary<string, object>
        {
            {"email", username },
            {"password", password }
        };

        BackendManager.Login(credential);
    }

    public void ForgotPassword()
    {
        UIManager.Instance.OpenScreen("Loading");
        // The reset request reuses the username field's text as the email.
        Dictionary<string, object> email = new Dictionary<string, object>
        {
            {"email", Username.text }
        };

        BackendManager.ForgotPassword(email, OnForgotPassword);
    }

    // The server's answer shows on the Approval screen, whose OK goes back to the Login screen.
    void OnForgotPassword(Response response)
    {
        ScreenIdentity scr = UIManager.Instance.OpenScreen("Approval");
        scr.gameObject.GetComponent<ApprovalManager>().message.text = response.msg;
        // AddListener adds one more listener with each reply, and earlier ones stay on the same
        // Okay button.
        scr.gameObject.GetComponent<ApprovalManager>().Okay.onClick.AddListener(() => { scr.gameObject.GetComponent<ApprovalManager>().OnClickOkay(); });
    }

    public void Successfull()
    {
        // Build index plus one: from scene 0 this loads scene 1.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
