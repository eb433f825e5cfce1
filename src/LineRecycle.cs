/*
 * Pool-aware lifetime check: Recycle deactivates the object instead of destroying it, clears the
 * off-screen timer and lets the Line script update again. It acts only after the object has been
 * on screen since ObjectPool last handed it out. Update calls it once HasCollider is false or
 * seven seconds after the object last left view.
 */
using UnityEngine;

public class LineRecycle : MonoBehaviour
{
    private Line line;

    private bool destroyFlag = false;
    private float delayTime;
    private bool onRecycle;
    private bool hasCollider = true;

    public bool HasCollider { get => hasCollider; set => hasCollider = value; }
    public bool OnRecycle { get => onRecycle; set => onRecycle = value; }

    private void Start()
    {
        line = GetComponent<Line>();
    }

    void Update()
    {
        if (Time.timeScale == 0) return;

        if (!hasCollider) Recycle();
        if (destroyFlag)
        {
            if (Time.time > delayTime + 7) Recycle();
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
    private void OnBecameVisible()
    {
        // ObjectPool.GetObject clears this flag on every handout, so an object that was never seen
        // cannot be recycled.
        onRecycle = true;
    }

    public void Recycle()
    {
        if (onRecycle)
        {
            gameObject.SetActive(false);
            destroyFlag = false;
            line.StopScript = false;
        }
    }
}
