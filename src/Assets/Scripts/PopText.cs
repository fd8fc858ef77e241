/*
 * Shows a number in the attached Text and destroys the object 10 seconds after GetText sets it.
 */
using UnityEngine.UI;
using UnityEngine;

public class PopText : MonoBehaviour
{

    public Text txt;

    void Awake()
    {
        txt = GetComponent<Text>();

    }

    public void GetText(int point)
    {
        txt.text = point.ToString();
        Destroy(gameObject, 10f);
    }
}
