/*
 * Text helpers for Unity scene files read as arrays of lines. They find a game object's name line,
 * rotation line and position line by scanning forward from the line after a given index. Callers
 * pass that index as the second line of the object's YAML block.
 */
using UnityEngine;

public class YamlSimpleParsingUtility 
{	
	public static string parseNameOfGameObjectFromLine ( string lineOfYamlDocumentWithNameInside )
	{
		// Skips the last colon and the one character after it, so "  m_Name: Board" gives "Board".
		// A line without a colon gives everything from index 1.
		string nameRaw = lineOfYamlDocumentWithNameInside.Substring ( lineOfYamlDocumentWithNameInside.LastIndexOf (":") + 2 );

		return nameRaw;
	}
	
	public static string parseNameOfGameObjectFromRemainderOfFile ( string[] linesOfSceneFile, int indexOfSecondLineOfYamlDocumentOfGameObjectFound )
	{
		string lineOfSceneFile;
		string gameObjectName = null;

		// Returns the name from the first later line containing "m_Name: ", or null when no such
		// line follows.
		for ( int i = indexOfSecondLineOfYamlDocumentOfGameObjectFound + 1; i < linesOfSceneFile.Length; i++)
		{
			lineOfSceneFile = linesOfSceneFile[i];
			
			if ( lineOfSceneFile.Contains("m_Name: ") )
			{
				gameObjectName = parseNameOfGameObjectFromLine (lineOfSceneFile);
				
				break;
			}
		}
		
		return gameObjectName;
	}

	public static int findIndexOfLineWith_rotation_of_gameObjectFound( string[] linesOfSceneFile, int indexOf2ndLine_of_gameObject )
	{
		int lineIndexOf_rotation_of_gameObject = -1;

		int startIndex = indexOf2ndLine_of_gameObject + 1;

		lineIndexOf_rotation_of_gameObject = TextService.findIndexOf1stLineContainingString ( linesOfSceneFile, "m_LocalRotation: ", startIndex );

		return lineIndexOf_rotation_of_gameObject;
	}

	public static int findIndexOfLineWith_position_of_gameObjectFound( string[] linesOfSceneFile, int indexOf2ndLine_of_gameObject )
	{
		int lineIndexOf_position_of_gameObject = -1;
		
		int startIndex = indexOf2ndLine_of_gameObject + 1;
		
		lineIndexOf_position_of_gameObject = TextService.findIndexOf1stLineContainingString ( linesOfSceneFile, "m_LocalPosition: ", startIndex );
		
		return lineIndexOf_position_of_gameObject;		
	}	
}
