/// <summary>
/// Enumerates kinds of generation chance; TrackBehaviour reads the Obstacles entry from the
/// generator.
/// </summary>
public enum PossibilityType
{
	Gap,
	Height,
	Obstacles,
	Capsule
}
