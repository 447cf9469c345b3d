/*
 * Runs a counting and arithmetic activity on an 8x8 board as a queue of named states, which Update
 * advances each frame through a state_processor. Start builds the labelled grid and queues the
 * main states. Many states insert follow-up states (per-item counting, equation reveals, answer
 * input, confirmations), so the queue grows as the activity runs. Creatures sit as static sprites
 * in column 0. They are caught by tapping MovingObject sprites that cross the screen, and they
 * leave as EscapingObject copies flying off-screen. Maths builds each on-screen equation, and its
 * showResult can insert a timed wait state through waitState. When the queue is empty, Update
 * destroys the board and any equation and enables theme14_final_comics.
 */
using System.Collections.Generic;
using UnityEngine;

public class theme14_activity31_math_in_mud : MonoBehaviour
{
	/// <summary>
	/// Builds one equation row (operands, signs, equals sign, answer box and glow) under a single
	/// container, so that destroying container removes all of it. Parts after the first operand and
	/// sign start hidden and are revealed by showSecond and showThird.
	/// </summary>
	private class Maths
	{
		/// <summary>
		/// NONE only matters for the second sign, where it means there is no third operand; a first
		/// sign of NONE is laid out and computed as PLUS, since both checks test only for MINUS.
		/// </summary>
		public enum SIGN
		{
			NONE,
			PLUS,
			MINUS
		}

		private const int scale = 2;

		/// <summary>
		/// Starts at float.MinValue so the first Max takes a real sprite size; the constructor
		/// turns it into the widest digit width times 2, which is the column step for the whole
		/// layout.
		/// </summary>
		private float maxXNumberSize = float.MinValue;

		private float maxYNumberSize = float.MinValue;

		public GameObject container;

		/// <summary>
		/// Computed in the constructor; showResult reads numbers[result - 1], so the result must
		/// lie between 1 and numbers.Length.
		/// </summary>
		private int result;

		/// <summary>
		/// Stays 0 for a two-operand equation and becomes 2 with a third operand, pushing the
		/// equals sign and answer box two columns right to make room for the second sign and third
		/// number.
		/// </summary>
		private float addition;

		private float xFactor;

		private float yPos;

		public GameObject first;

		public GameObject signOne;

		public GameObject second;

		public GameObject signTwo;

		public GameObject third;

		public GameObject equalSign;

		private GameObject resultBox;

		public GameObject resultObject;

		public GameObject resultGlow;

		private theme14_activity31_math_in_mud owner;

		/// <summary>
		/// Every operand that is used must be at least 1, because each one selects the sprite
		/// numbers[operand - 1]; thirdOperand is read only when signSecond is not NONE.
		/// </summary>
		public Maths(theme14_activity31_math_in_mud ownerComponent, int firstOperand, SIGN signFirst, int secondOperand, SIGN signSecond = SIGN.NONE, int thirdOperand = 0)
		{
			owner = ownerComponent;
			container = new GameObject("generic_math_container");
			GameObject gameObject = Object.Instantiate(owner.mathBoxPrefab) as GameObject;
			gameObject.transform.parent = container.transform;
			// The background box is 2 units wide for three operands and 1.5 for two, and 2 units
			// high.
			gameObject.transform.localScale = new Vector3(2f * ((signSecond != 0) ? 1f : 0.75f), 2f);
			// Places the box centre half its height above the camera's bottom edge, so the box
			// rests on the bottom of the view; its y becomes the row for every part.
			gameObject.transform.position = new Vector3(owner.boardScene.transform.position.x, Camera.main.transform.position.y - Camera.main.orthographicSize + gameObject.renderer.bounds.size.y * 0.5f);
			yPos = gameObject.transform.position.y;
			GameObject[] array = owner.numbers;
			foreach (GameObject gameObject2 in array)
			{
				maxXNumberSize = Mathf.Max(maxXNumberSize, gameObject2.renderer.bounds.size.x);
				maxYNumberSize = Mathf.Max(maxYNumberSize, gameObject2.renderer.bounds.size.y);
			}
			// Doubled because every copied sprite below gets localScale 2, so the step matches the
			// scaled widths.
			maxXNumberSize *= 2f;
			maxYNumberSize *= 2f;
			// Chosen so the row is centred on the board: with two operands the columns fall at
			// -2.5, -1.5, -0.5, 0.5 (equals) and 2.5 (answer) steps; with three they fall at -3.5
			// through 0.5, then 1.5 and 3.5.
			xFactor = ((signSecond != 0) ? (-3.5f) : (-2.5f));
			first = Object.Instantiate(owner.numbers[firstOperand - 1]) as GameObject;
			first.transform.parent = container.transform;
			first.transform.position = new Vector3(owner.boardScene.transform.position.x + xFactor * maxXNumberSize, yPos);
			first.transform.localScale = new Vector3(2f, 2f);
			first.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
			// result accumulates here and below, in the same order the signs are placed: for 6
			// MINUS 2 it goes 6, then 4.
			result = firstOperand;
			signOne = Object.Instantiate((signFirst != SIGN.MINUS) ? owner.plusPrefab : owner.minusPrefab) as GameObject;
			signOne.transform.parent = container.transform;
			signOne.transform.position = new Vector3(owner.boardScene.transform.position.x + (xFactor + 1f) * maxXNumberSize, yPos);
			signOne.transform.localScale = new Vector3(2f, 2f);
			if (signFirst == SIGN.MINUS)
			{
				result -= secondOperand;
			}
			else
			{
				result += secondOperand;
			}
			second = Object.Instantiate(owner.numbers[secondOperand - 1]) as GameObject;
			second.transform.parent = container.transform;
			second.transform.position = new Vector3(owner.boardScene.transform.position.x + (xFactor + 2f) * maxXNumberSize, yPos);
			second.transform.localScale = new Vector3(2f, 2f);
			second.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
			// Hidden until showSecond, so the narration can reveal the equation piece by piece.
			second.SetActive(value: false);
			if (signSecond != 0)
			{
				signTwo = Object.Instantiate((signSecond != SIGN.MINUS) ? owner.plusPrefab : owner.minusPrefab) as GameObject;
				signTwo.transform.parent = container.transform;
				signTwo.transform.localScale = new Vector3(2f, 2f);
				signTwo.SetActive(value: false);
				signTwo.transform.position = new Vector3(owner.boardScene.transform.position.x + (xFactor + 3f) * maxXNumberSize, yPos);
				// The third number goes at xFactor + 4, one column after the second sign, and is
				// hidden until showThird.
				third = Object.Instantiate(owner.numbers[thirdOperand - 1]) as GameObject;
				third.transform.parent = container.transform;
				third.transform.position = new Vector3(owner.boardScene.transform.position.x + (xFactor + 4f) * maxXNumberSize, yPos);
				third.transform.localScale = new Vector3(2f, 2f);
				third.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
				third.SetActive(value: false);
				if (signSecond == SIGN.MINUS)
				{
					result -= thirdOperand;
				}
				else
				{
					result += thirdOperand;
				}
				addition = 2f;
			}
			equalSign = Object.Instantiate(owner.equalsPrefab) as GameObject;
			equalSign.transform.parent = container.transform;
			// Sits at xFactor + 3 + addition: with 4 + 2 + 1, xFactor is -3.5 and addition is 2,
			// so the sign lands at 1.5 steps.
			equalSign.transform.position = new Vector3(owner.boardScene.transform.position.x + (xFactor + 3f + addition) * maxXNumberSize, yPos);
			equalSign.transform.localScale = new Vector3(2f, 2f);
			equalSign.SetActive(value: false);
			resultBox = Object.Instantiate(owner.mathCellPrefab) as GameObject;
			resultBox.transform.parent = container.transform;
			// The answer box is two steps past the equals sign, and its collider is the tap target
			// handed to native_input_utils through result2DCollider.
			resultBox.transform.position = new Vector3(owner.boardScene.transform.position.x + (xFactor + 5f + addition) * maxXNumberSize, yPos);
			resultBox.transform.localScale = new Vector3(2f, 2f);
			// The glow shares the answer box position and stays hidden until setBlinkResultBox or
			// showResult turns it on.
			resultGlow = Object.Instantiate(ownerComponent.mathGlowPrefab) as GameObject;
			resultGlow.transform.parent = container.transform;
			resultGlow.transform.position = resultBox.transform.position;
			resultGlow.transform.localScale *= 2f;
			resultGlow.SetActive(value: false);
			// Target point for the box centre: x is the camera's right edge minus the box
			// half-width (measured before scaling) plus one grid step, since posX(2) - posX(1)
			// equals gridSize; y is 0.
			Vector3 vector = new Vector3(Camera.main.transform.position.x + camera_utils.getCameraWidth() * 0.5f - gameObject.renderer.bounds.extents.x + (owner.posX(2) - owner.posX(1)), 0f);
			// The new container sits at the origin, so scaling it by 0.7 also pulls every child's
			// world position toward the origin by that factor.
			container.transform.localScale *= 0.7f;
			// Reads the box position after the scale and moves the container by the difference, so
			// the box centre lands on the target point and the other parts keep their offsets from
			// it.
			container.transform.position -= gameObject.transform.position - vector;
			// Registers mathHint with hint_system; showResult clears it once a real answer is
			// shown.
			hint_system.SetHints(owner.mathHint);
		}

