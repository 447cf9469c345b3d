/// <summary>
/// Holds two integer enums whose values encode a position in the game's sequence. reward_enum
/// numbers each reward as part digit, game number and a trailing sub index: Game_08_2 = 182 reads
/// as part 1, game 08, sub 2, and Game_32_1 = 2321 as part 2, game 32, sub 1. scenes_enum pairs
/// each scene with a StrVal string and numbers it as part digit, two-digit theme and two-digit
/// step, so P2_4_cake = 20401 is part 2, theme 04, step 01. Neither enum is contiguous, so adding
/// one to a member's value can land on a value with no named member.
/// </summary>
public enum reward_enum
{
	/// <summary>
	/// Zero is the default of any reward_enum field or array slot, so an unset reward reads as
	/// None.
	/// </summary>
	None = 0,
	// part 1 garderob
	Game_03 = 131,
	Game_04 = 141,
	Game_05 = 151,
	Game_06 = 161,
	Game_07 = 171,
	Game_08_1 = 181,
	Game_08_2 = 182,
	Game_08_3 = 183,
	Game_09 = 191,
	// part 1 green forest
	Game_10 = 1101,
	Game_11 = 1111,
	Game_12_1 = 1121,
	Game_12_2 = 1122,
	Game_13_1 = 1131,
	Game_13_2 = 1132,
	Game_14 = 1141,
	Game_15 = 1151,
	Game_16 = 1161,
	Game_17_1 = 1171,
	Game_17_2 = 1172,
	Game_17_3 = 1173,
	Game_17_4 = 1174,
	Game_17_5 = 1175,
	Game_18 = 1181,
	Game_19 = 1191,
	Game_20 = 1201,
	Game_21 = 1211,
	Game_22_1 = 1221,
	Game_22_2 = 1222,
	Game_23 = 1231,
	Game_24 = 1241,
	Game_25_1 = 1251,
	Game_25_2 = 1252,
	Game_25_3 = 1253,
	Game_26 = 1261,
	Game_27_1 = 1271,
	Game_27_2 = 1272,
	Game_28_1 = 1281,
	Game_28_2 = 1282,
	Game_29_1 = 1291,
	Game_29_2 = 1292,
	Game_29_3 = 1293,
	Game_30 = 1301,
	Game_31 = 1311,
	/// <summary>
	/// Not a game reward: it takes the next sub index after Game_31 (1311), so giving another
	/// member 1312 would make two names share one value.
	/// </summary>
	EndOfPart1 = 1312,
	// part 2 teaser
	Game_32_1 = 2321,
	Game_32_2 = 2322,
	Game_32_3 = 2323,
	Game_32_4 = 2324,
	Game_32_5 = 2325,
	Game_32_6 = 2326,
	// part 2 chapter 1
	Game_33 = 2331,
	Game_34_1 = 2341,
	Game_34_2 = 2342,
	Game_35 = 2351,
	Game_36_1 = 2361,
	Game_36_2 = 2362,
	Game_36_3 = 2363,
	Game_36_4 = 2364,
	Game_37_1 = 2371,
	Game_37_2 = 2372,
	Game_37_3 = 2373,
	Game_37_4 = 2374,
	Game_38 = 2381,
	Game_39 = 2391,
	Game_40 = 2401,
	Game_41 = 2411,
	Game_42 = 2421,
	Game_43 = 2431,
	Game_44_1 = 2441,
	Game_44_2 = 2442,
	Game_44_3 = 2443,
	Game_44_4 = 2444,
	Game_45 = 2451,
	Game_46 = 2461,
	Game_47 = 2471,
	Game_48_1 = 2481,
	Game_48_2 = 2482,
	Game_49_1 = 2491,
	Game_49_2 = 2492,
	Game_50 = 2501,
	Game_51 = 2511,
	Game_52_1 = 2521,
	Game_52_2 = 2522,
	Game_52_3 = 2523,
	Game_52_4 = 2524,
	/// <summary>
	/// The three difficulty variants take sub indexes 5, 6 and 7 of game 52, so each difficulty is
	/// its own reward value rather than a flag on one.
	/// </summary>
	Game_52_5_EASY = 2525,
	Game_52_5_MEDIUM = 2526,
	Game_52_5_HARD = 2527,
	Game_53 = 2531,
	Game_54 = 2541,
	// part 2 chapter 2
	Game_55 = 2551,
	Game_56 = 2561,
	Game_57 = 2571,
	Game_58_1 = 2581,
	Game_58_2 = 2582,
	Game_58_3 = 2583,
	Game_59 = 2591,
	Game_60 = 2601,
	Game_61 = 2611,
	Game_62 = 2621,
	Game_63 = 2631,
	Game_64 = 2641,
	Game_65 = 2651,
	Game_66_1 = 2661,
	Game_66_2 = 2662,
	Game_66_3 = 2663,
	Game_66_4 = 2664,
	Game_67 = 2671,
	Game_68 = 2681,
	Game_69 = 2691,
	Game_70 = 2701,
	// part 2 chapter 3
	Game_71 = 2711,
	Game_72 = 2721,
	Game_73_1 = 2731,
	Game_73_2 = 2732,
	Game_74 = 2741,
	Game_75 = 2751,
	Game_76 = 2761,
	Game_77 = 2771,
	Game_78_1 = 2781,
	Game_78_2 = 2782,
	Game_78_3 = 2783,
	Game_79_1 = 2791,
	Game_79_2 = 2792,
	Game_79_3 = 2793,
	Game_79_4 = 2794,
	Game_79_5 = 2795,
	/// <summary>
	/// Extra continues after sub 5 as sub 6, giving 2796, the highest value inside the
	/// part/game/sub scheme.
	/// </summary>
	Game_79_Extra = 2796,
	// misc
	FINAL_REWARD = 3000,
	COMICS_9_REWARD = 4000,
}

