/*
 * Drives a row of arrow indicators. SetArrow sets how many arrows are shown, and each frame their
 * look follows the player's held ball. While PlayerController holds a ball, every sprite points up
 * and takes the colour indexed by the first held ball's type; otherwise, all point down in
 * nullColor.
 */
using UnityEngine;

public class ArrowManager : MonoBehaviour
{

	public static ArrowManager Instance;
	public Transform[] ArrowBody;
	public SpriteRenderer[] sprites;
	public Sprite up;
	public Sprite down;
	public Color[] colors;
	public Color nullColor;
	int cor;

	public int CorNum;

	void Awake ()
	{
		Instance = GetComponent <ArrowManager> ();
	
	}

	public void SetOFF ()
	{
		for (int i = 0; i < ArrowBody.Length; i++) {
			if (ArrowBody [i].gameObject.activeSelf) {
				ArrowBody [i].gameObject.SetActive (false);
			}
		}
	}
	void LateUpdate ()
	{
		if (PlayerController.Instance.getBall) {
			// The ball type enum is cast to an index, so colors needs one entry per type.
			cor = (int)PlayerController.Instance.currentBalls [0].mytype;
			for (int i = 0; i < sprites.Length; i++) {
				sprites [i].sprite = up;
				sprites [i].color = getColors (cor);
			}
		} else {
			for (int i = 0; i < sprites.Length; i++) {
				sprites [i].sprite = down;
				sprites [i].color = nullColor;
			}
		}


	

	}

	public void SetArrow (int num)
	{
		for (int i = 0; i < ArrowBody.Length; i++) {
			if (ArrowBody [i].gameObject.activeSelf) {
				ArrowBody [i].gameObject.SetActive (false);
			}
		}
		// num must not exceed ArrowBody.Length; e.g. SetArrow(3) hides all arrows, then shows the
		// first three.
		for (int i = 0; i < num; i++) {
			ArrowBody [i].gameObject.SetActive (true);
		}

	}

	public Color getColors (int num)
	{

		return colors [num];

	}




}
