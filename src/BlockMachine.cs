/*
 * Builds and replays the blocks of each level. Boot takes the controller and its pool; Reset lays
 * the current level and generates a new layout only when the level differs from the one laid last.
 * NextLevel, reached once every MoveOut tween has finished, clears the blocks, advances the
 * controller and lays a fresh layout. A layout is a list of slots, each saving its block's touch
 * count on release, and Lay hands that count back on the next lay. Update returns passed blocks to
 * the pool once a cleanup distance is set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays each level of the story from pooled blocks: ground blocks of the level's kinds with random
/// sizes, gaps, flyers in the air, and the flag on the last ground block once the level's length is
/// reached. The level laid last is remembered, so laying it again gives the same layout with each
/// block's touch count as its state. While running, blocks far left of the camera go back to the
/// pool.
/// </summary>
public class BlockMachine : MonoBehaviour {

	public float defaultFloorPosition = 0f;
	public Level currentLvlInfo;
	public float startX = -12f;
	public float minWidth = 200f;
	public float maxWidth = 500f;
	public float minHeight = 200f;
	public float maxHeight = 700f;
	public float minSpace = 1f;
	public float maxSpace = 4f;
	public float flyerChance = 0.4f;
	public float minFlyerHeight = 10f;
	public float maxFlyerHeight = 20f;
	public float flyerMinSize = 100f;
	public float flyerMaxSize = 200f;
	public float moveOutTime = 2f;
	public float moveOutDepth = 40f;

	private static readonly string[] flyerKinds = { "Feather", "GlowingBall", "EmptyFlying" };

	/// <summary>
	/// One planned block: offsets from the lay origin, size, saved touch count, and the pooled
	/// object while laid.
	/// </summary>
	private class Slot {
		public string kind;
		public float x;
		public float y;
		public float width;
		public float height;
		public int state;
		public GameObject go;
		public bool laid;
	}

	private GameController gc;
	private BlockPool pool;
	private List<Slot> layout = new List<Slot>();
	/// <summary>
	/// The last ground slot placed, which carries the flag.
	/// </summary>
	private Slot flagSlot;
	private Flag flag;
	/// <summary>
	/// The level this layout was made for; -1 before any layout exists.
	/// </summary>
	private int layoutLevel = -1;
	private bool running;
	/// <summary>
	/// Below zero, Update does no cleanup; SetCleanupAuto sets it.
	/// </summary>
	private float cleanupDistance = -1f;

	public void Boot(){
		gc = GameObject.Find("GameController").GetComponent<GameController>();
		pool = gc.blockPool;
	}

	public void Reset(){
		currentLvlInfo = gc.GetStory();
		gc.SetLastLevelStory();
		// For the same level, the old slots and their saved states are laid again.
		if (layoutLevel != gc.GetCurrentLevel()){
			NewLayout();
		}
		Lay(startX);
		running = true;
	}

	public void ClearAll(){
		if (flag != null){
			pool.Give(flag.gameObject);
			flag = null;
		}
		foreach (Slot slot in layout){
			Release(slot);
		}
	}

	public void Pause(){
		running = false;
	}

	public void SetCleanupAuto(float distance){
		cleanupDistance = distance;
	}

	public void MoveOut(float x){
		// Only laid slots sink; NextLevel runs when the last of their tweens completes.
		List<Slot> moving = layout.FindAll(slot => slot.laid);
		int pending = moving.Count;
		foreach (Slot slot in moving){
			Vector3 p = slot.go.transform.position;
			LeanTween.move(slot.go, new Vector3(p.x, p.y - moveOutDepth, p.z), moveOutTime).setOnComplete(() => {
				pending--;
				if (pending == 0){
					NextLevel(x);
				}
			});
		}
	}

	private void NextLevel(float x){
		// Clearing comes before the controller advances, and the layout is built after, so it uses
		// the new level's story.
		ClearAll();
		gc.ResetToNextLevel();
		currentLvlInfo = gc.GetStory();
		NewLayout();
		Lay(x);
		gc.SetEnvironment();
		gc.SetLastLevelStory();
		gc.ResumeAfterLevelChange();
		running = true;
	}

	private void NewLayout(){
		layout.Clear();
		layoutLevel = gc.GetCurrentLevel();
		List<string> ground = new List<string>();
		List<string> flyers = new List<string>();
		foreach (string kind in currentLvlInfo.blocks){
			if (System.Array.IndexOf(flyerKinds, kind) >= 0){
				flyers.Add(kind);
			} else {
				ground.Add(kind);
			}
		}
		float cursor = 0f;
		int step = 0;
		// Each step adds its length to the distance travelled until the controller reports a
		// checkpoint, which ends the level.
		while (!gc.IsCheckPoint()){
			float width = Random.Range(minWidth, maxWidth);
			// Width 300 and a space of 2 give a step of 300/100 + 2 = 5, and the block's x is
			// cursor + 1.5, the middle of its 3-unit footprint.
			float length = width / 100f + Random.Range(minSpace, maxSpace);
			// The first blocks are never skipped, so the sun starts above ground.
			if (step < 2 || Random.value >= gc.GetSkipBlockDifficulty()){
				Slot slot = new Slot { kind = ground[Random.Range(0, ground.Count)], x = cursor + width / 200f, width = width, height = Random.Range(minHeight, maxHeight) };
				layout.Add(slot);
				flagSlot = slot;
				if (flyers.Count > 0 && Random.value < flyerChance){
					float size = Random.Range(flyerMinSize, flyerMaxSize);
					// A flyer shares its ground block's x and, with the field defaults, floats 10
					// to 20 above the floor.
					layout.Add(new Slot { kind = flyers[Random.Range(0, flyers.Count)], x = slot.x, y = Random.Range(minFlyerHeight, maxFlyerHeight), width = size, height = size });
				}
			}
			// Skipped steps still move the cursor, which leaves a gap.
			cursor += length;
			gc.AddTraveled(length);
			step++;
		}
		gc.SetNewCheckPoint();
	}

	private void Lay(float originX){
		foreach (Slot slot in layout){
			slot.go = pool.Take(slot.kind, slot.go);
			slot.laid = true;
			IBlock block = slot.go.GetComponent<IBlock>();
			// The state is the touch count saved at the last Release, or 0 in a fresh layout.
			block.Initialize(slot.width, slot.height, slot.state);
			block.SetPos(originX + slot.x, defaultFloorPosition + slot.y);
			block.SetScale(new Vector2(slot.width, slot.height));
			BlackGhost ghost = slot.go.GetComponentInChildren<BlackGhost>();
			if (ghost != null){
				// The ghost sits at the block's x, 0.5 above the top of the block's collider.
				ghost.transform.position = new Vector2(block.GetTransform().position.x, block.GetCollider().bounds.max.y + 0.5f);
				ghost.Initialize();
			}
		}
		flag = pool.Take(pool.flagPrefab.name, null).GetComponent<Flag>();
		flag.SetParent(flagSlot.go.GetComponent<IBlock>());
		flag.SetLevel(gc.GetCurrentLevel());
		flag.Initialize();
		// Levels count from 0 and the flag shows them from 1, so level 0 reads 1.
		flag.SetText((gc.GetCurrentLevel() + 1).ToString());
	}

	private void Release(Slot slot){
		if (!slot.laid){
			return;
		}
		if (slot == flagSlot && flag != null){
			pool.Give(flag.gameObject);
			flag = null;
		}
		slot.laid = false;
		// The touch count is saved before the object goes back, so laying this layout again
		// restores it.
		slot.state = slot.go.GetComponent<BlockBase>().numberOfTouched;
		pool.Give(slot.go);
	}

	void Update(){
		if (!running || cleanupDistance < 0f){
			return;
		}
		// With camera x 50 and distance 20, every laid block left of x 30 goes back to the pool.
		float limit = Camera.main.transform.position.x - cleanupDistance;
		foreach (Slot slot in layout){
			if (slot.laid && slot.go.transform.position.x < limit){
				Release(slot);
			}
		}
	}
}
