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
    }
    public void Login()
    {
        Login(Username.text, Password.text);
    }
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

    public void Successfull()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
