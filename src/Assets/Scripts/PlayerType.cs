/// <summary>
/// Player kinds; BROWN is the only one defined.
/// </summary>
public enum PlayerType {
	BROWN
}