		/// <summary>
		/// For a two-operand equation this completes the left side by showing the equals sign; with
		/// a third operand it shows the second sign instead, and showThird shows the equals sign
		/// later.
		/// </summary>
		public void showSecond()
		{
			second.SetActive(value: true);
			if (third != null)
			{
				signTwo.SetActive(value: true);
			}
			else
			{
				equalSign.SetActive(value: true);
			}
		}

		/// <summary>
		/// Does nothing for a two-operand equation, where third stays null.
		/// </summary>
		public void showThird()
		{
			if (third != null)
			{
				third.SetActive(value: true);
				equalSign.SetActive(value: true);
			}
		}

		/// <summary>
		/// Turning on only adds an alpha_blink when the glow is inactive, so repeated calls from a
		/// restarted input state do not stack blink components. playTypeAnswer lets callers skip
		/// the type_answer prompt while another clip is playing.
		/// </summary>
		public void setBlinkResultBox(bool on, bool playTypeAnswer = true)
		{
			if (on)
			{
				if (!resultGlow.activeSelf)
				{
					resultGlow.SetActive(value: true);
					resultGlow.AddComponent<alpha_blink>();
				}
				if (playTypeAnswer)
				{
					owner.play("type_answer");
				}
			}
			else
			{
				// Turning off removes the blink and hides the glow, which leaves it ready for
				// showResult's fade.
				Object.Destroy(resultGlow.GetComponent<alpha_blink>());
				resultGlow.SetActive(value: false);
			}
		}

		/// <summary>
		/// Spawns the answer digit from the stored result at the glow's x and at y 0, the row the
		/// container shift put the box on. With hint false it confirms the answer; with hint true
		/// it only flashes the digit.
		/// </summary>
		public void showResult(bool hint = false)
		{
			resultObject = Object.Instantiate(owner.numbers[result - 1]) as GameObject;
			resultObject.transform.parent = container.transform;
			resultObject.transform.position = new Vector3(resultGlow.transform.position.x, 0f);
			resultObject.transform.localScale = new Vector3(2f, 2f);
			resultObject.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
			if (!hint)
			{
				appear_object obj = resultGlow.AddComponent<appear_object>();
				obj.duration = 0.75f;
				obj.shaderColorToFade = "_Color";
				obj.enabled = true;
				resultGlow.AddComponent<disappear_delayed>().enabled = true;
				resultGlow.SetActive(value: true);
				hint_system.ClearHints();
				// Inserts a wait only while delaysAfterMathCounter + 1 is below the array length:
				// with three delays, the first two confirmed answers get waits and later ones do
				// not. The counter advances only when a wait state ends in Update.
				if (owner.delaysAfterMathCounter + 1 < owner.delayAfterMathResult.Length)
				{
					owner.waitState();
				}
			}
			else
			{
				// Hint mode fades the digit over 1.5 seconds and destroys it, leaving the answer
				// box empty for input.
				disappear_object disappear_object2 = resultObject.AddComponent<disappear_object>();
				disappear_object2.duration = 1.5f;
				disappear_object2.doDestroy = true;
				disappear_object2.shaderColorToFade = "_Color";
				disappear_object2.enabled = true;
			}
		}

		public Collider2D result2DCollider()
		{
			return resultBox.collider2D;
		}
	}

	/// <summary>
	/// A sprite that crosses the screen in a straight line from just outside one edge to just past
	/// the opposite side; the catch states respawn it whenever move reports it has arrived.
	/// </summary>
	private class MovingObject
	{
		public GameObject movingSprite;

		private Vector3 startPos;

		private Vector3 endPos;

		private float spriteSpeed;

		/// <summary>
		/// Shared by all instances and raised on each construction, so every new crossing sprite
		/// sorts above earlier ones in the Foreground layer.
		/// </summary>
		private static int currentLayer = 20;

