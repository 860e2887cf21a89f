/*
 * Saves player data through BackendManager when the Save button is pressed, opening the Loading
 * screen while the request runs. On success the Approval screen shows a confirmation whose OK
 * button opens the SaveData screen; on failure the server message is logged as a warning. GetData
 * follows the same path with its own callback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SaveDataManager : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI message;
    [SerializeField] public Button SaveDataBtn;
    [SerializeField] public Button GetDataBtn;

    void Start()
    {
        SaveDataBtn.onClick.AddListener(SaveData);
    }
    public void SaveData()
    {
        UIManager.Instance.OpenScreen("Loading");
        BackendManager.SaveData(SubmitDataSucces);
        

    }

    public void GetData()
    {
        UIManager.Instance.OpenScreen("Loading");
        BackendManager.GetData(GetDataSucces);
    }
    void SubmitDataSucces(Response response)
    {
        if (response.status)
        {
            
            // OpenScreen returns the screen before its loading delay ends, so the text and
            // listener are set before it shows.
            ApprovalManager approvalObj = UIManager.Instance.OpenScreen("Approval").gameObject.GetComponent<ApprovalManager>();
            approvalObj.message.text = "Saved data";
            approvalObj.Okay.onClick.AddListener(() => {
                UIManager.Instance.OpenScreen("SaveData");
            });
            
            Debug.Log("call successful");
        }
        else
        {
            // On failure nothing new is opened, so the Loading screen stays up.
            Debug.LogWarning("Error: " + response.msg);
        }
    }

    void GetDataSucces(Response response)
    {
        if (response.status)
        {

            ApprovalManager approvalObj = UIManager.Instance.OpenScreen("Approval").gameObject.GetComponent<ApprovalManager>();
            approvalObj.message.text = "Saved data";
            approvalObj.Okay.onClick.AddListener(() => {
                UIManager.Instance.OpenScreen("SaveData");
            });

            Debug.Log("call successful");
        }
        else
        {
            Debug.LogWarning("Error: " + response.msg);
        }
    }

}
