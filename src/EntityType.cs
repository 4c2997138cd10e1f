/// <summary>
/// Kind of a snapshot entity: the number before the dot of its key ("1.25" is hero 25).
/// </summary>
public enum EntityType
{
	E_Entity_Hero = 1,
	E_Entity_Food = 2,
	E_Entity_Spike = 3,
}
