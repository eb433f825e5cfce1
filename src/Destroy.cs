/*
 * Removes its game object in one of two ways. The first is on the first unpaused frame after
 * HasCollider is set to false. The second is seven seconds of game time after a renderer last
 * reported it leaving view: leaving view at t = 12 destroys it on the first frame after t = 19.
 */
using UnityEngine;

public class Destroy : MonoBehaviour
{
    private bool destroyFlag = false;
    private float delayTime;
    private bool hasCollider = true;

    public bool HasCollider { get => hasCollider; set => hasCollider = value; }

    // Update is called once per frame
    void Update()
    {
        if (Time.timeScale == 0) return;

        if (!hasCollider) Destroy(gameObject);
        if (destroyFlag)
        {
            if (Time.time > delayTime + 7) Destroy(gameObject);
        }
    }
    private void OnBecameInvisible()
    {
        if (gameObject.activeSelf)
        {
            try
            {
                destroyFlag = true;
                delayTime = Time.time;
            }
            catch (System.Exception exception)
            {

            }
        }
    }
}
