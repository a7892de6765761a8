using System;

/// <summary>
/// One entry of the story: its length in kilometres, environment, death floor height, how many
/// times it repeats, and the block kinds (pool prefab names) it is built from.
/// </summary>
[Serializable]
public class Level {

	public int levelExtends;
	public int kmLength;
	public int envId;
	public float deathFloorHeight;
	public string[] blocks;

	public Level(int kmLength, int envId, float deathFloorHeight, int levelExtends, params string[] blocks){
		this.kmLength = kmLength;
		this.envId = envId;
		this.deathFloorHeight = deathFloorHeight;
		this.levelExtends = levelExtends;
		this.blocks = blocks;
	}
}
