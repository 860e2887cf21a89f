/*
 * While enabled, spawns a child emoticon with the current sprite right away, then one every 1.5
 * seconds of frame time.
 */
using UnityEngine;

public class TwoDEmoticons : MonoBehaviour
{
    private float tempTime;
    public GameObject emoticonsPrefab;
    public Sprite m_CurrentSprite;
    float timePerGeneration = 1.5f;
    void Awake()
    {
        timePerGeneration = 1.5f;
    }

    private void OnEnable()
    {
        GameObject emoticon = Instantiate(emoticonsPrefab, transform, false);
        emoticon.GetComponent<SpriteRenderer>().sprite = m_CurrentSprite;


    }

    void Update()
    {
        tempTime += Time.deltaTime;
        if (tempTime >= timePerGeneration)
        {
            tempTime = 0;
            GameObject emoticon = Instantiate(emoticonsPrefab, transform, false);
            emoticon.GetComponent<SpriteRenderer>().sprite = m_CurrentSprite;
        }
    }

    private void OnDisable()
    {
        // Clearing the timer here makes each re-enable wait a full 1.5 s after its OnEnable spawn.
        tempTime = 0;
    }
}
