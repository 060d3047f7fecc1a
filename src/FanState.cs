/// <summary>
/// Three fan states: close is 0, animation 1, open 2.
/// </summary>
public enum FanState
{
	close,
	animation,
	open
}
