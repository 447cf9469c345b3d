/*
 * Builds a grid of hidden squares under this object, then reveals them one at a time in random
 * order, waiting appearanceDelay between them. IsAnimationCompleted is set one second after the
 * last square appears.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;
using static ScriptsPause;

public class scene_loading_animation : MonoBehaviour, INotPausable
{
	[SerializeField] private GameObject[] prefabs;

	[SerializeField] private int horizontalSquares = 10;

	[SerializeField] private int verticalSquares = 10;

	[SerializeField] private float appearanceDelay = 0.2f;

	[SerializeField] private float squareSize = 1.16f;

	private List<GameObject> squares = new List<GameObject>();

	private List<GameObject> shownSquares = new List<GameObject>();

	public bool IsAnimationCompleted { get; private set; }

	private IEnumerator Start () 
	{
		for ( int i = 0; i < horizontalSquares; i++ ) 
		{
			for ( int j = 0; j < verticalSquares; j++ )
			{
				// Choosing the prefab by i + j gives a checkerboard pattern when two prefabs are
				// assigned.
				var squarePrefab = prefabs[(i + j) % prefabs.Length];

				var square = Instantiate ( squarePrefab ) as GameObject;


				square.SetActive( false );
				square.transform.parent = this.transform;
				// Centers the grid on this object: with 10 squares of size 1.16, x runs from -5.22
				// to 5.22.
				square.transform.localPosition = new Vector3( i * squareSize + squareSize / 2 - horizontalSquares / 2 * squareSize, j * squareSize + squareSize / 2 - verticalSquares / 2 * squareSize );
				square.transform.localScale = squarePrefab.transform.localScale;

				squares.Add( square );
			}
		}

		while (true)
		{
			// Only squares not yet shown are candidates, so each square is revealed once. When
			// none is returned, the loop waits one second and ends.
			var squareToShow = squares.Except(shownSquares).ToList().GetRandomItem (); 

			if( squareToShow )
			{
				squareToShow.SetActive( true );
				shownSquares.Add( squareToShow );
			}
			else
			{
				yield return new WaitForSeconds( 1f );

				break;
			}

			yield return new WaitForSeconds( appearanceDelay );
		}

		IsAnimationCompleted = true;
	}

	private void __I_AM_IOS_LINQ_HACK_FUNC()
	{
		var list = new List<int> ();
	}
}
