/*
 * Each time it is enabled, sets local Y from yCurve over normalized time 0 to 1, scaled by
 * multiple, then disables itself.
 */
using UnityEngine;

public class YAxisMovement : MonoBehaviour {
    public AnimationCurve yCurve;
    public float speed = 1f;
    public float multiple = 1f;
    float timer;

    Transform cachedTransform;
	// Use this for initialization
	void Start ()
    {
        cachedTransform = transform;
	}

    void OnEnable()
    {
        timer = 0;
    }

    void Update()
    {
        // Time advances at speed per second, so speed 2 plays the curve in half a second;
        // re-enabling restarts it.
        if(timer < 1f)
        {
            Vector3 temp = cachedTransform.localPosition;
            temp.y = yCurve.Evaluate(timer) * multiple;
            cachedTransform.localPosition = temp;
            timer += Time.deltaTime * speed;
        }
        else
        {
            enabled = false;
        }
    }
}
