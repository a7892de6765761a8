/// <summary>
/// A window the game can close when the player taps elsewhere.
/// </summary>
public interface IUIBasic {
	void Hide();
}
