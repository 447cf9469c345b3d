/*
 * Episode that copies its inspector-set puzzle, theme number and sound name into the shared menu
 * parameters, then finishes at once.
 */
using UnityEngine;

public class prepare_data_for_my_pieces_menu : AbstractEpisode
{
	public puzzles_enum completedPuzzle;
	public int themeNumber;
	public string soundName;

	void Start()
	{
		my_pieces_menu_parameters.setCompletedPuzzle(completedPuzzle);
		my_pieces_menu_parameters.setThemeNumber(themeNumber);
		my_pieces_menu_parameters.setSoundName(soundName);
		
		FinishEpisode();
	}

}
