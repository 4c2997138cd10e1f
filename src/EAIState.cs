/// <summary>
/// Only the field type is used; no state is named.
/// </summary>
public enum EAIState
{
}
