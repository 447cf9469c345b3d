/*
 * Empty MonoBehaviour with no fields, methods or behaviour of its own.
 */
using UnityEngine;

public class p1t10_square : MonoBehaviour{
}
