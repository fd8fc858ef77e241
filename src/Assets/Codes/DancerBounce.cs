/*
 * Makes an object bob upwards by a random small height and ease back down, with rise speed and
 * return speed randomised on each StartBounce call.
 */
using UnityEngine;
using System.Collections;

public class DancerBounce : MonoBehaviour
{
	Vector2 nowPos;
	Vector2 wanlaePos;
	Vector2 dtu;
	bool yes;
	float spd;
	float offset;
	float multipleoffset;

	public void StartBounce ()
	{
		StartCoroutine (Bounce ());
	}

	IEnumerator Bounce ()
	{
		nowPos = transform.position;
		spd = Random.Range (1f, 1.5f);
		offset = Random.Range (0.1f, 0.2f);
		multipleoffset = Random.Range (1.1f, 2f);

		float t = 0f;
		Vector2 dtu = new Vector2 (nowPos.x, nowPos.y + offset);

		while (t < 1f) {
			if (t < 0.5f) {
				t += Time.deltaTime * spd;
				transform.position = Vector2.Lerp (nowPos, dtu, t);
			} else {
				t += Time.deltaTime * spd*multipleoffset;
				transform.position = Vector2.Lerp (transform.position, nowPos, t);
				// Resetting t to 0 restarts the rise, so the bounce loops until the coroutine is
				// stopped.
				if (t > 0.98f) {
					t = 0;
				}
			}
			yield return new WaitForFixedUpdate ();
		}







	}
}
