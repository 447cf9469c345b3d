/*
 * Draws an on-screen keyboard over the lower half of the screen. Each character of symbols becomes
 * a button, row line holds symbolsInLine[line] buttons, and pressing a button appends its
 * character to textBox.
 */
using UnityEngine;

public class keyboard_input : MonoBehaviour
{
	public string symbols;
	public int[] symbolsInLine;
	
	void Start ()
	{
	}
		
	public GUISkin skin;	

	public GUIText textBox;	
	public Texture back;	
		
	void OnGUI()
	{			
		GUI.skin = skin;		
		
		int line = 0;
		int col = 0;
		
		if (back != null)
		{
			GUI.DrawTexture(new Rect(0f, 0.5f*Screen.height, Screen.width, Screen.height), back);			
		}
		
		foreach (char c in symbols)
		{
			// Each button is half as wide as its row cell and is inset by a quarter cell. For
			// example, width 300 with 3 per row gives 50-wide buttons at x 25, 125 and 225.
			Rect rBut = new Rect(
				col*(float)Screen.width/symbolsInLine[line] +(float)Screen.width/symbolsInLine[line]*0.25f,
				0.5f*Screen.height+0.5f*line*Screen.height/symbolsInLine.Length+Screen.height*0.5f/symbolsInLine.Length*0.4f*0.25f,
				0.5f*Screen.width/symbolsInLine[line],
				0.4f*Screen.height/symbolsInLine.Length
				);

            if (GUI.Button(rBut, c.ToString()))
			{
                textBox.text += c;
			}
			
			if (++col >= symbolsInLine[line])
			{
				line++;
				col = 0;
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

}
