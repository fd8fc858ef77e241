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
        txt.text = string.Empty + point;
        Destroy(gameObject, 10f);
    }
}
