/*
 * Runs a chessboard counting game as a queue of named states in a state_processor. Start builds an
 * 8x8 board, registers the states, places the math blocks and adds a disabled number pad. After
 * the "ocean_bottom" track stops, Update advances the state timer each frame and branches on the
 * current state name. processMoving drags a group into one column, checkTouch asks which of two
 * columns holds more, and countReset with countWhichIsMore counts the surplus by inserting extra
 * states. The fields currentStep, currentLineNumber and currentMoreNumber carry progress from one
 * state to the next, and when no states remain the component hands over to theme12_comics.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class theme12_activity26_subtracting : MonoBehaviour 
{
	public GameObject chessScene;
	public GameObject backgroundObject;
	
	public GameObject chestObject;
	public GameObject chestTopObject;
	
	public GameObject chessCellObjectLight;
	public GameObject chessCellObjectDark;
	
	public GameObject backLineObject;
	public GameObject cellBackObject;
	
	public Transform boardParent;

	public GameObject[] letters;
	public GameObject[] numbers;

	public GameObject[] crabs;
	public GameObject[] starfishes;
	public GameObject[] seahorses;
	public GameObject[] corals;
	public GameObject[] blueshells;
	public GameObject[] oysters;
	public GameObject[] seaflowers;
	public GameObject[] pinkshells;

	public GameObject textObject;

	public GameObject mathEnterBlock;
	public GameObject mathWriteBlock;

	public GameObject plusSign;
	public GameObject minusSign;
	public GameObject equalSign;

	public GameObject[] numbersForMath;

	public GameObject[] bubblePrefabs;

	public create_fader_hint objectHint;
	public send_message_hint columnHint;

	public Vector3 boardCenterOffset;

	public float waitDuration;
	
	public float chestTopSpeed;

	/// <summary>
	/// Distance between neighbouring cell centres, 1.2 times the width of a light cell; posX, posY
	/// and align all step by it.
	/// </summary>
	float gridSize;

	/// <summary>
	/// Indexes moveTexts, moreTexts, goodTexts, goodTextsTimes and objectsList in the generic_*
	/// states, and goes up by one when each generic_math state ends.
	/// </summary>
	int currentStep;

	GameObject currentBackLine;

	GameObject[] whatToCount;

	/// <summary>
	/// Board column that the next group is dropped into: crabs go to 0, starfishes to 1, and
	/// objectsList entry n to column n + 2.
	/// </summary>
	int currentLineNumber;
	/// <summary>
	/// Objects snapped into the current column so far; it is reset to 0 once the whole group is in
	/// place.
	/// </summary>
	int objectsLayedNumber;

	GameObject currentDrag;

	state_processor states = new state_processor();
	
	List<GameObject[]> objectsList = new List<GameObject[]>();

	bool previousTrackEnded;

	string[] moveTexts = 
	{
		"put_6_seahorses",
		"put_2_seaweeds",
		"put_5_blueshells",
		"put_1_oyster",
		"put_7_flowers",
		"put_4_pinkshells"
	};

	string[] moreTexts = 
	{
		"more_starfish",
		"more_seahorses",
		"more_seaweed",
		"more_blueshells",
		"more_oyster",
		"more_flowers"
	};

	/// <summary>
	/// Two entries per highlight step: entry 2*step is the time in seconds into the state when
	/// column step lights, and entry 2*step+1 is when column step+1 lights. highlightDuration uses
	/// the same pairing.
	/// </summary>
	float[] highlightStartTime = 
	{
		10, 11,
		2, 5,
		2, 4,
		1.5f, 2.5f,
		1.5f, 3,
		1.5f, 4,
		1, 3
	};

	float[] highlightDuration = 
	{
		1, 1,
		2, 2,
		1, 1,
		1, 1,
		1, 1,
		1, 1,
		2, 2
	};
	
	int[] inputValues = 
	{
		2,
		4, 3, 4, 
		6, 3	
	};
	
	int[][] maths = 
	{
		new int[]{8,11,2,12,6},	// 8-2=6
		new int[]{6,11,4,12,2},	// 6-4=2
		new int[]{2,10,3,12,5},	// 2+3=5
		new int[]{5,11,4,12,1},	// 5-4=1
		new int[]{1,10,6,12,7},	// 1+6=7
		new int[]{7,11,3,12,4}	// 7-3=4
	};

	string[] manyTexts =  
	{
		"how_seahorses",
		"how_seaweed",
		"how_blueshell",
		"how_oyster",
		"how_flowers",
		"how_pinkshells"
	};

	string[] goodTexts =  
	{
		"8-2=6",
		"6-4=2",
		"2+3=5",
		"5-4=1",
		"1+6=7",
		"7-3=4"
	};

	float[] goodTextsTimes =  
	{
		2f,
		1.5f,
		2.5f,
		1.5f,
		1.5f,
		1.5f
	};

	List<List<GameObject>> cells = new List<List<GameObject>>();

	void __I_AM_IOS_LINQ_HACK_FUNC()
	{
		List<int> list = new List<int>();
	}

	void setText(string text)
	{
		textObject.GetComponent<GUIText>().text = text;
	}

	/// <summary>
	/// Returned by isNearCellCenter; x and y are meaningful only when result is true.
	/// </summary>
	class CellResult
	{
		public float x;
		public float y;
		public bool result;
	}

	void play(string resource)
	{
		GetComponent<visual_manager>().play(resource);
	}

	float length(string resource)
	{
		return GetComponent<visual_manager>().length(resource);
	}

	void Start()
	{
		chessScene.SetActive(true);
		gridSize = chessCellObjectLight.renderer.bounds.size.x * 1.2f;
		Camera.main.transform.position = new Vector3(0, 0, Camera.main.transform.position.z);
		// Fits the orthographic size so the background's width spans the camera's width.
		Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(parallaxer.getObjectBounds(backgroundObject, true).size.x);
		createBoard();

		states.addState("text_11");
		states.addState("move_12");
		states.addState("next_13");
		states.addState("more_14");
		states.addState("more_1A");
		states.addState("enum_15");
		// Each of the six steps gets five states, in the order move, more, wait, enum and math,
		// before open_chest and rewards.
		for (int i = 0; i < 6; i++)
		{
			states.addState("generic_move_" + i);
			states.addState("generic_more_" + i);
			states.addState("generic_wait_" + i);
			states.addState("generic_enum_" + i);
			states.addState("generic_math_" + i);
		}
		states.addState("open_chest");
		states.addState("rewards");
		// This order must match moveTexts, moreTexts and goodTexts, because all of them are
		// indexed by currentStep.
		objectsList.Add(seahorses);
		objectsList.Add(corals);
		objectsList.Add(blueshells);
		objectsList.Add(oysters);
		objectsList.Add(seaflowers);
		objectsList.Add(pinkshells);

		// Places the block in the top-right corner of the view, which is centred on the origin
		// because the camera was moved to x 0, y 0.
		mathEnterBlock.transform.position = new Vector3(camera_utils.getCameraWidth() * 0.5f - mathEnterBlock.renderer.bounds.size.x * 0.5f,
		                                                Camera.main.orthographicSize - mathEnterBlock.renderer.bounds.size.y * 0.5f,
		                                                mathEnterBlock.transform.position.z);
		
		// Moves the block down by the view's half height less half the block's height, so a block
		// starting at y 0 ends with its lower edge on the bottom of the view.
		mathWriteBlock.transform.Translate(new Vector3(0, -Camera.main.orthographicSize + mathWriteBlock.renderer.bounds.size.y * 0.5f, 0), Space.World);

		mathEnterBlock.SetActive(false);
		mathWriteBlock.SetActive(false);
		
		// The pad stays disabled until processInput resets and enables it.
		gameObject.AddComponent<number_pad>();
		gameObject.GetComponent<number_pad>().color = Color.blue;
		gameObject.GetComponent<number_pad>().enabled = false;

		bubbleGenerator.bubblePrefabs = bubblePrefabs;
		bubbleGenerator.newBubbleTime = 2.5f;
		bubbleGenerator.bubbleSpeed = new Vector2(0, 5f);
	}

	int hint_column_number = 0;

	void switchOffLine()
	{
		if (currentBackLine != null)
		{
			Destroy(currentBackLine);
			currentBackLine = null;
		}
	}

	/// <summary>
	/// Always removes the tracked line first. With addDestroy the new line is not kept in
	/// currentBackLine and instead fades over 2 seconds and destroys itself. The y works out to
	/// world 0, because posY(4) equals boardCenterOffset.y.
	/// </summary>
	void switchOnLine(int i, bool addDestroy = false)
	{
		switchOffLine();

		if (!addDestroy)
		{
			currentBackLine = Instantiate(backLineObject, new Vector3(posX(i), posY(4) - boardCenterOffset.y, backLineObject.transform.position.z), Quaternion.identity) as GameObject;
		}
		else if (addDestroy)
		{
			disappear_object d = (Instantiate(backLineObject, new Vector3(posX(i), posY(4) - boardCenterOffset.y, backLineObject.transform.position.z), 
			                                  Quaternion.identity) as GameObject).AddComponent<disappear_object>();
			d.duration = 2;
			d.doDestroy = true;
			d.shaderColorToFade = "_Color";
			d.enabled = true;
		}
	}

	/// <summary>
	/// Column 4 maps to boardCenterOffset.x. For example, i = 0 gives -4 * gridSize + offset, and i
	/// = -1 gives the spot left of the board where the row numbers go.
	/// </summary>
	float posX(int i)
	{
		return (i - 4) * gridSize + boardCenterOffset.x;
	}

	float posY(int j)
	{
		return (j - 4) * gridSize + boardCenterOffset.y;
	}

	/// <summary>
	/// cells[i] is column i, holding rows 0 to 7 from bottom to top; isNearCellCenter and align
	/// index it as cells[column][row].
	/// </summary>
	void createBoard()
	{
		// lazy... wanted to just do a fashionable thing, but x and y can't be scrambled in for loop because of cells[i].Add(prefabCopy) - order matters
		for (int i = 0; i < 8; i++)
		{
			cells.Add(new List<GameObject>());
			for (int j = 0; j < 8; j++)
			{
				Vector3 pos = new Vector3(posX(i), posY(j), chessCellObjectLight.transform.position.z + boardCenterOffset.z);

				bool isHor = i % 2 == 0;
				bool isVer = !(j % 2 == 0);
				// A cell is light exactly when i + j is odd, so cell (0,0) is dark.
				bool isLight = isHor && isVer || !isHor && !isVer; 

				GameObject cell = Instantiate(isLight ? chessCellObjectLight : chessCellObjectDark, pos, Quaternion.identity) as GameObject;
				cell.transform.parent = boardParent;
				cells[i].Add(cell);

				// Row numbers are created only while the first column is built, one per row at
				// column -1. The letters below come one per column at row -1.
				if (i == 0)
				{
					Vector3 numPos = new Vector3(posX(-1), posY(j), boardCenterOffset.z);
					GameObject num = Instantiate(numbers[j], numPos, Quaternion.identity) as GameObject;
					num.renderer.material.color = Color.gray;
					num.transform.parent = boardParent;
				}
			}

			Vector3 letPos = new Vector3(posX(i), posY(-1), boardCenterOffset.z);
			GameObject let = Instantiate(letters[i], letPos, Quaternion.identity) as GameObject;
			let.renderer.material.color = Color.gray;
			let.transform.parent = boardParent;
		}
	}

	/// <summary>
	/// Scans the column from bottom to top for a cell whose centre lies within half a cell width of
	/// (x, y). If an object from checkArray already sits on that centre, the scan goes on; if no
	/// free cell is near, result stays false.
	/// </summary>
	CellResult isNearCellCenter(int verticalI, float x, float y, GameObject[] checkArray)
	{
		CellResult result = new CellResult();
		result.result = false;

		for (int i = 0; i < cells[verticalI].Count; i++)
		{
			Vector2 v = new Vector2(cells[verticalI][i].transform.position.x - x, cells[verticalI][i].transform.position.y - y);
			if (v.magnitude < chessCellObjectLight.renderer.bounds.size.x * 0.5f)
			{
				result.x = cells[verticalI][i].transform.position.x;
				result.y = cells[verticalI][i].transform.position.y;
				// Exact float equality works here because placed objects are set to precisely the
				// cell centre's coordinates.
				if (checkArray.Any(e => e.transform.position.x == result.x && e.transform.position.y == result.y))
				{
					continue;
				}
				result.result = true;
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// Closes gaps in a column by moving every object above an empty row down one gridSize. The
	/// outer loop repeats the pass 8 times. For example, objects in rows 2 and 5 reach rows 1 and 3
	/// after one pass and rows 0 and 1 after the second.
	/// </summary>
	void align(GameObject[] seaBeasts, int vertical)
	{
		for (int i = 0; i < cells[0].Count; i++)
		{
			for (int j = 0; j < cells[0].Count; j++)
			{
				if (seaBeasts.Where(b => b.transform.position.y == cells[vertical][j].transform.position.y).Any())
				{
					continue;
				}

				foreach (var b in seaBeasts.Where(b => b.transform.position.y > cells[vertical][j].transform.position.y))
				{
					b.transform.position -= new Vector3(0, gridSize, 0);
				}
			}
		}
	}
	
	/// <summary>
	/// Lets processHighlight switch the first line off once after its window closes instead of
	/// every frame.
	/// </summary>
	bool firstTime = true;
	/// <summary>
	/// Goes up on each pickup, so the sprite dragged last is drawn above the earlier ones.
	/// </summary>
	int currentForegroundLayer = 2;

	/// <summary>
	/// The line is recreated each frame while inside a window. For example, step 1 lights column 1
	/// from 2 to 4 seconds and column 2 from 5 to 7 seconds.
	/// </summary>
	void processHighlight(int step, float stateTime)
	{
		if (stateTime > highlightStartTime[2 * step] && stateTime < highlightStartTime[2 * step] + highlightDuration[2 * step])
		{
			switchOnLine(step);
			firstTime = true;
		}
		else if (firstTime)
		{
			switchOffLine();
			firstTime = false;
		}
		if (stateTime > highlightStartTime[2 * step + 1] && stateTime < highlightStartTime[2 * step + 1] + highlightDuration[2 * step + 1])
		{
			switchOnLine(step + 1);
		}
		else if (!firstTime)
		{
			switchOffLine();
		}
	}

	/// <summary>
	/// Flashes a fading line over hint_column_number, which the more states set to the column with
	/// more objects.
	/// </summary>
	void highlight_vertical()
	{
		switchOnLine(hint_column_number, true);
	}

	theme12_activity25_swim_spy.BubbleGenerator bubbleGenerator = new theme12_activity25_swim_spy.BubbleGenerator();
	
	void Update() 
	{
		bubbleGenerator.update();
		
		// Until the track stops, nothing else runs and the state timer does not advance.
		if (!previousTrackEnded)
		{
			previousTrackEnded = !GetComponent<visual_manager>().isPlaying("ocean_bottom");
			return;
		}
		states.updateTime(Time.deltaTime);
		if (states.noStates())
		{
			enabled = false;
			chessScene.SetActive(false);
			GetComponent<theme12_comics>().enabled = true;
			return;
		}

		if (states.stateName() == "text_11")
		{
			if (states.firstPass())
			{
				// Returns so that the isPlaying check starts only on a later frame, after the clip
				// has begun.
				play("can_help");
				return;
			}

			states.nextState(!GetComponent<visual_manager>().isPlaying("can_help"));
		}
		if (states.stateName() == "move_12")
		{
			processMoving("put_3_red_crabs", crabs); 
		}
		if (states.stateName() == "next_13")
		{
			processMoving("put_8_starfishes", starfishes); 
		}
		if (states.stateName() == "more_14")
		{
			if (states.firstPass())
			{
				play ("crabs_or_starfishes");
				// Colliders must be on so that Physics2D.OverlapPoint in checkTouch can hit these
				// objects; they are turned off again once the answer is given.
				prepareForTouch(starfishes, true); 	
				prepareForTouch(crabs, true);
				hint_system.SetHints(columnHint);
				hint_column_number = 1;
			}
			processHighlight(0, states.stateTime());
			if (checkTouch(starfishes, crabs))
			{
				hint_system.ClearHints();
				states.nextState(true);
				prepareForTouch(starfishes, false);
				prepareForTouch(crabs, false);
			}
		}
		if (states.stateName() == "more_1A")
		{
			if (states.firstPass())
			{
				play("starfish_more");
			}
			states.checkStateTime(length("starfish_more"));
		}
		if (states.stateName() == "enum_15")
		{
			if (states.firstPass())
			{
				// Sorts the starfishes by height and counts the top 5. With 8 starfishes the
				// counting starts at index 3, the first one beyond the 3 crabs. Passing by ref
				// replaces the field with the sorted array.
				countReset(5, ref starfishes); 
			}
			// Each counting state is named with the prefix plus the count still remaining, and the
			// two prefix checks below handle those inserted states.
			countWhichIsMore(starfishes, "inserted_enum_-1" + currentMoreNumber);
		}
		if (states.stateName().StartsWith("inserted_enum_-1") && !states.stateName().Contains("final_sound"))
		{
			countWhichIsMore(starfishes, "inserted_enum_-1" + currentMoreNumber, "5_more_starfish");
		}
		if (states.stateName().StartsWith("inserted_enum_-1") && states.stateName().Contains("final_sound"))
		{
			states.checkStateTime(length("5_more_starfish"));
		}

		// Writes 3 + 5 = 8 into slots 0 to 4 (10 is plus, 12 is equals); each part inserts the
		// next state as its own clip starts.
		if (states.stateName() == "math_16")
		{ 
			if (states.firstPass())
			{
				play("5_more_and_that_means");
				mathWriteBlock.SetActive(true);
				writeNumberOnMathBlock(3, 0);
				states.insertState("inserted_math_1");
			}
			states.checkStateTime(length("5_more_and_that_means"));
		}
		if (states.stateName() == "inserted_math_1")
		{
			if (states.firstPass())
			{
				play("plus_5");
				writeNumberOnMathBlock(10, 1);
				writeNumberOnMathBlock(5, 2);
				states.insertState("inserted_math_2");
			}
			states.checkStateTime(length("plus_5"));
		}
		if (states.stateName() == "inserted_math_2")
		{
			if (states.firstPass())
			{
				play("equals_8");
				writeNumberOnMathBlock(12, 3);
				writeNumberOnMathBlock(8, 4);
			}
			if (states.stateTime() > length("equals_8"))
			{
				foreach (var g in mathBlockSymbols)
				{
					Destroy(g);
				}
				mathBlockSymbols.Clear();
				mathWriteBlock.SetActive(false);
				states.nextState(true);
			}
		}

		
		// Slides the lid sideways by chestTopSpeed per second. The state ends only once the lid is
		// more than 1.2 units left of the chest, which needs a negative speed.
		if (states.stateName() == "open_chest")
		{
			states.firstPass();
			chestTopObject.transform.position += new Vector3(Time.deltaTime * chestTopSpeed, 0);
			states.nextState(chestTopObject.transform.position.x - chestObject.transform.position.x < -1.2f);
			return;
		}
		if (states.stateName() == "rewards")
		{
			if (states.firstPass())
			{
				rewards_system.GetInstance().Reward(reward_enum.Game_26);
			}
			// Waits until the reward sequence is no longer running.
			states.nextState(!rewards_system.GetInstance().IsPlayerRewardingNow());
			return;
		}

		// same stuff step by step
		if (states.stateName().StartsWith("generic_move"))
		{
			// By this point currentLineNumber equals currentStep + 2, so each group fills the next
			// column to the right.
			processMoving(moveTexts[currentStep], objectsList[currentStep]); 
		}
		if (states.stateName().StartsWith("generic_more"))
		{
			if (states.firstPass())
			{
				play(moreTexts[currentStep]);
				prepareForTouch(objectsList[currentStep], true); 
				// Step 0 compares seahorses with starfishes, and every later step compares a group
				// with the one before it.
				if (currentStep == 0)
				{
					prepareForTouch(starfishes, true); 
				}
				else
				{
					prepareForTouch(objectsList[currentStep - 1], true); 
				}
				hint_system.SetHints(columnHint);
			}

			// Lights column currentStep + 1 and then column currentStep + 2, the two columns being
			// compared.
			processHighlight(currentStep + 1, states.stateTime());

			bool done = false;
			if (currentStep == 0)
			{
				done = checkTouch(objectsList[currentStep], starfishes);
				hint_column_number = 1;
			}
			else
			{
				done = checkTouch(objectsList[currentStep], objectsList[currentStep - 1]);
				// Column currentStep + 2 holds the current group; on a tie the hint points at the
				// previous group's column.
				hint_column_number = objectsList[currentStep].Length > objectsList[currentStep - 1].Length ? currentStep + 2 : currentStep + 1;
			}
			if (done)
			{
				hint_system.ClearHints();
				states.nextState(true);
				prepareForTouch(objectsList[currentStep], false);
				if (currentStep == 0)
				{
					prepareForTouch(starfishes, false); 
				}
				else
				{
					prepareForTouch(objectsList[currentStep - 1], false);
				}
			}
		}
		if (states.stateName().StartsWith("generic_wait"))
		{
			if (states.firstPass())
			{
				play("but_lets_count");
			}
			states.checkStateTime(length("but_lets_count"));
		}
		if (states.stateName().StartsWith("generic_enum"))
		{
			if (states.firstPass())
			{
				int moreNumber = 0;
				if (currentStep == 0)
				{
					whatToCount = starfishes; 
					moreNumber = 2;
				}
				else
				{
					// Counts whichever group is longer, taking the current one on a tie. For
					// example, if the previous group has 6 and the current one 2, the previous
					// group's objects at rows 2 to 5 are counted.
					whatToCount = objectsList[currentStep].Length < objectsList[currentStep - 1].Length ? objectsList[currentStep - 1].ToArray() : objectsList[currentStep].ToArray(); 
					moreNumber = Mathf.Abs(objectsList[currentStep - 1].Length - objectsList[currentStep].Length);
				}
				countReset(moreNumber, ref whatToCount);
			}
			countWhichIsMore(whatToCount, "inserted_enum_" + currentStep + currentMoreNumber);
		}
		// little hackish, but after we draw back lines with this function, we skip to the next part
		if (states.stateName().StartsWith("inserted_enum_" + currentStep))
		{
			countWhichIsMore(whatToCount, "inserted_enum_" + currentStep + currentMoreNumber);
		}
		// same stuff as in 13 and 1A, kinda hackish
		if (states.stateName().StartsWith("generic_math"))
		{
			if (states.firstPass())
			{
				play(goodTexts[currentStep]);
			}
			// Uses a fixed time from goodTextsTimes rather than the clip's length and stops the
			// audio before moving on.
			if (states.stateTime() > goodTextsTimes[currentStep])
			{
				GetComponent<visual_manager>().stop();
				states.nextState(true);
				currentStep++;
			}
		}
	}

	List<GameObject> mathBlockSymbols = new List<GameObject>();

	void clearMathBoard()
	{
		foreach (var g in mathBlockSymbols)
		{
			Destroy(g);
		}
		mathBlockSymbols.Clear();
		mathWriteBlock.SetActive(false);
	}

	void showMath(int[] symbolNumbers)
	{
		mathWriteBlock.SetActive(true);
		for (int i = 0; i < symbolNumbers.Length; i++)
		{
			writeNumberOnMathBlock(symbolNumbers[i], i);
		}
	}

	/// <summary>
	/// A wrong answer resets and re-enables the pad and plays try_again; only the value whatNeeded
	/// advances the state.
	/// </summary>
	void processInput(int whatNeeded)
	{
		if (states.firstPass())
		{
			play(manyTexts[currentStep]);
			gameObject.GetComponent<number_pad>().reset();
			gameObject.GetComponent<number_pad>().enabled = true;
		}
		if (gameObject.GetComponent<number_pad>().resulted)
		{
			if (whatNeeded != gameObject.GetComponent<number_pad>().result)
			{
				gameObject.GetComponent<number_pad>().reset();
				gameObject.GetComponent<number_pad>().enabled = true;
				play("try_again");
			}
			else
			{
				states.nextState(true);
			}
		}
	}

	int currentMoreNumber = 0;
	int currentMoreNumberInitial = 0;

	GameObject lastCellBack = null;

	float tryAgainTextTime = 0;

	List<GameObject> hinted_objects = null;

	/// <summary>
	/// Sorts by y in ascending order, so index 0 is the lowest object, and sets both counters to
	/// moreNumber.
	/// </summary>
	void countReset(int moreNumber, ref GameObject[] objects)
	{
		List<GameObject> gos = objects.ToList();
		gos.Sort((a, b) => a.transform.position.y.CompareTo(b.transform.position.y));
		objects = gos.ToArray();
		currentMoreNumberInitial = currentMoreNumber = moreNumber;
	}

	/// <summary>
	/// Counts one object per state. It places a back cell at index Length - currentMoreNumber and
	/// plays the clip for the running number; when the clip ends it moves on. For example, with 8
	/// objects and an initial 5, it plays "1" at index 3 up to "5" at index 7.
	/// </summary>
	void countWhichIsMore(GameObject[] objects, string nextStateName, string finalSound = "")
	{
		if (currentMoreNumber == 0)
		{
			states.nextState(true);
			return;
		}
		if (lastCellBack == null)
		{
			// The x comes from objects[0], since every object in the group sits in the same
			// column.
			Vector3 pos = new Vector3(objects[0].transform.position.x, objects[objects.Length - currentMoreNumber].transform.position.y, 0); 
			lastCellBack = Instantiate(cellBackObject, pos, Quaternion.identity) as GameObject;
			play((currentMoreNumberInitial - currentMoreNumber + 1).ToString());
		}
		if (states.stateTime() > length((currentMoreNumberInitial - currentMoreNumber + 1).ToString()))
		{
			Destroy(lastCellBack);
			lastCellBack = null;
			currentMoreNumber --;
			// When more remain, a state named with the new count is inserted so that the next
			// object gets a state of its own. At zero without finalSound, the next call sees the
			// count at 0 and advances.
			if (currentMoreNumber > 0)
			{
				states.insertState(nextStateName);
				states.nextState(true);
			}
			else if (finalSound != string.Empty)
			{
				play(finalSound);
				states.insertState(nextStateName + "_final_sound");
				states.nextState(true);
			}
		}
	}

	void prepareForTouch(GameObject[] objects, bool touchable = true)
	{
		foreach (var b in objects)
		{
			b.GetComponent<BoxCollider2D>().enabled = touchable;
		}
	}

	/// <summary>
	/// The longer group is the right answer, and on a tie prevObjects counts as right. A click on a
	/// wrong object plays try_again, and only objects whose colliders prepareForTouch enabled can
	/// be hit.
	/// </summary>
	bool checkTouch(GameObject[] nextObjects, GameObject[] prevObjects)
	{
		GameObject[] something = nextObjects.Length > prevObjects.Length ? nextObjects : prevObjects;
		GameObject[] someother = nextObjects.Length > prevObjects.Length ? prevObjects : nextObjects;
		tryAgainTextTime += Time.deltaTime;
		if (Input.GetMouseButtonDown(0))
		{
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D col = Physics2D.OverlapPoint(new Vector2(point.x, point.y));
			if (col != null)
			{
				if (something.Any(x => x == col.gameObject))
				{
					tryAgainTextTime = 0;
					switchOffLine(); 
					return true; 
				}
				if (someother.Any(x => x == col.gameObject))
				{
					play("try_again");
					tryAgainTextTime = 0;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// The first pass plays the prompt, lights the target column and points the hint at a random
	/// object. A press picks the first overlapping object from the group, which then follows the
	/// pointer at its own z. On release near a free cell of the column it snaps there and its
	/// collider is disabled so it cannot be picked again; otherwise it stays where it was dropped.
	/// </summary>
	void processMoving(string firstText, GameObject[] objects)
	{
		if (states.firstPass())
		{
			play(firstText);	
			switchOnLine(currentLineNumber);
			
			objectHint.changeTargetIfPossible(objects[Random.Range(0, objects.Length)]);
			hint_system.SetHints(objectHint);
			
			hinted_objects = objects.ToList();
		}
		if (Input.GetMouseButtonDown(0) && currentDrag == null)
		{
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D[] cols = Physics2D.OverlapPointAll(new Vector2(point.x, point.y));
			foreach (Collider2D col in cols)
			{
				GameObject found = objects.FirstOrDefault(x => x == col.gameObject);
				if (found != null)
				{
					currentDrag = found;
					currentDrag.GetComponent<SpriteRenderer>().sortingOrder = currentForegroundLayer++;
					return;
				}
			}
		}
		if (currentDrag != null)
		{
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			currentDrag.transform.position = new Vector3(point.x, point.y, currentDrag.transform.position.z);
		}
		if (Input.GetMouseButtonUp(0) && currentDrag != null)
		{
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			CellResult pos = isNearCellCenter(currentLineNumber, point.x, point.y, objects);
			if (pos.result)
			{
				currentDrag.GetComponent<BoxCollider2D>().enabled = false;
				currentDrag.transform.position = new Vector3(pos.x, pos.y, currentDrag.transform.position.z);
				hinted_objects.Remove(currentDrag);
				currentDrag = null;
				hint_system.ClearHints();
				
				objectsLayedNumber ++;
				// Once the last object is placed, the column is compacted, the next column becomes
				// current and the state advances.
				if (objectsLayedNumber == objects.Length)
				{
					align(objects, currentLineNumber);
					currentLineNumber ++;
					objectsLayedNumber = 0;
					hinted_objects = null;
					switchOffLine();
					states.nextState(true);
					return;
				}
				
				// At least one unplaced object remains here, so the hint moves to a random one of
				// them.
				objectHint.changeTargetIfPossible(hinted_objects[Random.Range(0, hinted_objects.Count)]);
				hint_system.SetHints(objectHint);
			}
		}
	}

	void writeNumberOnMathBlock(int number, int position)
	{
		Vector3 pos = new Vector3(mathWriteBlock.transform.position.x - mathWriteBlock.renderer.bounds.size.x * 0.5f + mathWriteBlock.renderer.bounds.size.x * 0.2f * (position + 0.5f),
		                                    mathWriteBlock.transform.position.y,
		                                    mathWriteBlock.transform.position.z);
		// Codes 0 to 9 are digits, 10 is plus, 11 is minus and 12 is equals. The slot centre is
		// the block's left edge plus 0.2 * (position + 0.5) of its width.
		if (number < 10)
		{
			mathBlockSymbols.Add(Instantiate(numbersForMath[number], pos, Quaternion.identity) as GameObject);
		}
		if (number == 10)
		{
			mathBlockSymbols.Add(Instantiate(plusSign, pos, Quaternion.identity) as GameObject);
		}
		if (number == 11)
		{
			mathBlockSymbols.Add(Instantiate(minusSign, pos, Quaternion.identity) as GameObject);
		}
		if (number == 12)
		{
			mathBlockSymbols.Add(Instantiate(equalSign, pos, Quaternion.identity) as GameObject);
		}
	}
}
