/*
 * Mirrors five colony alerts from a UnitManager onto icon objects every frame, turning each icon
 * on while its matching UnitManager query is true and off otherwise. After the icons are set, the
 * background image is shown only if some child under iconRoot is active, so the icons must sit
 * under iconRoot for the background to follow them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorroVel.nStations.Controllers
{
    public class GlobalIconsNode : MonoBehaviour
    {
        public GameObject noSewer;
        public GameObject noTrash;
        public GameObject adminMissing;
        public GameObject unSecure;
        public GameObject fireHazard;
        public Image bg;
        public Transform iconRoot;

        public UnitManager unitManager;

        // Update is called once per frame
        void Update()
        {
            if (unitManager.IsSewerMissing())
            {
                noSewer.SetActive(true);
            }
            else
            {
                noSewer.SetActive(false);
            }

            if (unitManager.IsTrashMissing())
            {
                noTrash.SetActive(true);
            }
            else
            {
                noTrash.SetActive(false);
            }

            if (unitManager.IsAdminMissing())
            {
                adminMissing.SetActive(true);
            }
            else
            {
                adminMissing.SetActive(false);
            }

            if (unitManager.IsUnSecure())
            {
                unSecure.SetActive(true);
            }
            else
            {
                unSecure.SetActive(false);
            }

            if (unitManager.IsFireHazard())
            {
                fireHazard.SetActive(true);
            }
            else
            {
                fireHazard.SetActive(false);
            }

            // This check must come after the icon toggles above, since it reads the activeSelf
            // flags they have just set in this frame.
            if (IsAllDisabled())
            {
                bg.enabled = false;
            }
            else
            {
                bg.enabled = true;
            }
        }

        public bool IsAllDisabled()
        {
            bool allDisabled = true;
            // Stops at the first active child; with no children under iconRoot the result stays
            // true and the background hides.
            for (int i = 0; i < iconRoot.childCount; i++)
            {
                if (iconRoot.GetChild(i).gameObject.activeSelf)
                {
                    allDisabled = false;
                    break;
                }
            }
            return allDisabled;
        }
    }
}
