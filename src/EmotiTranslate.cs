/*
 * Floats a sprite upward at a set speed and fades its alpha linearly from 1 to 0. The object is
 * destroyed after timeToDestroyAfter seconds, or as soon as it is disabled.
 */
using UnityEngine;

public class EmotiTranslate : MonoBehaviour
{
    public SpriteRenderer spRenderer;
    public float speed;
    public float timeToDestroyAfter;
    float time;
    void Start()
    {
        Destroy(gameObject, timeToDestroyAfter);
    }

    void Update()
    {
        time += Time.deltaTime;
        spRenderer.color = new Color(spRenderer.color.r, spRenderer.color.g, spRenderer.color.b, 1 - time / timeToDestroyAfter);
        transform.Translate(Vector3.up * speed * Time.deltaTime);
    }
    void OnDisable()
    {
        Destroy(gameObject);
    }
}
