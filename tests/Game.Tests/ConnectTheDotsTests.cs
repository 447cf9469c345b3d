/*
 * Builds the two connect-the-dots games from layer descriptions made in code, each layer a point
 * given in pixels. The tests tap the points through Host.Click and read the outcome from private
 * lists, dot colours, the active state of objects and AudioSource.requests. In both games a tap
 * out of order draws nothing. The right order draws lines or curves and ends by showing the whole
 * figure and handing on to the next part. Neither run may log an error.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Connect the dots: point_liner on the camera joins the dots tapped in order; point_spriter
// shows the curve between the stars tapped in order, then the whole figure.
public class ConnectTheDotsTests : StorySceneTest
{
	// A layer description as the scene's TextAsset holds it: one layer a point, at "x,y" in pixels.
	static TextAsset Layers(params string[] layers)
	{
		// The text property is set by reflection, and the layers are wrapped in a single layers
		// root.
		var xml = new TextAsset { name = "layers" };
		typeof(TextAsset).GetProperty("text").SetValue(xml, "<layers>" + string.Concat(layers) + "</layers>");
		return xml;
	}

	/// <summary>
	/// For example, Layer("p1", "0,0") gives &lt;layer name="p1" coors="0,0" width="100"
	/// heigth="100"/&gt;.
	/// </summary>
	static string Layer(string name, string coors) { return "<layer name=\"" + name + "\" coors=\"" + coors + "\" width=\"100\" heigth=\"100\"/>"; }

	[Fact]
	public void TheDotsTappedInOrderDrawTheirLinesAndShowThePictureWhileADotOutOfOrderDrawsNone()
	{
		point_liner liner = null;
		GameObject picture = null;
		Behaviour next = null;
		Host.Build(() =>
		{
			var cam = MainCamera();
			var narrator = new GameObject("scene_processor");
			Narrator(narrator, "9");
			picture = Sprite("picture", null, 0, 0, 1, 1, false);
			// hint_empty starts disabled, and its enabling marks the end of the game.
			next = narrator.AddComponent<hint_empty>();
			next.enabled = false;
			liner = cam.gameObject.AddComponent<point_liner>();
			// Three dots, at 0,0, 400,0 and 400,400 pixels.
			liner.xml = Layers(Layer("p1", "0,0"), Layer("p2", "400,0"), Layer("p3", "400,400"));
			liner.sceneBounds = new GameObject("bounds");
			liner.objectSprite = picture;
			liner.abrisSprite = Sprite("abris", null, 0, 0, 1, 1, false);
			liner.nextComponent = (MonoBehaviour)next;
			liner.pointScale = new Vector3(0.5f, 0.5f, 1);
			liner.pivot = new Vector2(0.5f, 0.5f);
			liner.pathToPoint = "points/point_";
			liner.resourcesToUse = new string[0];
			liner.initialResource = liner.finalResource = "";
			liner.waitDuration = 0.5f;
			liner.visualManagerOwner = narrator;
		});
		// Two frames let the liner create generic_point_1 to generic_point_3.
		Host.RunFrames(2);
		var dots = Enumerable.Range(1, 3).Select(i => GameObject.Find("generic_point_" + i)).ToList();
		// The private lines list is read by reflection to count the lines drawn.
		var lines = (System.Collections.IList)typeof(point_liner).GetField("lines", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(liner);

		// The child taps the first dot, then the third: no line joins them.
		Host.Click(dots[0].transform.position);
		Host.Click(dots[2].transform.position);
		// The third dot straight after the first draws no line, and that dot stays white.
		Assert.Empty(lines);
		Assert.Equal(Color.white, dots[2].renderer.material.color);

		// Dot 2 follows dot 1, so one line is drawn and dot 2 turns yellow; dot 3 then adds the
		// second line.
		Host.Click(dots[1].transform.position);
		Assert.Single(lines);
		Assert.Equal(Color.yellow, dots[1].renderer.material.color);
		Host.Click(dots[2].transform.position);
		Assert.Equal(2, lines.Count);
		// After the last line the picture shows, and later the next part is enabled.
		Assert.True(Host.RunUntil(() => picture.activeSelf, 5));
		Assert.True(Host.RunUntil(() => next.enabled, 10));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void TheStarsTappedInOrderShowTheirCurveAndTheFigureWhileAStarOutOfOrderAsksAgain()
	{
		point_spriter stars = null;
		Host.Build(() =>
		{
			MainCamera();
			var go = new GameObject("scene_processor");
			var narrator = Narrator(go, "14");
			narrator.partNumber = 2;
			// The layers hold the solid and abris figure sprites, then three each of white points,
			// yellow points and curve points.
			stars = go.AddComponent<point_spriter>().With("xml", Layers(Layer("solid", "0,0"), Layer("abris", "0,0"),
				Layer("point_white_1", "0,0"), Layer("point_white_2", "300,0"), Layer("point_white_3", "300,300"),
				Layer("point_yellow_1", "0,0"), Layer("point_yellow_2", "300,0"), Layer("point_yellow_3", "300,300"),
				Layer("point_1", "0,0"), Layer("point_2", "300,0"), Layer("point_3", "300,300")))
				.With("resourcesFolderName", "stars").With("disappearDuration", 0.5f).With("visualManager", narrator)
				.With("taskResource", "").With("wellDoneResource", "").With("pointsToComplete", new float[0]);
		});
		Host.RunFrames(2);
		var figure = GameObject.Find("generic_points_container").transform;
		var white = Enumerable.Range(1, 3).Select(i => figure.Find("generic_point_white_" + i).gameObject).ToList();
		var curves = Enumerable.Range(1, 3).Select(i => figure.Find("generic_point_" + i).gameObject).ToList();
		// The white star's picture hangs from its top left corner.
		System.Action<int> tap = i => Host.Click(white[i].transform.position + new Vector3(0.5f, -0.5f));

		// Star 3 tapped first is out of order: incorrect_counting_stars is asked for, "1" follows
		// within five seconds, and the star stays visible.
		tap(2);
		Assert.True(Host.RunUntil(() => AudioSource.requests.Contains("1"), 5));
		Assert.Contains("incorrect_counting_stars", AudioSource.requests);
		Assert.True(white[2].activeSelf);

		// Stars 1 and 2 in order show the first curve only.
		tap(0); tap(1);
		Assert.True(curves[0].activeSelf);
		Assert.False(curves[1].activeSelf);
		// Star 3 completes the set: the abris sprite shows and the select sound plays, and within
		// five seconds the episode ends with the solid figure shown and its sound asked for.
		tap(2);
		Assert.True(figure.Find("generic_abris_sprite").gameObject.activeSelf);
		Assert.Contains("sturry_sky_select_point", AudioSource.requests);
		Assert.True(Host.RunUntil(stars.IsEpisodeFinished, 5));
		Assert.True(figure.Find("generic_solid_sprite").gameObject.activeSelf);
		Assert.Contains("sturry_sky_gathered_figure", AudioSource.requests);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
	}
}
