// The host's LicenseScene: the objects and wiring its scene file would hold.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Game
    {
        // 2: the licence (one root the controller keeps across scenes), the key system's switch.
        static void BuildLicenseScene()
        {
            GameObject root = Node("License");
            LicenseController lc = Add<LicenseController>(root);
            GameObject keys = Node("KeySystem", root);
            InputField key = Add<InputField>(Node("KeyInput", keys));
            // The extra true is stored as the argument passed to UseKey.
            ButtonTo("UseKey", keys, lc, "UseKey", true);
            GameObject list = Node("KeyList", keys);
            // The key-list entry is a template under an inactive Templates node, holding five
            // empty labels.
            GameObject entry = Node("KeyEntry", Node("Templates", root, false));
            foreach (string n in new[] { "Key", "Active", "Validity", "Type", "Expire" }) Label(n, entry, "");
            GameObject accept = Node("Accept", root, false);
            Text acceptText = Label("AcceptText", accept, "");
            // A second persistent listener on the same click hides the accept object.
            ButtonTo("AcceptButton", accept, lc, "LoadScene").onClick.AddPersistentListener(accept, "SetActive", false);
            GameObject offline = Node("NoInternet", root, false);
            Label("NoInternetText", offline, "No internet connection");
            // Neither button is wired here; both are handed to InternetCheck.
            Button quit = ButtonTo("Quit", offline, null, null), retry = ButtonTo("Retry", offline, null, null);
            Add<InternetCheck>(offline, c => { c._quit = quit; c._retry = retry; });
            // The key system is the only object listed.
            lc.LicenseGameObject = new[] { keys };
            lc.TimeDisplay = Label("TimeDisplay", root, "");
            lc.LicenseType = Label("LicenseType", root, "");
            lc.keyInput = key;
            lc.leaderboardContainer = list.transform;
            lc.leaderboardEntryPrefab = entry;
            lc.loading = Node("Loading", root, false);
            lc.Accept = accept;
            lc.AcceptText = acceptText;
            lc.internetNotconnected = offline;
            // The starting licence holds empty strings and zero numbers.
            lc.currentLicense = new LicenceData("", new KeyData("", 0, 0));
            // The demo controller sits on its own root and points at the licence root.
            Add<DemoController>(Node("Demo"), d => { d.m_LicenseControler = root; d.m_ShowKeySystem = true; });
        }
    }
}
