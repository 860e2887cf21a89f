/*
 * Registers an account from the sign-up fields through BackendManager, opening the Loading screen
 * first; Successfull loads the next scene in build order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SignUpManager : MonoBehaviour
{
    [Header("Component")]
    public static SignUpManager Instance;
    public InputField Email;
    public InputField Username;
    public InputField Password;
    public Button Submit;

    void Awake()
    {
        // Instance points at the most recently awakened SignUpManager.
        Instance = this;
    }

    void Start()
    {
        Submit.onClick.AddListener(Register);
    }
    public void Register()
    {
        Register(Email.text, Username.text, Password.text);
    }
    public void Register(string email, string username, string password)
    {
        Debug.Log("regis");
        UIManager.Instance.OpenScreen("Loading");
        // The username field goes to the backend under the key name, beside email and password.
        Dictionary<string, object> credentials = new Dictionary<string, object>
        {
            {"email", email },
            {"name", username },
            {"password", password }
        };

        BackendManager.Register(credentials);
    }

    public void Successfull()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