		public MovingObject(GameObject sample, float speed)
		{
			currentLayer++;
			spriteSpeed = speed;
			startPos = getStartPos(sample);
			endPos = getEndPos(sample, startPos);
			movingSprite = Object.Instantiate(sample, startPos, Quaternion.identity) as GameObject;
			// Adds the travel angle from atan2 (converted to degrees) to the prefab's own
			// rotation, so the sprite faces the way it moves.
			movingSprite.transform.rotation = sample.transform.rotation * Quaternion.Euler(0f, 0f, 180f / Mathf.PI * Mathf.Atan2((endPos - startPos).y, (endPos - startPos).x));
			movingSprite.GetComponent<SpriteRenderer>().sortingOrder = currentLayer;
			movingSprite.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
		}

		/// <summary>
		/// Picks the top or bottom edge half of the time, at a random x within the camera width;
		/// otherwise it picks the left or right edge at a random y within the view. Either way the
		/// start is one sprite size outside the view.
		/// </summary>
		private Vector3 getStartPos(GameObject sample)
		{
			Vector3 zero = Vector3.zero;
			if (Random.value > 0.5f)
			{
				zero = new Vector3(Camera.main.transform.position.x + camera_utils.getCameraWidth() * (Random.value - 0.5f), Camera.main.transform.position.y + ((!(Random.value > 0.5f)) ? (-1) : 1) * (Camera.main.orthographicSize + sample.renderer.bounds.size.y));
			}
			else
			{
				zero = new Vector3(Camera.main.transform.position.x + ((!(Random.value > 0.5f)) ? (-1) : 1) * (camera_utils.getCameraWidth() * 0.5f + sample.renderer.bounds.size.x), Camera.main.transform.position.y + (2f * Random.value - 1f) * Camera.main.orthographicSize);
			}
			return zero;
		}

		/// <summary>
		/// Mirrors the start through the camera centre on each axis and adds one more sprite size:
		/// with the camera at x 0 and a start at x 6, the end x is -6 minus the sprite width.
		/// </summary>
		private Vector3 getEndPos(GameObject sample, Vector3 startPos)
		{
			float x = 0f;
			float y = 0f;
			if (startPos.x > Camera.main.transform.position.x)
			{
				x = Camera.main.transform.position.x - (startPos.x - Camera.main.transform.position.x) - sample.renderer.bounds.size.x;
			}
			else
			{
				x = Camera.main.transform.position.x + (Camera.main.transform.position.x - startPos.x) + sample.renderer.bounds.size.x;
			}
			if (startPos.y > Camera.main.transform.position.y)
			{
				y = Camera.main.transform.position.y - (startPos.y - Camera.main.transform.position.y) - sample.renderer.bounds.size.y;
			}
			else
			{
				y = Camera.main.transform.position.y + (Camera.main.transform.position.y - startPos.y) + sample.renderer.bounds.size.y;
			}
			return new Vector3(x, y);
		}

		/// <summary>
		/// Steps along the fixed start-to-end direction at spriteSpeed units per second. Returns
		/// false once the sprite is within its larger dimension of the end point; the callers then
		/// destroy it and spawn a fresh one.
		/// </summary>
		public bool move(float deltaTime)
		{
			movingSprite.transform.position += new Vector3(spriteSpeed * deltaTime * (endPos - startPos).normalized.x, spriteSpeed * deltaTime * (endPos - startPos).normalized.y);
			return (movingSprite.transform.position - endPos).magnitude > Mathf.Max(movingSprite.renderer.bounds.size.x, movingSprite.renderer.bounds.size.y);
		}
	}

	/// <summary>
	/// A copy of a creature flying to escapePos; the escape states move every entry each frame and
	/// finish when none of them overlaps the camera bounds.
	/// </summary>
	private class EscapingObject
	{
		public GameObject sprite;

		public Vector3 escapePos;
	}

	/// <summary>
	/// Grid cell width plus 10%, set in Start before createBoard; posX and posY use it as the
	/// spacing between cells.
	/// </summary>
	private float gridSize;

	public Transform boardParent;

	public GameObject boardScene;

	public Vector3 boardCenterOffset;

	public GameObject gridPrefab;

	public GameObject plusPrefab;

	public GameObject minusPrefab;

	public GameObject equalsPrefab;

	public GameObject mathBoxPrefab;

	public GameObject mathCellPrefab;

	public GameObject mathGlowPrefab;

	public GameObject[] letters;

	public GameObject[] numbers;

	public GameObject butterflyObject;

	public GameObject butterflyGlow;

	public GameObject swarmObject;

	public GameObject frogObject;

	public float butterflySpeed;

	public float swarmSpeed;

	public float frogSpeed;

	public GameObject butterflyStatic;

	public GameObject frogStatic;

	public GameObject swarmStatic;

	/// <summary>
	/// Hold times for the wait states inserted after confirmed answers, indexed by
	/// delaysAfterMathCounter.
	/// </summary>
	public float[] delayAfterMathResult;

	public int delaysAfterMathCounter;

	public AbstractHint mathHint;

	private state_processor states = new state_processor();

	/// <summary>
	/// Indexed as cells[column][row], with eight rows per column.
	/// </summary>
	private List<List<GameObject>> cells = new List<List<GameObject>>();

	private List<GameObject> butterflies = new List<GameObject>();

	private List<GameObject> swarms = new List<GameObject>();

	private List<GameObject> frogs = new List<GameObject>();

	/// <summary>
	/// Chosen by frogs.Count: 0 frogs caught gives catch_frog, 1 gives another_frog.
	/// </summary>
	private string[] frogTexts = new string[2] { "catch_frog", "another_frog" };

	private number_pad numberPad;

	private native_input_utils inputUtil;

	private MovingObject currentSprite;

	private Maths currentMaths;

	private GameObject lastGlow;

	/// <summary>
	/// Static creatures already on the board; tapping one during a catch state plays a mistake clip
	/// instead of counting as a catch.
	/// </summary>
	private HashSet<GameObject> incorrect = new HashSet<GameObject>();

	/// <summary>
	/// Shared by all three escape states; each clears it after destroying the sprites so the next
	/// escape starts empty.
	/// </summary>
	private List<EscapingObject> escapingObjects = new List<EscapingObject>();

	private void setText(string text)
	{
	}

	/// <summary>
	/// Public so Maths can play the type_answer prompt through its owner.
	/// </summary>
	public void play(string resource)
	{
		GetComponent<visual_manager>().play(resource, 0f, float.MaxValue);
	}

	private float length(string resource)
	{
		return GetComponent<visual_manager>().length(resource);
	}

	/// <summary>
	/// Centres eight cells on the board: index 0 maps to -3.5 grid steps and 7 to 3.5, plus the
	/// offset and board position. -1 gives the label column to the left of the grid.
	/// </summary>
	private float posX(int i)
	{
		return ((float)i - 3.5f) * gridSize + boardCenterOffset.x + boardScene.transform.position.x;
	}

	private float posY(int j)
	{
		return ((float)j - 3.5f) * gridSize + boardCenterOffset.y + boardScene.transform.position.y;
	}

