/*
 * Holds a fixed table that says which parts of a named sound resource to keep for each scene and
 * reward, and looks up the matching row at run time. A row matches when its resource equals the
 * requested name and its scene equals the currently loaded level name. RewardsService must also
 * report the row's reward as already granted. SearchResourceEntryIndex returns the first such row,
 * and SearchResourceLength adds up the spans of that row's segments. Both return -1 when nothing
 * matches.
 */
using UnityEngine;

public static class visual_manager_sound_cutter
{
	public struct SoundCutEntry
	{
		/// <summary>
		/// Omitted in most rows, so it keeps the default 0 and the segment starts at the beginning
		/// of the sound.
		/// </summary>
		public float start;
		/// <summary>
		/// For each segment, finish minus start is the span that SearchResourceLength adds to the
		/// total.
		/// </summary>
		public float finish;
	}

	public struct SoundCutDescription
	{
		/// <summary>
		/// Compared with == against Application.loadedLevelName, so case matters:
		/// GF_p2theme2_Activity must match the level name exactly.
		/// </summary>
		public string scene;
		/// <summary>
		/// A row is usable only once this reward is already granted; until then the search skips
		/// it.
		/// </summary>
		public reward_enum reward;
		
		/// <summary>
		/// Not unique: well_done appears in five rows, so the scene and reward decide which row
		/// applies.
		/// </summary>
		public string resource;
		/// <summary>
		/// Gaps between one segment's finish and the next segment's start are not counted in the
		/// length.
		/// </summary>
		public SoundCutEntry[] entries;
	}

