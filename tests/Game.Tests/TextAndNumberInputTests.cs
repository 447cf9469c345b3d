/*
 * Tests that build small Unity scenes through Host, drive them with clicks, typing and frames, and
 * check the sounds asked of AudioSource and the state of the components. Camera and Tappable lay
 * out each scene, and TextboxEpisode builds a textbox that expects 7. Two tests check that a wrong
 * answer plays the wrong-answer sound and clears the box, and that 7 then finishes the episode.
 * The others check that a tap on a digit pad gives that number and that the yes/no window reports
 * each answer to its caller.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class TextAndNumberInputTests : SceneTest
{
	/// <summary>
	/// Every scene starts with this camera; the MainCamera tag makes it Camera.main.
	/// </summary>
	static void Camera()
	{
		var camera = new GameObject("camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);
	}

	// A sprite with a collider at a point, as a tappable scene object.
	static GameObject Tappable(string name, Vector3 position, Transform parent = null)
	{
		var go = new GameObject(name);
		// With false the parent keeps local values, so the next line places the object relative to
		// its parent, or at the scene root when the parent is null.
		go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		// The sprite is loaded from Resources by the object's name, such as "textbox" or "ok".
		go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(name);
		// The collider is added after the sprite so that it fits the sprite's bounds.
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	// The child taps the box, types on the touch keyboard and presses its Done key.
	static void TypeIntoBox(GameObject box, native_keyboard keyboard, string text)
	{
		Host.Click(box.transform.position);
		Host.Type(text);
		// Setting done stands for the Done key; the three frames let the textbox and the episode
		// react.
		keyboard.activeKeyboard().done = true;
		Host.RunFrames(3);
	}

	// A textbox episode that expects 7 and waits a second after the wrong answer's sound.
	static expecting_players_input_into_textbox_episode TextboxEpisode()
	{
		// This is set inside the Build callback and stays null until Host.Build runs it.
		expecting_players_input_into_textbox_episode episode = null;
		Host.Build(() =>
		{
			Camera();
			var sounds = new GameObject("visual_manager").AddComponent<visual_manager>();
			sounds.themeNumber = "14";
			var keyboard = new GameObject("keyboard").AddComponent<native_keyboard>();
			var box = Tappable("textbox", new Vector3(0, 1, 0));
			// The typed text is shown in a child with a TextMesh, which becomes the textbox's
			// textField.
			var field = new GameObject("text");
			field.transform.SetParent(box.transform, false);
			field.AddComponent<TextMesh>();
			field.AddComponent<MeshRenderer>();
			var script = box.AddComponent<textbox>();
			script.nativeKeyboard = keyboard;
			script.textField = field;
			episode = new GameObject("episode").AddComponent<expecting_players_input_into_textbox_episode>();
			episode.textBox = box;
			episode.expectedText = "7";
			episode.failedTrySound = "textbox_wrong_answer";
			episode.succeededTrySound = "textbox_right_answer";
			episode.visualManager = sounds;
			episode.additionalDelayAfterFailedTry = 1;
		});
		// One frame lets the new objects start before the test taps anything.
		Host.Frame();
		return episode;
	}

	[Fact]
	public void AWrongNumberInTheTextboxPlaysTheWrongAnswerSoundAndTheRightOneFinishesTheEpisode()
	{
		var episode = TextboxEpisode();
		var box = episode.textBox;
		var keyboard = box.GetComponent<textbox>().nativeKeyboard;

		// The wrong answer is cleared as the sound starts, and the right one is typed while it plays.
		TypeIntoBox(box, keyboard, "5");
		Assert.Equal(new[] { "textbox_wrong_answer" }, AudioSource.requests);
		// The box is already empty while the wrong-answer sound plays.
		Assert.Equal("", box.GetComponent<textbox>().GetText());
		Assert.False(episode.IsEpisodeFinished());

		TypeIntoBox(box, keyboard, "7");
		// RunUntil returns false if the episode is still unfinished when its bound of 5 is
		// reached.
		Assert.True(Host.RunUntil(episode.IsEpisodeFinished, 5));
		Assert.Equal(new[] { "textbox_wrong_answer", "textbox_right_answer" }, AudioSource.requests);
	}

	[Fact]
	public void AWrongFirstLetterLeftInTheBoxFailsAfterThreeSecondsAndTheAnswerTypedDuringTheSoundCounts()
	{
		var episode = TextboxEpisode();
		var box = episode.textBox;
		var keyboard = box.GetComponent<textbox>().nativeKeyboard;

		Host.Click(box.transform.position);
		Host.Type("5");
		// 100 frames at 30 a second are past the 3 seconds.
		Host.RunFrames(100);
		// Done was never pressed, so the wrong letter left in the box failed on its own.
		Assert.Equal(new[] { "textbox_wrong_answer" }, AudioSource.requests);
		Assert.Equal("", box.GetComponent<textbox>().GetText());

		TypeIntoBox(box, keyboard, "7");
		Assert.True(Host.RunUntil(episode.IsEpisodeFinished, 5));
	}

	[Fact]
	public void TheDigitPadTappedIsTheNumberPadsResultAndATapBesideThePadsIsNone()
	{
		number_pad pad = null;
		Host.Build(() =>
		{
			Camera();
			pad = new GameObject("activity").AddComponent<number_pad>();
		});
		Host.Frame();

		// Nothing at this point is a digit pad, so the pad gives no result.
		Host.Click(new Vector3(0, 2, 0));
		Assert.False(pad.resulted);

		// The number pad creates its own digit objects, so the test finds 7 by name.
		var seven = GameObject.Find("generic_number_7");
		Host.Click(seven.transform.position);
		Assert.True(pad.resulted);
		Assert.Equal(7, pad.result);
		Assert.False(seven.activeSelf);
	}

	[Fact]
	public void TheYesNoWindowAnswersYesAndThenNoToItsCallerAndATapBesideItsButtonsIsNoAnswer()
	{
		GameObject prefab = null;
		Host.Build(() =>
		{
			Camera();
			// A prefab is not in the scene: it waits under an inactive holder.
			var prefabs = new GameObject("prefabs");
			prefabs.SetActive(false);
			prefab = new GameObject("yes_no_window");
			prefab.transform.SetParent(prefabs.transform, false);
			var window = prefab.AddComponent<yes_no_window>();
			// The buttons are tappable children at x -2 and 2, so clicks at those points reach
			// them.
			window.With("okButton", Tappable("ok", new Vector3(-2, 0, 0), prefab.transform).AddComponent<button>());
			window.With("noButton", Tappable("no", new Vector3(2, 0, 0), prefab.transform).AddComponent<button>());
		});
		string answers = "";
		// Each answer is appended to answers, so the final string shows which answers came and in
		// what order.
		System.Action ask = () => yes_no_window.create(prefab, (s, e) => answers += "yes ", (s, e) => answers += "no ");

		ask();
		Host.Frame();
		// This point is beside both buttons, so no answer is given and the window stays open.
		Host.Click(new Vector3(0, 3, 0));
		Assert.Equal("", answers);
		Assert.True(yes_no_window.instantiated());

		Host.Click(new Vector3(-2, 0, 0));
		Assert.Equal("yes ", answers);
		// Answering closes the window.
		Assert.False(yes_no_window.instantiated());

		ask();
		Host.Frame();
		Host.Click(new Vector3(2, 0, 0));
		Assert.Equal("yes no ", answers);
		// Instantiate names the copy with a "(Clone)" suffix; the second answer removes that copy
		// as well.
		Assert.Null(GameObject.Find("yes_no_window(Clone)"));
	}
}
