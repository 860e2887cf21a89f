/*
 * Wires a Quit button that exits the application and a Retry button that keeps this panel open
 * while the network is unreachable, or else hides it and calls
 * LicenseController.Instance.Initialized.
 */
using UnityEngine;
using UnityEngine.UI;


public class InternetCheck : MonoBehaviour
{
    public Button _quit;
    public Button _retry;
    void Start()
    {
        _quit.onClick.AddListener(()=> Application.Quit());

        _retry.onClick.AddListener(()=> {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                gameObject.SetActive(true);
                return;
            }   
            gameObject.SetActive(false);
            LicenseController.Instance.Initialized();
         });



    }

    void Update()
    {

    }

}