	public static readonly SoundCutDescription[] cutEntries = new SoundCutDescription[]{
		new SoundCutDescription {
			scene = "gf_theme4",
			reward = reward_enum.Game_11,

			resource = "spy_final",
			entries = new SoundCutEntry[]{
				new SoundCutEntry {
					// With start defaulting to 0, this row keeps 0 to 6.5 and 8 to 18, so its
					// length is 6.5 + 10 = 16.5 and the 6.5 to 8 gap is dropped.
					finish = 6.5f,
				},

				new SoundCutEntry{
					start = 8f,
					finish = 18f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_theme5",
			reward = reward_enum.Game_13_2,

			resource = "well_done",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 1.5f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_theme5",
			reward = reward_enum.Game_15,

			resource = "congratulations",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 17.5f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_theme6",
			reward = reward_enum.Game_16,

			resource = "maze_final",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 3.75f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_theme10_mirror",
			reward = reward_enum.Game_21,

			resource = "well_done",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 5.75f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_theme13",
			reward = reward_enum.Game_28_1,

			resource = "you_smart",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 1.75f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_theme13",
			reward = reward_enum.Game_28_2,

			resource = "bonus_level",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 3.15f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_theme13",
			reward = reward_enum.Game_29_1,

			resource = "bonus_extra_level",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 3.5f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_theme13",
			reward = reward_enum.Game_29_3,

			resource = "26_wow",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 4f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_theme13",
			reward = reward_enum.Game_30,

			resource = "final_2",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 5.25f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_theme14",
			reward = reward_enum.Game_31,

			resource = "well",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 2f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_theme14",
			reward = reward_enum.EndOfPart1,

			resource = "final",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 4.15f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2_theme1c_activity_32_pawns",
			reward = reward_enum.Game_33,

			resource = "well_done",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 3.9f,
				}
			}
		},

		new SoundCutDescription {
			scene = "GF_p2theme2_Activity",
			reward = reward_enum.Game_34_1,

			resource = "brilliant_reward",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 4.1f,
				}
			}
		},

		new SoundCutDescription {
			scene = "GF_p2theme2_Activity",
			reward = reward_enum.Game_34_2,

			resource = "brilliant_big_reward",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					// Game_34_2 also guards the bonus_round row below; the two rows differ by
					// resource, so their lookups do not collide.
					finish = 4.3f,
				}
			}
		},

		new SoundCutDescription {
			scene = "GF_p2theme2_Activity",
			reward = reward_enum.Game_34_2,

			resource = "bonus_round",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					// The length of this row is 2.1 + (8.6 - 3.7) = 7.0.
					finish = 2.1f,
				},

				new SoundCutEntry{
					start = 3.7f,
					finish = 8.6f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme6_outro",
			reward = reward_enum.Game_39,

			resource = "how_clever",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					// Game_39 guards rows in three different scenes; only the row for the loaded
					// level can match.
					finish = 5.1f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme7_activity",
			reward = reward_enum.Game_39,

			resource = "its_difficult",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 5.7f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme7_outro",
			reward = reward_enum.Game_39,

			resource = "big_reward",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 6f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme9_final_cut",
			reward = reward_enum.COMICS_9_REWARD,

			resource = "brilliant",
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 5f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme13_activity",
			resource = "stronger_rewards",
			reward = reward_enum.Game_52_5_EASY,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					// The three stronger_rewards rows differ only by reward, and the scan tests
					// EASY first, then MEDIUM, then HARD. All three keep 4 to 5.55, so the length
					// is 1.55 whichever row matches.
					start = 4f,
					finish = 5.55f,
				}
			}
		},
		new SoundCutDescription {
			scene = "gf_p2theme13_activity",
			resource = "stronger_rewards",
			reward = reward_enum.Game_52_5_MEDIUM,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					start = 4f,
					finish = 5.55f,
				}
			}
		},
		new SoundCutDescription {
			scene = "gf_p2theme13_activity",
			resource = "stronger_rewards",
			reward = reward_enum.Game_52_5_HARD,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					start = 4f,
					finish = 5.55f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme14_activity58",
			resource = "smart_player",
			reward = reward_enum.Game_58_2,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 2f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme14_activity58",
			resource = "here_reward",
			reward = reward_enum.Game_58_3,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 2.5f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme15_chessgame",
			resource = "well_done",
			reward = reward_enum.Game_60,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 3.5f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme19_queen_game",
			resource = "fantastic",
			reward = reward_enum.Game_73_1,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 3.7f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme19_pawns_game",
			resource = "absolutely",
			reward = reward_enum.Game_73_2,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 3.5f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme20_activity78",
			resource = "fantastic_2",
			reward = reward_enum.Game_78_3,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 2.4f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme21_activity_79_1",
			resource = "you_hero",
			reward = reward_enum.Game_79_1,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 2.7f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme21_activity_79_2",
			resource = "well_done",
			reward = reward_enum.Game_79_2,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 3.4f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme21_activity_79_3",
			resource = "super",
			reward = reward_enum.Game_79_3,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 6f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme21_activity_79_4",
			resource = "brilliant",
			reward = reward_enum.Game_79_4,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 7.8f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme21_cut_6",
			resource = "extra_rewards",
			reward = reward_enum.Game_79_5,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 5.2f,
				}
			}
		},

		new SoundCutDescription {
			scene = "gf_p2theme22_cut1c_(final)",
			resource = "final_reward",
			reward = reward_enum.FINAL_REWARD,
			entries = new SoundCutEntry[]{
				new SoundCutEntry{
					finish = 14.37f,
				}
			}
		},
	};

	//return index of given resource
	public static int SearchResourceEntryIndex(string resource) 
	{
		// The scan runs in table order, so when several rows pass all checks the earliest one
		// wins.
		for(int i = 0; i < cutEntries.Length; ++i) {
			if(cutEntries[i].resource == resource
		   && cutEntries[i].scene == Application.loadedLevelName)
	        {
				// A row whose reward is not yet granted does not end the search; a later row with
				// the same resource and scene can still match.
				if(RewardsService.isAlreadyRewarded(cutEntries[i].reward))
	            {
	                return i;
	            }
	        }
	    }

		// -1 also covers a resource that is in the table only for other scenes, or only with
		// rewards not yet granted.
		return -1;
	}

	//return length of a resource
	public static float SearchResourceLength(string resource) 
	{
		var index = SearchResourceEntryIndex(resource);
		// The -1 sentinel is passed through, so callers must test for a negative result before
		// using it as a duration.
		if(index < 0) return -1f;

		var len = .0f;
		// Adds finish minus start for each segment; a row with an empty segment array would give
		// 0.
		foreach(var e in cutEntries[index].entries) len += e.finish - e.start;

		return len;
	}
}
