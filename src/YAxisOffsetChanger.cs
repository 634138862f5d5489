/*
 * Each time it is enabled, adds yCurve times multiple to the enemy's offset.y value from enable
 * time, then disables itself.
 */
using UnityEngine;
using PelreVio;

public class YAxisOffsetChanger : MonoBehaviour {

    public PelreVio.Enemy cachedEnemy;
    public AnimationCurve yCurve;
    public float speed = 1f;
    public float multiple = 1f;
    float timer;
    float startYoffset;

    void OnEnable()
    {
        timer = 0f;
        startYoffset = cachedEnemy.offset.y;
    }

    void Update()
    {
        if(timer < 1f)
        {
            cachedEnemy.offset.y = startYoffset + yCurve.Evaluate(timer) * multiple;
            // With speed 1 the curve takes one second.
            timer += Time.deltaTime * speed;
        }
        else
        {
            enabled = false;
        }
    }
}