	/// <summary>
	/// Builds the grid column by column. While building column 0 it also places the number labels
	/// numbers[0..7] in the column to the left, and after each column it places its letter label in
	/// the row below.
	/// </summary>
	private void createBoard()
	{
		for (int i = 0; i < 8; i++)
		{
			cells.Add(new List<GameObject>());
			for (int j = 0; j < 8; j++)
			{
				GameObject gameObject = Object.Instantiate(gridPrefab, new Vector3(posX(i), posY(j), gridPrefab.transform.position.z + boardCenterOffset.z), gridPrefab.transform.rotation) as GameObject;
				gameObject.transform.parent = boardParent;
				cells[i].Add(gameObject);
				if (i == 0)
				{
					GameObject obj = Object.Instantiate(numbers[j], new Vector3(posX(-1), posY(j), boardCenterOffset.z), Quaternion.identity) as GameObject;
					// Labels are tinted the same green as the letters below.
					obj.GetComponent<SpriteRenderer>().color = new Color(0.42745098f, 0.8627451f, 0.3529412f);
					obj.transform.parent = boardParent;
				}
			}
			GameObject obj2 = Object.Instantiate(letters[i], new Vector3(posX(i), posY(-1), boardCenterOffset.z), Quaternion.identity) as GameObject;
			obj2.GetComponent<SpriteRenderer>().color = new Color(0.42745098f, 0.8627451f, 0.3529412f);
			obj2.transform.parent = boardParent;
		}
	}

	/// <summary>
	/// Shows the answer digit only as a hint flash, and only while an equation exists.
	/// </summary>
	private void highlight_correct()
	{
		if (currentMaths != null)
		{
			currentMaths.showResult(true);
		}
	}

	/// <summary>
	/// The state name carries the current counter, so each wait is named by the delay it uses.
	/// </summary>
	public void waitState()
	{
		states.insertState("wait_state_" + delaysAfterMathCounter);
	}

	/// <summary>
	/// gridSize must be set before createBoard, because posX and posY read it.
	/// </summary>
	private void Start()
	{
		setText(string.Empty);
		gridSize = gridPrefab.renderer.bounds.size.x * 1.1f;
		createBoard();
		boardScene.SetActive(true);
		// Moves the board to the camera's x at height 0 before centring the camera on it.
		boardScene.transform.position = new Vector3(Camera.main.transform.position.x, 0f);
		camera_utils.centerCamera(boardScene, false);
		// Queue order is the script; counting, equation, input and confirmation steps are inserted
		// later by the states themselves.
		states.addState("zoom");
		states.addState("count");
		states.addState("frog_first");
		states.addState("count_frog");
		states.addState("frog_second");
		states.addState("count_second_frog");
		states.addState("count_frogs_and_flies");
		states.addState("two_flies_fly");
		states.addState("count_rest_butterflies");
		states.addState("frogs_move_down");
		states.addState("frogs_and_flies");
		states.addState("worm_crawl");
		states.addState("count_worm");
		states.addState("four_flies_fly");
		states.addState("creatures_move_down");
		states.addState("sum_the_rest");
		states.addState("goodbye_all");
	}

	private void playOops()
	{
		bool flag = Random.value > 0.5f;
		if (flag)
		{
			play("incorrect_identify1");
		}
		else
		{
			play("incorrect_identify2");
		}
	}

