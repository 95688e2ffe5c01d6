/*
 * Three enums for cat state, memory readiness and sprite tags; CatStateType's None is value zero.
 */
using UnityEngine;

namespace Braralio
{
	public enum CatStateType
	{
		None,
		Sick,
		Hungry,
		Talk,
		Walk,
		Idle,
		Back,
		Sleep,
		Scratch,
		Stretching,
		Eat,
		Grooming,
		Special1,
		Special2,
	}

	public enum CatMemoryState
	{
		Wait,
		Ready,
	}

	public enum CatSpriteTag
	{
		Idle,
		Face,
		Hide,
	}
}
