/// <summary>
/// AI strength tier.
/// </summary>
public enum EAIType
{
	Heigh,
	Middle,
	Common,
}
