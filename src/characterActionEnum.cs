/*
 * Character actions from NONE at 0; MAX_OPTIONS is 13, which counts NONE among the options.
 */
using UnityEngine;

public enum characterActionEnum
{
	NONE,
	MOVE_MOUTH_FOR_VOICE_REPLAY,
	PLAY_RANDOM_ANIMATION,
	WALK,
	WALK_TO_OBJECT,
	RUN,
	WALK_TO_FOOD,
	EAT_FOOD,
	WALK_TO_POLE,
	SCRATCH_POLE,
	BURN_OBJECT,
	FLY_TO_OBJECT,
	FLYING,
	MAX_OPTIONS
};
