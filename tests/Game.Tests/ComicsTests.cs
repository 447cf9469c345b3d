/*
 * Builds a comic prefab of two pages with two pictures each, every picture carrying its own
 * narration id, and lets a comics_episode play it through a voice. AudioSource.requests records
 * the ids asked for, so the test can check that narrations follow page and picture order. A menu
 * button counts its presses, which shows that taps are ignored while the comic plays and work
 * again once the episode has ended and removed the comic.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ComicsTests : SceneTest
{
	[Fact]
	public void AComicEpisodeShowsEachPictureWhileItsNarrationPlaysInOrderAndAButtonWaitsUntilTheEnd()
	{
		comics_episode episode = null;
		int presses = 0;
		Host.Build(() =>
		{
			HintsTests.MainCamera();
			// The HintsTests helpers supply a main camera and a voice.
			var voice = HintsTests.Voice("12");
			var menu = new GameObject("menu");
			menu.AddComponent<BoxCollider2D>();
			menu.AddComponent<button>().ButtonPressed += delegate { presses++; };

			// The prefab: a comic of two pages of two pictures, each picture with its narration.
			var comic = new GameObject("comic");
			// The prefab and all its pages and pictures start inactive.
			comic.SetActive(false);
			comic.AddComponent<comics>();
			for (int page = 1; page <= 2; page++)
			{
				var pageObject = new GameObject("page" + page);
				pageObject.SetActive(false);
				pageObject.AddComponent<comics_page>();
				pageObject.transform.parent = comic.transform;
				for (int picture = 1; picture <= 2; picture++)
				{
					var pictureObject = new GameObject("picture" + picture);
					pictureObject.SetActive(false);
					pictureObject.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("comics/picture");
					pictureObject.AddComponent<comics_picture>().soundId = "comics_page" + page + "_picture" + picture;
					pictureObject.transform.parent = pageObject.transform;
				}
			}
			episode = new GameObject("episode").AddComponent<comics_episode>();
			episode.With("comicsPrefab", comic).With("visualManager", voice);
		});

		// After 1.5 seconds only page1 exists, and both of its narrations have been asked for.
		Host.RunSeconds(1.5f);
		var pages = Object.FindObjectsOfType<comics_page>().Select(p => p.name).ToList();
		Assert.Equal(new[] { "page1" }, pages);
		Assert.Equal(new[] { "comics_page1_picture1", "comics_page1_picture2" }, AudioSource.requests);
		// A tap on a button while the comic plays does nothing.
		Host.Click(Vector3.zero);
		Assert.Equal(0, presses);

		// The episode gets up to ten seconds; after that all four ids have been asked for in
		// order, and one frame later the comic object is gone.
		Assert.True(Host.RunUntil(() => episode.IsEpisodeFinished(), 10));
		Assert.Equal(new[] { "comics_page1_picture1", "comics_page1_picture2", "comics_page2_picture1", "comics_page2_picture2" }, AudioSource.requests);
		Host.Frame();
		Assert.Null(Object.FindObjectOfType<comics>());
		Host.Click(Vector3.zero);
		Assert.Equal(1, presses);
	}
}
