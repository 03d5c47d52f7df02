/*
 * Maps named buttons to raw key codes: the Joy1_ buttons run upward from 350 with 356 skipped,
 * plus Esc at 27 and Return at 13.
 */
using UnityEngine;

public enum MapButton
{
	Joy1_A = 350,
	Joy1_B = 351,
	Joy1_X = 352,
	Joy1_Y = 353,
	Joy1_LB = 354,
	Joy1_RB = 355,
	Joy1_7 = 357,
	Joy1_8 = 358,
	Joy1_9 = 359,
	Joy1_10 = 360,
	Joy1_11 = 361,
	Joy1_12 = 362,
	Joy1_13 = 363,
	Joy1_14 = 364,
	Joy1_15 = 365,
	Joy1_16 = 366,
	Joy1_17 = 367,
	Joy1_18 = 368,
	Joy1_19 = 369,
	Esc = 27,
	Return = 13,
}
