/*
 * ScriptableObject asset holding sprite atlas entries, each of which pairs a folder path with a
 * texture path.
 */
using UnityEngine;

[System.Serializable]
public class SpriteAtlasInfo {
	[SerializeField]
	public string folderPath = string.Empty;

	[SerializeField]
	public string texturePath = string.Empty;
}

public class SpriteStorage : ScriptableObject {
	[SerializeField]
	public SpriteAtlasInfo[] spriteAtlasInfoz = new SpriteAtlasInfo[]{};
}
