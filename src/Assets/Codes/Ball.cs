/*
 * Represents one jelly ball on the grid: its colour type, line, item kind and rounded grid
 * coordinates. Spawning code calls Initialized or InitItem. The move methods animate the visible
 * body from an offset to endPos while PlayerController counts running animations. SetLayer
 * re-reads the grid position from the transform, toggles the soft-body colliders by height and
 * nudges the joints. DestroyBall plays the item's effect at most once and removes the object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Ball : MonoBehaviour
{
	public enum itemType
	{
		Normal,
		SameColor,
		VerticalLine,
		HorizontalLine
	}

	/// <summary>
	/// Cast from an int in InitItem and back to int for colour lookup and saving, so the member
	/// order matters.
	/// </summary>
	public enum myType
	{
		type1,
		type2,
		type3,
		type4,
		type5,
		type6,
		type7
	}

	public enum myLine
	{
		Line1,
		Line2,
		Line3,
		Line4,
		Line5,
		Line6,
		Line7
	}

	#region ☆*: .｡. o(≧▽≦)o .｡.:*☆ Lets Chk !!!! ☆*: .｡. o(≧▽≦)o .｡.:*☆ 


	public myType mytype;
	public myLine myline;
	public itemType myitemtype;

	public SoftObject softObject;

	public SoftSprite softSprite;

	public BallBody myBody;


	public bool isChecked;
	public bool isCaught;
	public bool isMoved;
	public bool checkingDead;

	public Vector2 endPos;

	int sorting;
	public int currentYPos;

	public int currentXPos;

	#endregion



	public void Initialized ()
	{

		StopAllCoroutines ();
		SetLayer ();
		isCaught = false;
		isMoved = false;
		isChecked = false;



	}

	public void InitItem (int type, int myitemType)
	{
		SetLayer ();
		mytype = (myType)type;
		// 0 maps to VerticalLine, 1 to HorizontalLine and 2 to SameColor; any other value leaves
		// myitemtype unchanged.
		switch (myitemType) {
		case 0:
			myitemtype = itemType.VerticalLine;
			break;
		case 1:
			myitemtype = itemType.HorizontalLine;
			break;
		case 2:
			myitemtype = itemType.SameColor;
			break;

		}
		isCaught = false;
		isMoved = false;
		isChecked = false;
	}

	public void ShootBallMoved (float movedPos, bool fromAbove)
	{
		Vector2 nowPos;
		// The start offset's sign follows fromAbove: movedPos 3 starts the body at (0,3) or
		// (0,-3), and the coroutine slides it to endPos.
		if (fromAbove) {
			nowPos = new Vector2 (0, movedPos);
		} else {
			nowPos = new Vector2 (0, -movedPos);
		}

		SetLayer ();
		StartCoroutine (SGMove (nowPos, movedPos));
	}


	/// <summary>
	/// Same animation as ShootBallMoved, run through move instead of SGMove.
	/// </summary>
	public void LineUpBalls (float movedPos, bool fromAbove)
	{
		Vector2 nowPos;
		if (fromAbove) {
			nowPos = new Vector2 (0, movedPos);
		} else {
			nowPos = new Vector2 (0, -movedPos);
		}

		SetLayer ();
		StartCoroutine (move (nowPos));	
	}

	public void SetLayer ()
	{
		

		// Grid coordinates are the world position rounded to the nearest integer, e.g. y 2.6 gives
		// row 3.
		sorting = Mathf.RoundToInt (transform.position.y);
		currentYPos = Mathf.RoundToInt (transform.position.y);

		// A free ball at row 1 or lower has its joint colliders turned off, and higher balls have
		// them on; caught balls keep their current setting.
		if (!isCaught) {
			if (currentYPos <= 1) {
				SetJoint (false);
			} else {
				SetJoint (true);
			}
		}

		currentXPos = Mathf.RoundToInt (transform.position.x);
		AddJellyForce ();

		isMoved = false;
	}

	IEnumerator SGMove (Vector2 nowPos, float spd)
	{
		// Raised for the whole animation and lowered at its end, so PlayerController can tell when
		// balls are still moving.
		PlayerController.currentMovingObjCount++;
		float t = 0f;
		myBody.gameObject.transform.localPosition = nowPos;
		while (t < 1f) {
			t += Time.deltaTime * PlayerController.Instance.ballShotSpd;
			// t snaps to 1 once past 0.95, so the loop ends exactly at endPos; at ballShotSpd 5
			// and 50 fps each frame adds 0.1.
			if (t > 0.95f) {
				
				t = 1f;
			}
			myBody.gameObject.transform.localPosition = Vector2.Lerp (nowPos, endPos, t);
			yield return null;
		}


		PlayerController.currentMovingObjCount--;

	}

	IEnumerator move (Vector2 nowPos)
	{
		PlayerController.currentMovingObjCount++;
		float t = 0f;
		myBody.gameObject.transform.localPosition = nowPos;
		while (t < 1f) {
			t += Time.deltaTime * PlayerController.Instance.ballShotSpd;
			if (t > 0.95f) {

				t = 1f;
			}
			myBody.gameObject.transform.localPosition = Vector2.Lerp (nowPos, endPos, t);
			yield return null;
		}


		PlayerController.currentMovingObjCount--;
	}

	public void DestroyBall ()
	{
		// checkingDead limits the effect to one run per ball, while Destroy still runs on every
		// call.
		if (!checkingDead) {
			checkingDead = true;

			switch (myitemtype) {
			case itemType.Normal:
				{
					ParticleManager.Instance.JellyPopParticle (gameObject.transform.position);

					SoundManager.Instance.JellyPop ();
					break;
				}
			case itemType.HorizontalLine:
				{
					// A line item passes its row or column to GridManager, and a same-colour item
					// passes its type.
					GridManager.Instance.ITEM_Horizontal (currentYPos);
					ParticleManager.Instance.ItemHorizontalParticle (currentYPos);

					SoundManager.Instance.JellyHorizontal ();
					break;
				}
			case itemType.VerticalLine:
				{
					GridManager.Instance.ITEM_Vertical (currentXPos);
					ParticleManager.Instance.ItemVerticalParticle (currentXPos);
					SoundManager.Instance.JellyVertical ();
					break;
				}
			case itemType.SameColor:
				{
					GridManager.Instance.ITEM_SameColor (mytype);
					ParticleManager.Instance.ItemSameParticle (transform.position);
					SoundManager.Instance.JellySame ();

					break;
				}
			}
		}

		Destroy (gameObject);
	}

	public void IdleBounce ()
	{
		// One impulse per soft-body joint, indexed by joint, so GameManager.idlevec needs at least
		// as many entries as Joints.
		for (int i = 0; i < softObject.Joints.Count; i++) {
			softObject.Joints [i].Rigidbody2D.AddForce (GameManager.idlevec [i], ForceMode2D.Impulse);
		}
	}

	public void AddJellyForce ()
	{
		for (int i = 0; i < softObject.Joints.Count; i++) {
			// Uses GameManager.vec the same way, so that table must also cover every joint.
			softObject.Joints [i].Rigidbody2D.AddForce (GameManager.vec [i], ForceMode2D.Impulse);
		}
	}

	public void SetJoint (bool isOn)
	{
		for (int i = 0; i < softObject.Joints.Count; i++) {
			softObject.Joints [i].Collider.enabled = isOn;
		}
	}





}
