/*
 * Loops one rain streak: each Rain call colors the sprite randomly, tweens it from StartPosition
 * to EndPosition over 0.8 to 1.2 seconds, hands it to AutoDisable for the same length and
 * schedules itself again.
 */
using UnityEngine;

public class RainControl : MonoBehaviour {

    public Transform StartPosition;
    public Transform EndPosition;
    public SpriteRenderer RainSprite;
    public Color[] Colors;

    void Start()
    {
        RainSprite.gameObject.SetActive(false);
        Invoke("Rain", Random.Range(0.5f, 1.5f));
    }

    // Update is called once per frame
    void Update()
    {
    }

    void Rain()
    {
        float len = Random.Range(0.8f, 1.2f);
        RainSprite.color = Colors[Random.Range(0, Colors.Length)];
        RainSprite.gameObject.SetActive(true);
        RainSprite.transform.localPosition = StartPosition.localPosition;
        TweenPosition.Begin(RainSprite.gameObject, len, EndPosition.localPosition);
        AutoDisable.Begin(RainSprite.gameObject, len);        
        // The gap after each drop is 0.5 to 1.5 seconds, so with len 1.0 the next call comes 1.5
        // to 2.5 seconds later.
        Invoke("Rain", len + Random.Range(0.5f, 1.5f));
    }
}
