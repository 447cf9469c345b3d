/*
 * Holds the shared constant PIX_TO_UNITS, fixed at compile time as 100.
 */
using UnityEngine;

public class Consts
{
	public const int PIX_TO_UNITS = 100;
}
