/*
 * Shows and hides a building's floating level bars and its emoticon spawner.
 */
using UnityEngine;

public class BuildingWorldUI : MonoBehaviour
{
    public TwoDEmoticons emoticonsTwoD;
    public LevelReachnessUtil levelReachnessUtil;

    public void InitialiseLevelReachness(float health, float joy, float pollution, bool showPollution)
    {
        // The two methods take their values in different orders: this one takes health first, the
        // utility takes joy, pollution, then health.
        levelReachnessUtil.InitialiseLevelReachnessUI(joy, pollution, health, showPollution);
    }

    void Start()
    {
        Destroy(this.gameObject);
    }
    public void CloseLevelReachness()
    {
        levelReachnessUtil.gameObject.SetActive(false);
    }

    public void InitialiseEmoticons(Sprite spriteKind)
    {
        if (emoticonsTwoD != null)
        {
            // The sprite is set before activation so the spawner's OnEnable spawns its first
            // emoticon with it.
            emoticonsTwoD.m_CurrentSprite = spriteKind;
            emoticonsTwoD.gameObject.SetActive(true);
        }
    }

    public void CloseEmoticons()
    {
        if (emoticonsTwoD != null)
        {
            emoticonsTwoD.gameObject.SetActive(false);
            emoticonsTwoD.m_CurrentSprite = null;
        }
    }


}
