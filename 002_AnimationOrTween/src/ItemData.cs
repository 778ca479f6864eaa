using UnityEngine;

/// <summary>
/// A generic item record: a type, an id and a count.
/// </summary>
public class ItemData
{
	public	int			type;
	public 	int			id;
	public  int			number;
    public  bool        selectFlag;
}
