/*
 * Button handler that resets game progress through GameService when pressed.
 */
using System;

public class reset_game_button_handler : AbstractButtonHandler
{
	protected override void HandleButtonPressed(object sender, EventArgs e)
	{
		GameService.ResetProgress();
	}
}
