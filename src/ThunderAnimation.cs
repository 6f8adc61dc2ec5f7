/*
 * Flashes a UI element's alpha along an AnimationCurve over duration seconds and plays an attached
 * AudioSource if there is one. While idle it schedules the next strike; Random.Range with ints
 * gives whole seconds from 10 to 14, so strikes repeat on their own.
 */
using UnityEngine;

public class ThunderAnimation : MonoBehaviour
{
     CanvasRenderer r;
    [SerializeField] AnimationCurve curve;
    [SerializeField] float duration;
    /// <summary>
    /// Time of last sstrike
    /// </summary>
    float? startTime;
    float? waitTime;

    void Awake()
    {
        r = GetComponent<CanvasRenderer>();
    }

    void OnEnable()
    {
        r.SetAlpha(0);
    }

    public void animate(float delay=0)
    {
        // A positive delay makes t negative at first; UpdateAlpha clamps it to 0, so the curve's
        // start value shows until the delay passes.
        startTime = Time.timeSinceLevelLoad + delay;

        AudioSource audio = GetComponent<AudioSource>();

		if (audio != null)
		{
			audio.Play();
		}
    }

    void Update()
    {

        UpdateAlpha();

        if(startTime == null)
        {
            if(waitTime == null)
            {
                // A wait is scheduled only while no strike is running, and it is cleared when its
                // strike starts.
                waitTime = Time.timeSinceLevelLoad + Random.Range(10, 15);
            }
            else
            {
                if(Time.timeSinceLevelLoad > waitTime)
                {
                    animate();
                    waitTime = null;
                }
            }
        }
    }

    void UpdateAlpha()
    {
        if (startTime == null)
            return;

        // Once startTime + duration has passed, the strike ends, and alpha keeps the last curve
        // value that was set.
        if(Time.timeSinceLevelLoad > startTime + duration)
        {
            startTime = null;
            return;
        }
        var t = (Time.timeSinceLevelLoad - startTime.Value) / duration;
        t = (t < 0 ? 0 : (t > 1 ? 1 : t));
        r.SetAlpha(curve.Evaluate(t));
    }
}
