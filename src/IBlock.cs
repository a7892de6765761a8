using UnityEngine;

/// <summary>
/// What the sun, the flag, the game controller and the block machine ask of a block.
/// </summary>
public interface IBlock {
	void touchMe(Collision2D coll);
	GameObject GetGameObject();
	Transform GetTransform();
	Vector3 GetSize();
	Collider2D GetCollider();
	bool GetTouched();
	void SetTouched(bool touched);
	GameObject GetRootGO();
	void Initialize(float width, float height, int blockState);
	void SetPos(float x, float y);
	void SetScale(Vector2 scale);
}
