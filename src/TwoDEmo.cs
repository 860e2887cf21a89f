/*
 * After TurnOn, places itself height units above a cell and spawns a child emoticon with the given
 * sprite at once, then one every 1.5 seconds. Only the last spawned child is tracked, and that one
 * is destroyed by DestroyG or when this object is destroyed.
 */
using UnityEngine;

public class TwoDEmo : MonoBehaviour
{

    public float tempTime;
    public GameObject emoticonsPrefab;
    public Sprite m_CurrentSprite;
    float timePerGeneration = 1.5f;
    public bool isOn;
    public float height;
    public Vector3 cellPos;
    GameObject lastEmoticon;
    public void TurnOn(Sprite sp, float height, Vector3 cellPos)
    {
        isOn = true;
        this.height = height;
        this.cellPos = cellPos;
        transform.position = cellPos + Vector3.up * height;
        m_CurrentSprite = sp;
        timePerGeneration = 1.5f;
        // Passing false for worldPositionStays keeps the prefab's local offset under this object.
        lastEmoticon = Instantiate(emoticonsPrefab, transform, false);
        lastEmoticon.GetComponent<SpriteRenderer>().sprite = m_CurrentSprite;
    }

    void OnDestroy()
    {
        DestroyG();
    }

    public void DestroyG()
    {
        Destroy(lastEmoticon);
    }

    void Update()
    {
        if (isOn)
        {
            tempTime += Time.deltaTime;
            if (tempTime >= timePerGeneration)
            {
                // The timer is reset to zero instead of reduced by 1.5, so any time left over past
                // 1.5 s is dropped.
                tempTime = 0;
                lastEmoticon = Instantiate(emoticonsPrefab, transform, false);
                lastEmoticon.GetComponent<SpriteRenderer>().sprite = m_CurrentSprite;
            }
        }
    }
}
