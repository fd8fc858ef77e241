/*
 * Empty marker component; Ball animates the object holding it as its visible body.
 */
using UnityEngine;

public class BallBody : MonoBehaviour
{
}
