using UnityEngine;

/// <summary>
/// Deactivates its own object Timer seconds after each enable. A Timer of 0 or less never hides it.
/// </summary>
public class Hider: MonoBehaviour
{
    private float t = 0f;
    public float Timer = 1f;

    private void OnEnable()
    {
        t = Timer;
    }

    private void Update()
    {
        if(t > 0f)
        {
            t -= Time.deltaTime;
            // Hides the object once the countdown reaches zero, landing exactly on 0 included.
            if(t <= 0f)
            {
                t = 0f;
                this.gameObject.SetActive(false);
            }

        }
    }
}
