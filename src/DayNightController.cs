/*
 * Applies a day or night look once at start, chosen by the PlayerPrefs string "time". Only "night"
 * selects night; any other or missing value gives day.
 */
using UnityEngine;

public class DayNightController : MonoBehaviour {

    public Light directionalLight;
    public Material daySkybox, nightSkybox;

    public Color nightFogColor, dayFogColor;

    public float dayAmbientIntensity = 1f;

	public void Start ()
    {
		if(PlayerPrefs.GetString("time", "day") == "night")
        {
            directionalLight.gameObject.SetActive(false);
            RenderSettings.skybox = nightSkybox;
            RenderSettings.fogColor = nightFogColor;
            // Night also turns ambient intensity down to zero.
            RenderSettings.ambientIntensity = 0f;
            return;
        }
        else
        {
            directionalLight.gameObject.SetActive(true);
            RenderSettings.skybox = daySkybox;
            RenderSettings.fogColor = dayFogColor;
            RenderSettings.ambientIntensity = dayAmbientIntensity;
        }
	}
}