public enum scenes_enum
{
	[StrVal("")]
	None = 0,

	/// <summary>
	/// Non-story screens use the small values 1 to 6, below any part-numbered scene.
	/// </summary>
	[StrVal("menu_my_pieces")]
	MenuMyPieces = 1,
	[StrVal("main_menu_scene")]
	MainMenu = 2,
    [StrVal("map_part_one_scene")]
    MapPart1 = 3,
    [StrVal("map_part_two_scene")]
    MapPart2 = 4,
    [StrVal("castle_build")]
    Castle = 5,
    [StrVal("credits")]
	Credits = 6,

	/// <summary>
	/// Part 1 scenes lead with 1: the intro is theme 00, step 01 (10001), and P1_1_angles = 10101
	/// is the step after P1_1 = 10100.
	/// </summary>
	[StrVal("intro_scene")]
	P1_0_intro = 10001,
	[StrVal("gf_theme1")]
	P1_1 = 10100,
	[StrVal("gf_theme1_angles")]
	P1_1_angles = 10101,
	[StrVal("gf_theme2")]	
	P1_2 = 10200,
	[StrVal("gf_theme4")]			
	P1_4 = 10400,
	[StrVal("gf_theme5")]
	P1_5 = 10500,

	[StrVal("gf_p2_theme1a_cut1")]
	P2_1a_cut1 = 20101,
	/// <summary>
	/// Steps inside a theme need not be consecutive: the 1a cuts use 01, 03 and 05, and its
	/// activity 06.
	/// </summary>
	[StrVal("gf_p2_theme1a_cut2")]
	P2_1a_cut2 = 20103,
	[StrVal("gf_p2_theme1a_cut3")]
	P2_1a_cut3 = 20105,
	[StrVal("gf_p2_theme1a_activity_32_rooks")]
	P2_1a_activity_rooks = 20106,
	[StrVal("gf_p2_theme1b_cut1")]
	P2_1b_cut1 = 20111,
	/// <summary>
	/// Sub-theme letters map to the tens digit of the step: 1a uses 20101 to 20106, 1b 20111 to
	/// 20118, 1c 20121 to 20123.
	/// </summary>
	[StrVal("gf_p2_theme1b_activity_32_knights")]
	P2_1b_activity_knights = 20112,
	[StrVal("gf_p2_theme1b_cut2")]
	P2_1b_cut2 = 20113,
	[StrVal("gf_p2_theme1b_activity_32_bishops")]
	P2_1b_activity_bishops = 20114,
	[StrVal("gf_p2_theme1b_cut3")]
	P2_1b_cut3 = 20115,
	[StrVal("gf_p2_theme1b_activity_32_queens")]
	P2_1b_activity_queens = 20116,
	[StrVal("gf_p2_theme1b_cut4")]
	P2_1b_cut4 = 20117,
	[StrVal("gf_p2_theme1b_activity_32_kings")]
	P2_1b_activity_kings = 20118,
	[StrVal("gf_p2_theme1c_cut1")]
	P2_1c_cut1 = 20121,
	[StrVal("gf_p2_theme1c_activity_32_pawns")]
	P2_1c_activity_pawns = 20122,
	[StrVal("gf_p2_theme1c_cut2")]
	P2_1c_cut2 = 20123,
	[StrVal("GF_p2theme2_Exposition")]
	P2_2 = 20200,
	[StrVal("GF_p2theme2_Activity")]
	P2_2_activity = 20201,
	[StrVal("gf_p2theme3")]
	P2_3 = 20300,
	[StrVal("gf_p2theme3_activity")]
	P2_3_activity = 20301,
	[StrVal("gf_p2theme4")]
	P2_4 = 20400,
	[StrVal("gf_p2theme4_cake")]
	P2_4_cake = 20401,
	[StrVal("GF_p2theme4_ChessboardOverview")]
	P2_4_cut2 = 20402,
	[StrVal("GF_p2theme4_Activity_36")]
	P2_4_activity36 = 20403,
	[StrVal("gf_p2theme4_outro")]
	P2_4_outro = 20404,
	[StrVal("gf_p2theme5")]
	P2_5 = 20500,
	[StrVal("gf_p2theme6")]
	P2_6 = 20600,
	[StrVal("gf_p2theme6_activity")]
	P2_6_activity = 20601,
	[StrVal("gf_p2theme6_outro")]
	P2_6_outro = 20602,
	[StrVal("gf_p2theme7")]
	P2_7 = 20700,
	[StrVal("gf_p2theme7_activity")]
	P2_7_activity = 20701,
	[StrVal("gf_p2theme7_outro")]
	P2_7_outro = 20702,
	[StrVal("gf_p2theme8")]
	P2_8 = 20800,
	[StrVal("gf_p2theme8_activity40")]
	P2_8_activity_40 = 20801,
	[StrVal("gf_p2theme8_balcony")]
	P2_8_balcony = 20802,
	[StrVal("gf_p2theme8_activity_41")]
	P2_8_activity_41 = 20803,
	/// <summary>
	/// The outro jumps to step 08 after activity step 03, leaving 20804 to 20807 unnamed.
	/// </summary>
	[StrVal("gf_p2theme8_outro")]
	P2_8_outro = 20808,
	[StrVal("gf_p2theme9")]
	P2_9 = 20900,
	[StrVal("gf_p2theme9_final_cut")]
	P2_9_outro = 20901,
	/// <summary>
	/// From theme 10 on, the theme reaches into the thousands digit: part 2, theme 10, step 00
	/// gives 21000.
	/// </summary>
	[StrVal("gf_p2theme10")]
	P2_10 = 21000,
	[StrVal("gf_p2theme11_cut1_choice")]
	P2_11_cut1_choice = 21100,
	[StrVal("gf_p2theme11_cut2_pawns_walk")]
	P2_11_pawn_walk = 21103,
	[StrVal("gf_p2theme11_activity_47_to_49")]
	P2_11_activity_47_to_49 = 21104,
	[StrVal("gf_p2theme11_cut3_pawn_show")]
	P2_11_pawn_show = 21105,
	[StrVal("gf_p2theme11_activity_50")]
	P2_11_activity_50 = 21106,
	[StrVal("gf_p2theme11_cut4_outro")]
	P2_11_outro = 21107,
	[StrVal("gf_p2theme12_cut1_mouse_walk")]
	P2_12 = 21200,
	[StrVal("gf_p2theme13_cut1")]
	P2_13_cut1 = 21300,
	[StrVal("gf_p2theme14_cut1_ladder_up")]
	P2_14_cut1_upstairs_scr143 = 21401,
	[StrVal("gf_p2theme14_activity53_(connect-the-dots)")]
	P2_14_g1_activity_53 = 21402,
	[StrVal("gf_p2theme14_cut2b_watchtower_where_rook_stands_on_guard")]
	P2_14_cut2b_rook_stands_scr146 = 21405,
	[StrVal("gf_p2theme14_cut4_watchtower_where_Cheddar_&_king_enjoys_view")]
	P2_14_cut4_enjoyable_view_scrs148_150 = 21412,
	[StrVal("gf_p2theme15_cut1_on_the_battlements_of_roof")]
	P2_15_cut1_on_the_roof = 21501,
	[StrVal("gf_p2theme15_activity59")]
	P2_15_g1_activity_59 = 21502,
	[StrVal("gf_p2theme15_cut3_(final)_out_of_the_battlements_of_roof")]
	P2_15_cut3_final = 21510,
	[StrVal("gf_p2theme16_cut1_distincts")]
	P2_16_cut1 = 21601,
	[StrVal("gf_p2theme16_cut2")]
	P2_16_cut2 = 21602,
	[StrVal("gf_p2theme16_activity")]
	P2_16_activity = 21603,
	[StrVal("gf_p2theme16_cut3")]
	P2_16_cut3 = 21604,
	[StrVal("gf_p2theme18_puzzle")]
	P2_18_puzle = 21800,
	[StrVal("gf_p2theme18_cut1_king_queen")]
	P2_18_cut1_queen = 21801,
	[StrVal("gf_p2theme20_activity75")]
	P2_20_activity75 = 22000,
	[StrVal("gf_p2theme20_cut2")]
	P2_20_cut2_walk = 22002,
	[StrVal("gf_p2theme21_cut_1")]
	P2_21_cut1 = 22101,
	[StrVal("gf_p2theme21_activity_79_1")]
	P2_21_activity1 = 22102,
	[StrVal("gf_p2theme21_cut_2")]
	P2_21_cut2 = 22103,
	[StrVal("gf_p2theme21_activity_79_2")]
	P2_21_activity2 = 22104,
	[StrVal("gf_p2theme21_cut_3")]
	P2_21_cut3 = 22105,
	[StrVal("gf_p2theme21_activity_79_3")]
	P2_21_activity3 = 22106,
	[StrVal("gf_p2theme21_cut_4")]
	P2_21_cut4 = 22107,
	[StrVal("gf_p2theme21_activity_79_4")]
	P2_21_activity4 = 22108,
	[StrVal("gf_p2theme21_cut_5")]
	P2_21_cut5 = 22109,
	[StrVal("gf_p2theme21_activity_79_5")]
	P2_21_activity5 = 22110,
	[StrVal("gf_p2theme21_cut_6")]
	P2_21_cut6 = 22111,
	[StrVal("gf_p2theme22_cut1a")]
	P2_22_cut1a = 22201,
	[StrVal("gf_p2theme22_cut1b")]
	P2_22_cut1b = 22202,
	/// <summary>
	/// At 22203 this is the highest value in scenes_enum.
	/// </summary>
	[StrVal("gf_p2theme22_cut1c_(final)")]
	P2_22_cut1c = 22203,
}