	/// <summary>
	/// Each block checks the current state name when it is reached. Because most blocks are
	/// separate ifs, a state that advances can let a later block run the next state in the same
	/// frame.
	/// </summary>
	private void Update()
	{
		states.updateTime(Time.deltaTime);
		if (states.noStates())
		{
			// The end of the activity: the board and any remaining equation go, and control passes
			// to theme14_final_comics.
			Object.Destroy(boardScene);
			if (currentMaths != null && (bool)currentMaths.container)
			{
				Object.Destroy(currentMaths.container);
			}
			GetComponent<theme14_final_comics>().enabled = true;
			base.enabled = false;
			return;
		}
		// Ends a wait state after its delay, then moves the counter to the next delay and removes
		// the equation the wait was showing.
		if (states.stateName().StartsWith("wait_state") && states.stateTime() > delayAfterMathResult[delaysAfterMathCounter])
		{
			delaysAfterMathCounter++;
			if (currentMaths != null)
			{
				Object.Destroy(currentMaths.container);
				currentMaths = null;
			}
			states.nextState(inActivity: true);
		}
		if (states.stateName() == "zoom")
		{
			// Waits until the board's appear_object has disabled itself, meaning its appear effect
			// is done.
			if (!boardScene.GetComponent<appear_object>().enabled)
			{
				states.nextState(inActivity: true);
			}
			return;
		}
		if (states.stateName() == "count")
		{
			if (states.firstPass())
			{
				setText("That's all of them. Let's count.");
				play("lets_count");
				// Places six butterflies in column 0, rows 0 to 5. Their colliders and the
				// incorrect set make later mis-taps on them play a mistake clip.
				for (int i = 0; i < 6; i++)
				{
					GameObject gameObject = Object.Instantiate(butterflyStatic, new Vector3(posX(0), posY(i)), Quaternion.identity) as GameObject;
					butterflies.Add(gameObject);
					gameObject.AddComponent<BoxCollider2D>();
					incorrect.Add(gameObject);
				}
				states.insertState("generic_count_1");
			}
			states.checkStateTime(length("lets_count"));
		}
		if (states.stateName().StartsWith("generic_count"))
		{
			// Reads only the last character of the state name as the count, so the chain works for
			// 1 to 6. For generic_count_3, num is 3: it inserts generic_count_4, plays clip 3 and
			// glows row 2.
			int num = int.Parse(new string(states.stateName()[states.stateName().Length - 1], 1));
			if (states.firstPass())
			{
				if (num < 6)
				{
					states.insertState("generic_count_" + (num + 1));
					play(num.ToString());
				}
				else
				{
					play("six_flies");
				}
				// Each glow marks the butterfly being counted and is destroyed when the clip ends,
				// before the next count state starts.
				lastGlow = Object.Instantiate(butterflyGlow, new Vector3(posX(0), posY(num - 1)), Quaternion.identity) as GameObject;
				setText(num.ToString());
			}
			if (!GetComponent<visual_manager>().isPlaying())
			{
				Object.Destroy(lastGlow);
				states.nextState(inActivity: true);
			}
		}
		if (states.stateName() == "frog_first" || states.stateName() == "frog_second")
		{
			if (states.firstPass())
			{
				currentSprite = new MovingObject(frogObject, frogSpeed);
				// frogs.Count is still 0 or 1 here, because the caught frog is added only on a
				// successful tap.
				setText(frogTexts[frogs.Count]);
				play(frogTexts[frogs.Count]);
			}
			// Respawns the crossing frog from a new random edge when it arrives, so the player
			// always has a target.
			if (!currentSprite.move(Time.deltaTime))
			{
				Object.Destroy(currentSprite.movingSprite);
				currentSprite = new MovingObject(frogObject, frogSpeed);
			}
			if (Input.GetMouseButtonDown(0))
			{
				Vector3 vector = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Collider2D collider2D = Physics2D.OverlapPoint(new Vector2(vector.x, vector.y));
				// Only a hit on the current crossing sprite counts; the point is tested with
				// Physics2D.OverlapPoint after converting the screen position to world
				// coordinates.
				if (collider2D != null && collider2D.gameObject == currentSprite.movingSprite)
				{
					Object.Destroy(currentSprite.movingSprite);
					currentSprite = null;
					states.nextState(inActivity: true);
					// Caught frogs stack above the butterflies: the first goes to row 6 and the
					// second to row 7.
					GameObject gameObject2 = Object.Instantiate(frogStatic, new Vector3(posX(0), posY(6 + frogs.Count)), Quaternion.identity) as GameObject;
					frogs.Add(gameObject2);
					gameObject2.AddComponent<BoxCollider2D>();
					incorrect.Add(gameObject2);
				}
				else if (collider2D != null && incorrect.Contains(collider2D.gameObject))
				{
					// Tapping an already placed creature is the only miss that gets feedback; taps
					// on empty space are ignored.
					playOops();
				}
			}
		}
		if (states.stateName() == "count_frog")
		{
			if (states.firstPass())
			{
				setText("How many frogs are there? One");
				play("lets_count_frogs");
			}
			states.checkStateTime(length("lets_count_frogs"));
		}
		if (states.stateName() == "count_second_frog")
		{
			if (states.firstPass())
			{
				setText("How many frogs do we have now?");
				play("how_frogs");
				states.insertState("count_all_frogs_first");
			}
			states.checkStateTime(length("how_frogs"));
		}
		if (states.stateName() == "count_all_frogs_first")
		{
			if (states.firstPass())
			{
				setText("One plus...");
				play("one plus");
				// 1 plus 1, the two caught frogs; the answer box expects 2.
				currentMaths = new Maths(this, 1, Maths.SIGN.PLUS, 1);
				states.insertState("count_all_frogs_second");
			}
			states.checkStateTime(length("one plus"));
		}
		if (states.stateName() == "count_all_frogs_second")
		{
			if (states.firstPass())
			{
				currentMaths.showSecond();
				setText("...one is?");
				play("one is");
				states.insertState("input_frogs_number");
			}
			states.checkStateTime(length("one is"));
		}
		if (states.stateName() == "input_frogs_number")
		{
			if (states.firstPass())
			{
				setText("How many frogs?");
				// Built on the first pass of each try. A wrong answer restarts this state, so the
				// input helper and the blink are recreated.
				inputUtil = new native_input_utils(GetComponent<native_keyboard>(), currentMaths.result2DCollider(), 1);
				// Skips the type_answer prompt while try_again is still playing, so the two clips
				// do not overlap after a mistake.
				currentMaths.setBlinkResultBox(on: true, !GetComponent<visual_manager>().isPlaying("try_again"));
			}
			if (inputUtil.inputActive())
			{
				if (inputUtil.checkEnteredNumber(2))
				{
					currentMaths.setBlinkResultBox(on: false);
					currentMaths.showResult();
					// The confirmation state is inserted after showResult, which may already have
					// inserted a wait state; the resulting order is set by
					// state_processor.insertState.
					states.insertState("frogs_count_ok");
					states.nextState(inActivity: true);
				}
				else if (inputUtil.checkMistakeAndClear())
				{
					if (!GetComponent<visual_manager>().isPlaying("try_again"))
					{
						play("try_again");
					}
					// Moving to the current state's own name restarts it, so its first-pass setup
					// runs again.
					states.moveTo(states.stateName());
				}
			}
		}
		if (states.stateName() == "frogs_count_ok")
		{
			if (states.firstPass())
			{
				setText("Two. That's right");
				play("two, right");
			}
			if (states.stateTime() > length("two, right"))
			{
				states.nextState(inActivity: true);
			}
		}
		if (states.stateName() == "count_frogs_and_flies")
		{
			if (states.firstPass())
			{
				setText("How many creatures do we have alltogether?");
				play("how_frogs_flies");
				states.insertState("alltogether_first");
			}
			states.checkStateTime(length("how_frogs_flies"));
		}
		if (states.stateName() == "alltogether_first")
		{
			if (states.firstPass())
			{
				setText("2 plus...");
				// 2 frogs plus 6 butterflies, with an expected answer of 8.
				currentMaths = new Maths(this, 2, Maths.SIGN.PLUS, 6);
				play("two plus");
				states.insertState("alltogether_second");
			}
			states.checkStateTime(length("two plus"));
		}
		if (states.stateName() == "alltogether_second")
		{
			if (states.firstPass())
			{
				setText("...6 is?");
				play("6 is");
				currentMaths.showSecond();
				states.insertState("alltogether_input");
			}
			states.checkStateTime(length("6 is"));
		}
		if (states.stateName() == "alltogether_input")
		{
			if (states.firstPass())
			{
				inputUtil = new native_input_utils(GetComponent<native_keyboard>(), currentMaths.result2DCollider(), 1);
				currentMaths.setBlinkResultBox(on: true, !GetComponent<visual_manager>().isPlaying("try_again"));
			}
			if (inputUtil.inputActive())
			{
				if (inputUtil.checkEnteredNumber(8))
				{
					currentMaths.setBlinkResultBox(on: false);
					currentMaths.showResult();
					states.insertState("alltogether_count_ok");
					states.nextState(inActivity: true);
				}
				else if (inputUtil.checkMistakeAndClear())
				{
					if (!GetComponent<visual_manager>().isPlaying("try_again"))
					{
						play("try_again");
					}
					states.moveTo(states.stateName());
				}
			}
		}
		if (states.stateName() == "alltogether_count_ok")
		{
			if (states.firstPass())
			{
				setText("Eight. Exactly.");
				play("8 exactly");
			}
			if (states.stateTime() > length("8 exactly"))
			{
				states.nextState(inActivity: true);
			}
		}
		if (states.stateName() == "two_flies_fly")
		{
			if (states.firstPass())
			{
				setText("Oh no!");
				play("two_flies_gone");
				EscapingObject escapingObject = new EscapingObject();
				// The top two butterflies, rows 5 and 4, are swapped for flying copies, each with
				// its own random target off-screen.
				escapingObject.sprite = Object.Instantiate(butterflyObject, butterflies[5].transform.position, Quaternion.identity) as GameObject;
				// The target x is a full camera width plus the sprite width from the camera
				// centre, to either side. The target y is a random part of the half-height plus
				// the sprite height, above or below.
				escapingObject.escapePos = new Vector3(Camera.main.transform.position.x + ((!(Random.value > 0.5f)) ? 1 : (-1)) * (camera_utils.getCameraWidth() + butterflyObject.renderer.bounds.size.x), Camera.main.transform.position.y + ((!(Random.value > 0.5f)) ? 1 : (-1)) * (Camera.main.orthographicSize * Random.value + butterflyObject.renderer.bounds.size.y));
				EscapingObject escapingObject2 = new EscapingObject();
				escapingObject2.sprite = Object.Instantiate(butterflyObject, butterflies[4].transform.position, Quaternion.identity) as GameObject;
				escapingObject2.escapePos = new Vector3(Camera.main.transform.position.x + ((!(Random.value > 0.5f)) ? 1 : (-1)) * (camera_utils.getCameraWidth() + butterflyObject.renderer.bounds.size.x), Camera.main.transform.position.y + ((!(Random.value > 0.5f)) ? 1 : (-1)) * (Camera.main.orthographicSize * Random.value + butterflyObject.renderer.bounds.size.y));
				escapingObjects.Add(escapingObject);
				escapingObjects.Add(escapingObject2);
				Object.Destroy(butterflies[5]);
				Object.Destroy(butterflies[4]);
				// Leaves the four butterflies in rows 0 to 3 at indices 0 to 3.
				butterflies.RemoveRange(4, 2);
			}
			bool flag = true;
			foreach (EscapingObject escapingObject3 in escapingObjects)
			{
				escapingObject3.sprite.transform.position += new Vector3(Time.deltaTime * butterflySpeed * (escapingObject3.escapePos - escapingObject3.sprite.transform.position).normalized.x, Time.deltaTime * butterflySpeed * (escapingObject3.escapePos - escapingObject3.sprite.transform.position).normalized.y);
				// The step finishes only when every escaping sprite's bounds have left the camera
				// bounds.
				flag = flag && !camera_utils.getCameraBounds().Intersects(escapingObject3.sprite.renderer.bounds);
			}
			if (flag)
			{
				foreach (EscapingObject escapingObject4 in escapingObjects)
				{
					Object.Destroy(escapingObject4.sprite);
				}
				escapingObjects.Clear();
				states.nextState(inActivity: true);
			}
		}
		if (states.stateName() == "count_rest_butterflies")
		{
			if (states.firstPass())
			{
				setText("How many butterflies do we have left?");
				states.insertState("count_rest_first");
			}
			// The argument is the visual_manager's idle state, so the move on depends on whether
			// the clip is still playing.
			states.nextState(!GetComponent<visual_manager>().isPlaying());
		}
		if (states.stateName() == "count_rest_first")
		{
			if (states.firstPass())
			{
				setText("We had six butterflies");
				play("had_6_flies");
				// 6 minus 2 gives the stored result 4, which the input state checks for.
				currentMaths = new Maths(this, 6, Maths.SIGN.MINUS, 2);
				states.insertState("count_rest_second");
			}
			states.checkStateTime(length("had_6_flies"));
		}
		if (states.stateName() == "count_rest_second")
		{
			if (states.firstPass())
			{
				setText("Then two flew away");
				play("two_flies_away");
				currentMaths.showSecond();
				states.insertState("count_rest_input");
			}
			states.checkStateTime(length("two_flies_away"));
		}
		if (states.stateName() == "count_rest_input")
		{
			if (states.firstPass())
			{
				inputUtil = new native_input_utils(GetComponent<native_keyboard>(), currentMaths.result2DCollider(), 1);
				currentMaths.setBlinkResultBox(on: true, !GetComponent<visual_manager>().isPlaying("try_again"));
			}
			if (inputUtil.inputActive())
			{
				if (inputUtil.checkEnteredNumber(4))
				{
					currentMaths.setBlinkResultBox(on: false);
					currentMaths.showResult();
					states.insertState("count_rest_count_ok");
					states.nextState(inActivity: true);
				}
				else if (inputUtil.checkMistakeAndClear())
				{
					if (!GetComponent<visual_manager>().isPlaying("try_again"))
					{
						play("try_again");
					}
					states.moveTo(states.stateName());
				}
			}
		}
		if (states.stateName() == "count_rest_count_ok")
		{
			if (states.firstPass())
			{
				setText("Fantastic mouse-tastic! We have 4 butterflies left!");
				play("four_flies_left");
			}
			if (states.stateTime() > length("four_flies_left"))
			{
				states.nextState(inActivity: true);
			}
		}
		if (states.stateName() == "frogs_move_down")
		{
			if (states.firstPass())
			{
				setText(string.Empty);
			}
			bool flag2 = false;
			for (int j = 0; j < frogs.Count; j++)
			{
				frogs[j].transform.position += new Vector3(0f, (0f - Time.deltaTime) * frogSpeed);
				// Frogs slide down from rows 6 and 7 toward rows 4 and 5, which the escaped
				// butterflies left. Both travel two grid steps at the same speed, and the step
				// ends as soon as any frog passes its target.
				flag2 = flag2 || frogs[j].transform.position.y - posY(4 + j) < 0f;
			}
			if (flag2)
			{
				for (int k = 0; k < frogs.Count; k++)
				{
					// Snaps the frogs exactly onto their cells, removing the overshoot from the
					// last frame's step.
					frogs[k].transform.position = new Vector3(posX(0), posY(4 + k));
				}
				states.nextState(inActivity: true);
			}
		}
		if (states.stateName() == "frogs_and_flies")
		{
			if (states.firstPass())
			{
				setText("How many creatures do we have now?");
				play("4flies_and_2frogs");
				states.insertState("frogs_and_flies_first");
			}
			states.checkStateTime(length("4flies_and_2frogs"));
		}
		if (states.stateName() == "frogs_and_flies_first")
		{
			if (states.firstPass())
			{
				setText("4 plus...");
				play("4+");
				currentMaths = new Maths(this, 4, Maths.SIGN.PLUS, 2);
				states.insertState("frogs_and_flies_second");
			}
			states.checkStateTime(length("4+"));
		}
		if (states.stateName() == "frogs_and_flies_second")
		{
			if (states.firstPass())
			{
				setText("...2 is?");
				play("2 is");
				currentMaths.showSecond();
				states.insertState("frogs_and_flies_input");
			}
			states.checkStateTime(length("2 is"));
		}
		if (states.stateName() == "frogs_and_flies_input")
		{
			if (states.firstPass())
			{
				inputUtil = new native_input_utils(GetComponent<native_keyboard>(), currentMaths.result2DCollider(), 1);
				// Unlike the other input states, this one always uses the default, so type_answer
				// plays on every restart, even over try_again.
				currentMaths.setBlinkResultBox(on: true);
			}
			if (inputUtil.inputActive())
			{
				if (inputUtil.checkEnteredNumber(6))
				{
					currentMaths.setBlinkResultBox(on: false);
					currentMaths.showResult();
					states.insertState("frogs_and_flies_input_ok");
					states.nextState(inActivity: true);
				}
				else if (inputUtil.checkMistakeAndClear())
				{
					if (!GetComponent<visual_manager>().isPlaying("try_again"))
					{
						play("try_again");
					}
					states.moveTo(states.stateName());
				}
			}
		}
		if (states.stateName() == "frogs_and_flies_input_ok")
		{
			if (states.firstPass())
			{
				setText("Six is right. What else can we found?");
				play("six_is_right");
			}
			if (states.stateTime() > length("six_is_right"))
			{
				states.nextState(inActivity: true);
			}
		}
		if (states.stateName() == "worm_crawl")
		{
			if (states.firstPass())
			{
				// The worm crosses with swarmObject at swarmSpeed and is caught with the same tap
				// rules as the frogs.
				currentSprite = new MovingObject(swarmObject, swarmSpeed);
				setText("I see a worm! Let's get him.");
				play("worm");
			}
			if (!currentSprite.move(Time.deltaTime))
			{
				Object.Destroy(currentSprite.movingSprite);
				currentSprite = new MovingObject(swarmObject, swarmSpeed);
			}
			if (Input.GetMouseButtonDown(0))
			{
				Vector3 vector2 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Collider2D collider2D2 = Physics2D.OverlapPoint(new Vector2(vector2.x, vector2.y));
				if (collider2D2 != null && collider2D2.gameObject == currentSprite.movingSprite)
				{
					Object.Destroy(currentSprite.movingSprite);
					currentSprite = null;
					states.nextState(inActivity: true);
					// The worm takes row 6, which is free since the frogs moved down to rows 4 and
					// 5.
					GameObject gameObject3 = Object.Instantiate(swarmStatic, new Vector3(posX(0), posY(6)), Quaternion.identity) as GameObject;
					swarms.Add(gameObject3);
					gameObject3.AddComponent<BoxCollider2D>();
					incorrect.Add(gameObject3);
				}
				else if (collider2D2 != null && incorrect.Contains(collider2D2.gameObject))
				{
					playOops();
				}
			}
		}
		if (states.stateName() == "count_worm")
		{
			if (states.firstPass())
			{
				setText("How many creatures do we have now?");
				play("squiggly_worm");
				states.insertState("worm_first");
			}
			states.checkStateTime(length("squiggly_worm"));
		}
		if (states.stateName() == "worm_first")
		{
			if (states.firstPass())
			{
				setText("We have 4 butterflies.");
				play("have_4_flies");
				// Three operands, 4 + 2 + 1, so the result is 7, and showThird is needed before
				// the equals sign appears.
				currentMaths = new Maths(this, 4, Maths.SIGN.PLUS, 2, Maths.SIGN.PLUS, 1);
				states.insertState("worm_second");
			}
			states.checkStateTime(length("have_4_flies"));
		}
		if (states.stateName() == "worm_second")
		{
			if (states.firstPass())
			{
				setText("2 frogs...");
				play("have_2_frogs");
				currentMaths.showSecond();
				states.insertState("worm_third");
			}
			states.checkStateTime(length("have_2_frogs"));
		}
		if (states.stateName() == "worm_third")
		{
			if (states.firstPass())
			{
				setText("... and 1 worm. 4 plus 2 plus 1 is?");
				play("have_1_worm");
				currentMaths.showThird();
				states.insertState("worm_input");
			}
			states.checkStateTime(length("have_1_worm"));
		}
		if (states.stateName() == "worm_input")
		{
			if (states.firstPass())
			{
				inputUtil = new native_input_utils(GetComponent<native_keyboard>(), currentMaths.result2DCollider(), 1);
				currentMaths.setBlinkResultBox(on: true, !GetComponent<visual_manager>().isPlaying("try_again"));
			}
			if (inputUtil.inputActive())
			{
				if (inputUtil.checkEnteredNumber(7))
				{
					currentMaths.setBlinkResultBox(on: false);
					currentMaths.showResult();
					states.insertState("worm_input_ok");
					states.nextState(inActivity: true);
				}
				else if (inputUtil.checkMistakeAndClear())
				{
					if (!GetComponent<visual_manager>().isPlaying("try_again"))
					{
						play("try_again");
					}
					states.moveTo(states.stateName());
				}
			}
		}
		if (states.stateName() == "worm_input_ok")
		{
			if (states.firstPass())
			{
				setText("Wow! That's a lot.");
				play("total_worm");
			}
			if (states.stateTime() > length("total_worm"))
			{
				states.nextState(inActivity: true);
			}
		}
		if (states.stateName() == "four_flies_fly")
		{
			if (states.firstPass())
			{
				setText("Oh, the butterflies are flying away. Bye butterflies.");
				play("bye_butterflies");
				// All remaining butterflies escape at once, and the list is emptied so later
				// states see none.
				for (int l = 0; l < butterflies.Count; l++)
				{
					EscapingObject escapingObject5 = new EscapingObject();
					escapingObject5.sprite = Object.Instantiate(butterflyObject, butterflies[l].transform.position, Quaternion.identity) as GameObject;
					escapingObject5.escapePos = new Vector3(Camera.main.transform.position.x + ((!(Random.value > 0.5f)) ? 1 : (-1)) * (camera_utils.getCameraWidth() + butterflyObject.renderer.bounds.size.x), Camera.main.transform.position.y + ((!(Random.value > 0.5f)) ? 1 : (-1)) * (Camera.main.orthographicSize * Random.value + butterflyObject.renderer.bounds.size.y));
					escapingObjects.Add(escapingObject5);
					Object.Destroy(butterflies[l]);
				}
				butterflies.Clear();
			}
			bool flag3 = true;
			foreach (EscapingObject escapingObject6 in escapingObjects)
			{
				escapingObject6.sprite.transform.position += new Vector3(Time.deltaTime * butterflySpeed * (escapingObject6.escapePos - escapingObject6.sprite.transform.position).normalized.x, Time.deltaTime * butterflySpeed * (escapingObject6.escapePos - escapingObject6.sprite.transform.position).normalized.y);
				flag3 = flag3 && !camera_utils.getCameraBounds().Intersects(escapingObject6.sprite.renderer.bounds);
			}
			// Also waits for the goodbye clip to finish, not only for the sprites to leave the
			// view.
			if (flag3 && !GetComponent<visual_manager>().isPlaying())
			{
				foreach (EscapingObject escapingObject7 in escapingObjects)
				{
					Object.Destroy(escapingObject7.sprite);
				}
				escapingObjects.Clear();
				states.nextState(inActivity: true);
			}
		}
		if (states.stateName() == "creatures_move_down")
		{
			if (states.firstPass())
			{
				setText(string.Empty);
			}
			bool flag4 = false;
			for (int m = 0; m < frogs.Count; m++)
			{
				frogs[m].transform.position += new Vector3(0f, (0f - Time.deltaTime) * frogSpeed);
				// Frogs go from rows 4 and 5 to rows 0 and 1, and the worm from row 6 to row
				// frogs.Count, which is 2. Each moves four grid steps at frogSpeed, so they arrive
				// together.
				flag4 = flag4 || frogs[m].transform.position.y - posY(m) < 0f;
			}
			for (int n = 0; n < swarms.Count; n++)
			{
				swarms[n].transform.position += new Vector3(0f, (0f - Time.deltaTime) * frogSpeed);
				flag4 = flag4 || swarms[n].transform.position.y - posY(frogs.Count + n) < 0f;
			}
			if (flag4)
			{
				for (int num2 = 0; num2 < frogs.Count; num2++)
				{
					frogs[num2].transform.position = new Vector3(posX(0), posY(num2));
				}
				for (int num3 = 0; num3 < swarms.Count; num3++)
				{
					swarms[num3].transform.position = new Vector3(posX(0), posY(frogs.Count + num3));
				}
				states.nextState(inActivity: true);
			}
		}
		if (states.stateName() == "sum_the_rest")
		{
			if (states.firstPass())
			{
				setText("How many creatures do we have left?");
				play("2frogs_and_1worm");
				states.insertState("sum_rest_first");
			}
			states.checkStateTime(length("2frogs_and_1worm"));
		}
		if (states.stateName() == "sum_rest_first")
		{
			if (states.firstPass())
			{
				setText("2 plus...");
				play("2+");
				// 2 frogs plus 1 worm, with an expected answer of 3.
				currentMaths = new Maths(this, 2, Maths.SIGN.PLUS, 1);
				states.insertState("sum_rest_second");
			}
			states.checkStateTime(length("2+"));
		}
		if (states.stateName() == "sum_rest_second")
		{
			if (states.firstPass())
			{
				setText("...1 is?");
				play("1 is");
				currentMaths.showSecond();
				states.insertState("sum_rest_input");
			}
			states.checkStateTime(length("1 is"));
		}
		if (states.stateName() == "sum_rest_input")
		{
			if (states.firstPass())
			{
				inputUtil = new native_input_utils(GetComponent<native_keyboard>(), currentMaths.result2DCollider(), 1);
				currentMaths.setBlinkResultBox(on: true, !GetComponent<visual_manager>().isPlaying("try_again"));
			}
			if (inputUtil.inputActive())
			{
				if (inputUtil.checkEnteredNumber(3))
				{
					currentMaths.setBlinkResultBox(on: false);
					currentMaths.showResult();
					states.insertState("sum_rest_input_ok");
					states.nextState(inActivity: true);
				}
				else if (inputUtil.checkMistakeAndClear())
				{
					if (!GetComponent<visual_manager>().isPlaying("try_again"))
					{
						play("try_again");
					}
					states.moveTo(states.stateName());
				}
			}
		}
		// This block and the two after it form an else-if chain, so a state reached from one of
		// them runs only on the next frame.
		if (states.stateName() == "sum_rest_input_ok")
		{
			if (states.firstPass())
			{
				setText("Three. Well done.");
				play("well");
			}
			if (states.stateTime() > length("well"))
			{
				// The reward step is inserted after the last confirmation, ahead of goodbye_all.
				states.insertState("wait_reward");
				states.nextState(inActivity: true);
			}
		}
		else if (states.stateName() == "wait_reward")
		{
			if (states.firstPass())
			{
				// Requested once; the state stays until rewards_system reports that it is no
				// longer rewarding the player.
				rewards_system.GetInstance().Reward(reward_enum.Game_31);
			}
			states.nextState(!rewards_system.GetInstance().IsPlayerRewardingNow());
		}
		else if (states.stateName() == "goodbye_all")
		{
			if (states.firstPass())
			{
				setText("Look! They all are going away. We have none left.");
				play("none_left");
				// Adds the worm after the two frogs, so index 2 in the loop below is the worm.
				frogs.Add(swarms[0]);
				int num4 = 0;
				foreach (GameObject frog in frogs)
				{
					EscapingObject escapingObject8 = new EscapingObject();
					escapingObject8.escapePos = new Vector3(Camera.main.transform.position.x + ((!(Random.value > 0.5f)) ? 1 : (-1)) * (camera_utils.getCameraWidth() + frog.renderer.bounds.size.x), Camera.main.transform.position.y + ((!(Random.value > 0.5f)) ? 1 : (-1)) * (Camera.main.orthographicSize * Random.value + frog.renderer.bounds.size.y));
					// Indexes 0 and 1 fly as frog copies and index 2 as a worm copy, matching the
					// static sprites they replace.
					GameObject original = ((num4 >= 2) ? swarmObject : frogObject);
					escapingObject8.sprite = Object.Instantiate(original, frog.transform.position, Quaternion.identity) as GameObject;
					// Unlike the butterflies, these copies are turned to face their escape point.
					escapingObject8.sprite.transform.rotation = original.transform.rotation * Quaternion.Euler(0f, 0f, 180f / Mathf.PI * Mathf.Atan2((escapingObject8.escapePos - escapingObject8.sprite.transform.position).normalized.y, (escapingObject8.escapePos - escapingObject8.sprite.transform.position).normalized.x));
					escapingObjects.Add(escapingObject8);
					Object.Destroy(frog);
					num4++;
				}
			}
			bool flag5 = true;
			foreach (EscapingObject escapingObject9 in escapingObjects)
			{
				escapingObject9.sprite.transform.position += new Vector3(Time.deltaTime * butterflySpeed * (escapingObject9.escapePos - escapingObject9.sprite.transform.position).normalized.x, Time.deltaTime * butterflySpeed * (escapingObject9.escapePos - escapingObject9.sprite.transform.position).normalized.y);
				flag5 = flag5 && !camera_utils.getCameraBounds().Intersects(escapingObject9.sprite.renderer.bounds);
			}
			// Like four_flies_fly, this finishes only when every copy is off-screen and the
			// narration has ended.
			if (flag5 && !GetComponent<visual_manager>().isPlaying())
			{
				setText(string.Empty);
				foreach (EscapingObject escapingObject10 in escapingObjects)
				{
					Object.Destroy(escapingObject10.sprite);
				}
				escapingObjects.Clear();
				states.nextState(inActivity: true);
			}
		}
	}
}
