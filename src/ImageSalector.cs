/*
 * Shows the stored score and marks one CellJump entry as selected, reparenting this object onto
 * that entry as a marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageSalector : MonoBehaviour 
{
    public Text TextScores;

    public CellJump[] Jumps;

    public void UpdateText()
    {
        TextScores.text = PlayerPrefs.GetInt ("scores").ToString();
    }

    void Start()
    {
        TextScores.text = PlayerPrefs.GetInt ("scores").ToString();
    }

    /// <summary>
    /// Clears every entry's selection and shows its select button only where its buy button is
    /// hidden. It then selects entry n, hides its select button and moves this object to that
    /// entry's origin.
    /// </summary>
    public void UpdateStatus(int n)
    {
        TextScores.text = PlayerPrefs.GetInt ("scores").ToString();

        for(int i=0;i<Jumps.Length;i++)
        {
            Jumps[i].IsSelected = false;
            if(!Jumps[i].ButtonBuy.activeSelf)
                Jumps[i].ButtonSelect.SetActive(true);
        }

        Jumps [n].IsSelected = true;
        Jumps [n].ButtonSelect.SetActive (false);

        transform.parent = Jumps [n].transform;
        GetComponent<RectTransform> ().localPosition = new Vector3 (0f, 0f, 0f);
    }
}
