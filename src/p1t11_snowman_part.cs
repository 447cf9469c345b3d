/*
 * Declares an empty component with no fields or behavior of its own.
 */
using UnityEngine;

public class p1t11_snowman_part : MonoBehaviour
{
}
