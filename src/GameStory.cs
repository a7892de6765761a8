/// <summary>
/// The scripted levels. GameController.ExpandGameStory writes gameStory, with each entry repeated
/// levelExtends + 1 times.
/// </summary>
public static class GameStory {

	/// <summary>
	/// Every kind string must be a prefab name loaded into BlockPool, whose Take indexes its lists
	/// directly and throws KeyNotFoundException for an unknown one; the last entry uses all eleven
	/// kinds of the six before it.
	/// </summary>
	public static Level[] gameStoryFull = new Level[] {
		new Level(8, 0, 1f, 0, "BasicBlock", "GhostBlock"),
		new Level(9, 1, 1.5f, 0, "BasicBlock", "BigBlock", "GhostBlock", "Feather"),
		new Level(10, 2, 2f, 0, "BasicBlock", "BlackBlock", "GhostBlock", "EmptyFlying"),
		new Level(10, 0, 2f, 0, "Bank", "BasicBlock", "Esse", "GlowingBall"),
		new Level(11, 1, 2.5f, 0, "DoorBlock", "BigBlock", "GhostBlock", "Feather"),
		new Level(12, 2, 3f, 0, "Grid", "BlackBlock", "Esse", "GlowingBall", "EmptyFlying"),
		new Level(12, 3, 3f, 1, "BasicBlock", "BigBlock", "BlackBlock", "Bank", "DoorBlock", "Esse", "Grid", "GhostBlock", "Feather", "GlowingBall", "EmptyFlying")
	};

	/// <summary>
	/// With the entries above, this ends up eight levels long, because only the last entry has
	/// levelExtends 1 and so appears twice.
	/// </summary>
	public static Level[] gameStory;
}
