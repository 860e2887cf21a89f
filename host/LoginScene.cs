// The host's LoginScene: the objects and wiring its scene file would hold.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Game
    {
        static InputField Field(string name, GameObject parent) { return Add<InputField>(Node(name, parent)); }

        // 3: sign in / register (UIManager's screens), player data, and the market test items.
        // GAME_AUTO_LOGIN (default 1) is BackendManager's autoLogin tick box; userCredentials is
        // what Unity makes of the serialized field (never null, empty data).
        static void BuildLoginScene()
        {
            Add<BackendManager>(Node("BackendManager"), b => { b.autoLogin = Setting("GAME_AUTO_LOGIN", "1") == "1"; b.Sprite = new Texture2D(355, 355);
                b.userCredentials = new UserCredentials { playerDetails = new Player { data = new List<DataToSave>() }, api_token = "" }; });
            GameObject ui = Node("UI");
            UIManager manager = Add<UIManager>(ui);
            GameObject login = Node("Login", ui), register = Node("Register", ui), loading = Node("Loading", ui), approval = Node("Approval", ui), data = Node("SaveData", ui);
            foreach (GameObject s in new[] { login, register, loading, approval, data }) Add<ScreenIdentity>(s);
            Add<LoginManager>(login, m => { m.Username = Field("Email", login); m.Password = Field("Password", login); m.Submit = ButtonTo("Submit", login, null, null); m.Register = ButtonTo("SignUp", login, manager, "Open", "Register"); m.Forgot = ButtonTo("Forgot", login, null, null); });
            ButtonTo("Data", login, manager, "Open", "SaveData");
            Add<SignUpManager>(register, m => { m.Email = Field("Email", register); m.Username = Field("Name", register); m.Password = Field("Password", register); m.Submit = ButtonTo("Submit", register, null, null); });
            Label("Wait", loading, "Loading...");
            Add<PermaRotate>(Node("Spinner", loading), p => p.rotateSpeed = 180);
            Add<AutoselectIFEnable>(login, a => a.iF = login.GetComponent<LoginManager>().Username);
            Add<ApprovalManager>(approval, m => { m.loginScreen = login; m.message = Add<TextMeshProUGUI>(Node("Message", approval)); m.Okay = ButtonTo("OK", approval, null, null); });
            SaveDataManager saver = Add<SaveDataManager>(data, m => m.SaveDataBtn = ButtonTo("Save", data, null, null));
            saver.GetDataBtn = ButtonTo("Get", data, saver, "GetData");
            // The screenshot goes up through the BackendManager kept across scenes (a later visit's
            // own copy destroys itself).
            ButtonTo("Upload", data, null, null).onClick.AddListener(() => BackendManager.Instance.UploadImage());
            GameObject market = Node("Market");
            Add<EcommerceManager>(market);
            Add<TestCommerce>(market);
        }
    }
}
