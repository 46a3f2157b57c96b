using UnityEngine;

// SKELETON (wip): filled by issue 6.
public class CSceneAdventure : CSceneBase
{
	public static bool prologue;
	public static bool mainStory;
}
